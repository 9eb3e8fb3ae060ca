/*
 * Configurable Revit pick filter that decides element by element from three lists and an optional
 * predicate. AllowElement checks excluded types first, then allowed types, then allowed
 * categories. The first match in an allowed list returns ElementFilterDelegate's verdict, or true
 * if no delegate is set. A type matches when it is the exact runtime type or a subclass of a
 * listed type. References are refused until SetAllowReference(true) is called, after which
 * IsReferenceValidDelegate decides if it is set.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    public class CommSelectionFilter : ISelectionFilter
    {
        /// <summary>
        /// Optional extra test, applied only to elements that already matched an allowed type or
        /// category; its result is returned as is.
        /// </summary>
        public Func<Autodesk.Revit.DB.Element, bool> ElementFilterDelegate;
        /// <summary>
        /// Defaults to false, so sub-element references are refused until SetAllowReference enables
        /// them.
        /// </summary>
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

        public CommSelectionFilter(List<Type> allowTypes)
        {
            this.allowTypeList = new List<Type>();
            this.allowCategoryList = new List<BuiltInCategory>();
            this.notAllowTypeList = new List<Type>();
            // Replaces the empty list just created with the caller's own list, so changes made to
            // that list later affect this filter.
            this.allowTypeList = allowTypes;
        }

        /// <param name="allowCateIds"></param>
        public CommSelectionFilter(List<BuiltInCategory> allowCateIds)
        {
            this.allowTypeList = new List<Type>();
            this.allowCategoryList = new List<BuiltInCategory>();
            this.notAllowTypeList = new List<Type>();
            // Same replacement for the category list; the two type lists stay empty.
            this.allowCategoryList = allowCateIds;
        }

        /// <param name="catId"></param>
        public void AddAllowCategoryId(BuiltInCategory catId)
        {
            if (!this.allowCategoryList.Contains(catId))
            {
                this.allowCategoryList.Add(catId);
            }
        }

        /// <param name="type"></param>
        public void AddAllowElementType(Type type)
        {
            // Duplicates are detected by full type name, not by Type identity.
            if (this.allowTypeList.FindIndex(
                (Type listedType) => listedType.FullName.Equals(type.FullName)) < 0)
            {
                this.allowTypeList.Add(type);
            }
        }

        /// <param name="type"></param>
        public void AddNotAllowEmlementType(Type type)
        {
            if (this.notAllowTypeList.FindIndex(
                (Type listedType) => listedType.FullName.Equals(type.FullName)) < 0)
            {
                this.notAllowTypeList.Add(type);
            }
        }

        /// <param name="element"></param>
        /// <returns></returns>
        public bool AllowElement(Autodesk.Revit.DB.Element element)
        {
            // Exclusion wins over every allow rule: an element whose type is, or derives from, an
            // excluded type is refused before the other lists are read.
            if (this.notAllowTypeList.Count > 0)
            {
                Type type = element.GetType();
                if (this.notAllowTypeList.Contains(type))
                {
                    return false;
                }
                foreach (Type excludedType in this.notAllowTypeList)
                {
                    if (type.IsSubclassOf(excludedType))
                    {
                        return false;
                    }
                }
            }
            if (this.allowTypeList.Count > 0)
            {
                Type elementType = element.GetType();
                if (this.allowTypeList.Contains(elementType))
                {
                    if (this.ElementFilterDelegate == null)
                    {
                        return true;
                    }
                    return this.ElementFilterDelegate.Invoke(element);
                }
                // With no exact match, each allowed type is tried as a base class of the element's
                // type.
                foreach (Type allowedType in this.allowTypeList)
                {
                    if (elementType.IsSubclassOf(allowedType))
                    {
                        if (this.ElementFilterDelegate == null)
                        {
                            return true;
                        }
                        return this.ElementFilterDelegate.Invoke(element);
                    }
                }
            }
            // Also reached when the allowed types did not match, so an element passes if either
            // its type or its category is listed. Example: allowed types {Wall} plus category
            // OST_Doors accept a wall or a door.
            if (this.allowCategoryList.Count > 0)
            {
                int categoryId = element.Category.Id.IntegerValue;
                // The category id's integer value is cast straight to BuiltInCategory, so it can
                // only equal a list entry for built-in categories.
                BuiltInCategory item = (BuiltInCategory)categoryId;
                if (this.allowCategoryList.Contains(item))
                {
                    if (this.ElementFilterDelegate == null)
                    {
                        return true;
                    }
                    return this.ElementFilterDelegate.Invoke(element);
                }
            }
            // With all three lists empty, nothing is accepted.
            return false;
        }

        /// <param name="refer"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public bool AllowReference(Autodesk.Revit.DB.Reference refer, XYZ point)
        {
            if (!this.allowReference)
            {
                return false;
            }
            if (this.IsReferenceValidDelegate == null)
            {
                // At this point allowReference is true, so this returns true.
                return this.allowReference;
            }
            return this.IsReferenceValidDelegate.Invoke(refer, point);
        }

        /// <param name="catId"></param>
        public void RemoveAllowCategoryId(BuiltInCategory catId)
        {
            // Removing a category that is not listed does nothing.
            this.allowCategoryList.Remove(catId);
        }

        /// <param name="type"></param>
        public void RemoveAllowElementType(Type type)
        {
            // Like the add method, this matches by full type name and removes only the first
            // matching entry.
            int index = this.allowTypeList.FindIndex(
                (Type listedType) => listedType.FullName.Equals(type.FullName));
            if (index >= 0)
            {
                this.allowTypeList.RemoveAt(index);
            }
        }

        /// <param name="bAllowReference"></param>
        public void SetAllowReference(bool bAllowReference)
        {
            this.allowReference = bAllowReference;
        }
    }
}
