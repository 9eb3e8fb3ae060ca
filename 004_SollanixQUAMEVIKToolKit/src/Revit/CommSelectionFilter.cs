using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    /// <summary>
    /// Selection filter that admits an element by type or by built-in category, optionally narrowed
    /// further by ElementFilterDelegate; references are rejected until SetAllowReference(true) is
    /// called.
    /// </summary>
    public class CommSelectionFilter : ISelectionFilter
    {
        /// <summary>
        /// Extra test run only after an element has already passed the type or category check; it
        /// cannot admit an element that failed those checks.
        /// </summary>
        public Func<Autodesk.Revit.DB.Element, bool> ElementFilterDelegate;
        private bool allowReference;
        private List<Type> allowTypeList;
        private List<BuiltInCategory> allowCategoryList;
        private List<Type> notAllowTypeList;
        private Func<Autodesk.Revit.DB.Reference, XYZ, bool> isReferenceValidDelegate;

        public Func<Autodesk.Revit.DB.Reference, XYZ, bool> IsReferenceValidDelegate
        {
            get
            {
                return this.isReferenceValidDelegate;
            }
            set
            {
                this.isReferenceValidDelegate = value;
            }
        }

        public CommSelectionFilter()
        {
            this.allowTypeList = new List<Type>();
            this.allowCategoryList = new List<BuiltInCategory>();
            this.notAllowTypeList = new List<Type>();
        }

        /// <summary>
        /// The passed list is kept as is, not copied, so later Add/Remove calls change the caller's
        /// list too; a null list makes AllowElement throw.
        /// </summary>
        public CommSelectionFilter(List<Type> allowTypes)
        {
            this.allowTypeList = new List<Type>();
            this.allowCategoryList = new List<BuiltInCategory>();
            this.notAllowTypeList = new List<Type>();
            this.allowTypeList = allowTypes;
        }

        /// <param name="allowCateIds"></param>
        public CommSelectionFilter(List<BuiltInCategory> allowCateIds)
        {
            this.allowTypeList = new List<Type>();
            this.allowCategoryList = new List<BuiltInCategory>();
            this.notAllowTypeList = new List<Type>();
            this.allowCategoryList = allowCateIds;
        }

        /// <param name="catId"></param>
        public void AddAllowCategoryId(BuiltInCategory catId)
        {
            bool flag = !this.allowCategoryList.Contains(catId);
            if (flag)
            {
                this.allowCategoryList.Add(catId);
            }
        }

        /// <param name="type"></param>
        public void AddAllowElementType(Type type)
        {
            // Duplicates are found by full type name, so the same type loaded from two assemblies
            // still counts as one entry.
            bool flag = this.allowTypeList.FindIndex(
                (Type listedType) => listedType.FullName.Equals(type.FullName)) < 0;
            if (flag)
            {
                this.allowTypeList.Add(type);
            }
        }

        /// <param name="type"></param>
        public void AddNotAllowEmlementType(Type type)
        {
            bool flag = this.notAllowTypeList.FindIndex(
                (Type listedType) => listedType.FullName.Equals(type.FullName)) < 0;
            if (flag)
            {
                this.notAllowTypeList.Add(type);
            }
        }

        /// <param name="element"></param>
        /// <returns></returns>
        public bool AllowElement(Autodesk.Revit.DB.Element element)
        {
            // Exclusions are checked first, so an excluded type or any subclass of one is rejected
            // even if it also matches an allowed type or category.
            bool flag = this.notAllowTypeList.Count > 0;
            if (flag)
            {
                Type type = element.GetType();
                // Contains uses type equality, not full name, unlike the add and remove helpers.
                bool flag2 = this.notAllowTypeList.Contains(type);
                if (flag2)
                {
                    return false;
                }
                foreach (Type current in this.notAllowTypeList)
                {
                    bool flag3 = type.IsSubclassOf(current);
                    if (flag3)
                    {
                        return false;
                    }
                }
            }
            // A type match returns at once; the category list is reached only when no allowed type
            // or base type matches.
            bool flag4 = this.allowTypeList.Count > 0;
            if (flag4)
            {
                Type type2 = element.GetType();
                bool flag5 = this.allowTypeList.Contains(type2);
                if (flag5)
                {
                    bool flag6 = this.ElementFilterDelegate == null;
                    if (flag6)
                    {
                        return true;
                    }
                    return this.ElementFilterDelegate.Invoke(element);
                }
                // Subclasses of an allowed type pass too, so allowing a base class admits every
                // type derived from it.
                foreach (Type current2 in this.allowTypeList)
                {
                    bool flag7 = type2.IsSubclassOf(current2);
                    if (flag7)
                    {
                        bool flag8 = this.ElementFilterDelegate == null;
                        if (flag8)
                        {
                            return true;
                        }
                        return this.ElementFilterDelegate.Invoke(element);
                    }
                }
            }
            bool flag9 = this.allowCategoryList.Count > 0;
            if (flag9)
            {
                // Elements with no category make this throw, so a category list set on the filter
                // requires every candidate to have one.
                int categoryId = element.Category.Id.IntegerValue;
                // Built-in category ids are the enum values, so the cast maps the id straight back
                // to its BuiltInCategory.
                BuiltInCategory item = (BuiltInCategory)categoryId;
                bool flag10 = this.allowCategoryList.Contains(item);
                if (flag10)
                {
                    bool flag11 = this.ElementFilterDelegate == null;
                    if (flag11)
                    {
                        return true;
                    }
                    return this.ElementFilterDelegate.Invoke(element);
                }
            }
            // With all three lists empty, every element is rejected.
            return false;
        }

        /// <param name="refer"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public bool AllowReference(Autodesk.Revit.DB.Reference refer, XYZ point)
        {
            // The delegate is consulted only when references are switched on; it cannot enable
            // them by itself.
            bool flag = !this.allowReference;
            if (flag)
            {
                return false;
            }
            bool flag2 = this.IsReferenceValidDelegate == null;
            if (flag2)
            {
                return this.allowReference;
            }
            return this.IsReferenceValidDelegate.Invoke(refer, point);
        }

        /// <param name="catId"></param>
        public void RemoveAllowCategoryId(BuiltInCategory catId)
        {
            this.allowCategoryList.Remove(catId);
        }

        /// <param name="type"></param>
        public void RemoveAllowElementType(Type type)
        {
            int num = this.allowTypeList.FindIndex(
                (Type listedType) => listedType.FullName.Equals(type.FullName));
            bool flag = num >= 0;
            if (flag)
            {
                this.allowTypeList.RemoveAt(num);
            }
        }

        /// <param name="bAllowReference"></param>
        public void SetAllowReference(bool bAllowReference)
        {
            this.allowReference = bAllowReference;
        }
    }
}
