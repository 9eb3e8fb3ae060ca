/*
 * Holds the settings for recognizing door and window components: integer width, height and bottom
 * height, a category chosen from the two fixed entries "门" and "窗", and a family chosen from a
 * list that follows the category. When Category is set to a new value, CategoryChanged runs. It
 * clears Family and the shared FamilyList, refills the list from DoorFamilyList for "门" or from
 * WindowFamilyList for anything else, selects the first entry and announces the list change.
 * DoorFamilyList and WindowFamilyList must be assigned before the category changes, because they
 * are read only at that moment and assigning them later does not refresh FamilyList.
 */
using System;
using System.Collections.Generic;

using DevExpress.Mvvm;

using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem
{
    /// <summary>
    /// 门窗构件识别ViewModelItem
    /// </summary>
    public class DoorWinRecognitionViewModelItem : RecognitionBaseViewModelItem
    {        
        #region Init

        public DoorWinRecognitionViewModelItem(IDGenerator idGenerator) : base(idGenerator)
        {
            // FamilyList starts as an empty list, and CategoryChanged clears and refills this same
            // instance rather than replacing it, so it must not be null when Category changes.
            FamilyList = new List<string>();

            /// 门窗科目
            CategoryList = new List<string>();
            // CategoryChanged checks only for the literal "门", so this exact text must match. Any
            // other entry, including "窗", loads the window families.
            CategoryList.Add("门");
            CategoryList.Add("窗");
        }

        #endregion

        #region Properties

        private int width;
        /// <summary> 宽度 </summary>
        public int Width
        {
            get { return this.width; }
            set
            {
                if (this.width == value)
                { return; }
                this.width = value;
                RaisePropertyChanged("Width");
            }
        }

        private int height;
        /// <summary> 高度</summary>
        public int Height
        {
            get { return this.height; }
            set
            {
                if (this.height == value)
                { return; }
                this.height = value;
                RaisePropertyChanged("Height");
            }
        }

        private int bottomHeight;
        /// <summary>底高度</summary>
        public int BottomHeight
        {
            get { return this.bottomHeight; }
            set
            {
                if (this.bottomHeight == value)
                { return; }
                this.bottomHeight = value;
                RaisePropertyChanged("BottomHeight");
            }
        }

        private string category;
        /// <summary>构件科目</summary>
        public string Category
        {
            get { return this.category; }
            set
            {
                // Only a different string reaches CategoryChanged, so reselecting the current
                // category keeps the chosen Family.
                if (this.category != value)
                {
                    this.category = value;
                    RaisePropertyChanged("Category");
                    // Runs after the field is updated, so CategoryChanged reads the new category.
                    CategoryChanged();
                }
            }
        }

        private List<string> categoryList;
        /// <summary>构件科目列表</summary>
        public List<string> CategoryList
        {
            get { return categoryList; }
            set
            {
                // This is a reference comparison: assigning the same list instance raises nothing,
                // even if its contents were changed in place.
                if (categoryList == value)
                { return; }
                categoryList = value;
                RaisePropertyChanged("CategoryList");
            }
        }

        private string family;
        /// <summary> 族 </summary>
        public string Family
        {
            get { return this.family; }
            set
            {
                // The comparison is ordinal and case-sensitive, and null and the empty string
                // count as different values.
                if (string.Equals(family, value, StringComparison.Ordinal))
                { return; }
                family = value;
                RaisePropertyChanged("Family");
            }
        }

        private List<string> familyList;
        /// <summary> 族列表</summary>
        public List<string> FamilyList
        {
            get { return familyList; }
            set
            {
                if (familyList == value)
                { return; }
                familyList = value;
                RaisePropertyChanged("FamilyList");
            }
        }

        private List<string> doorFamilyList;
        /// <summary> 门族列表</summary>
        public List<string> DoorFamilyList
        {
            get { return doorFamilyList; }
            set
            {
                if (doorFamilyList == value)
                { return; }
                doorFamilyList = value;
                RaisePropertyChanged("DoorFamilyList");
            }
        }
        private List<string> windowFamilyList;
        /// <summary> 窗族列表</summary>
        public List<string> WindowFamilyList
        {
            get { return windowFamilyList; }
            set
            {
                if (windowFamilyList == value)
                { return; }
                windowFamilyList = value;
                RaisePropertyChanged("WindowFamilyList");
            }
        }

        /// <summary>
        /// 当科目变化时,重新设置族列表,并清空族信息
        /// </summary>
        public void CategoryChanged()
        {
            // Clearing Family first means that if the new category has no families, Family ends up
            // empty rather than keeping the previous category's choice.
            Family = string.Empty;

            /// 清理族列表
            FamilyList.Clear();

            /// 加载对应族列表
            if (Category == "门")
            {
                // A null or empty door list leaves FamilyList empty and Family empty. Because the
                // list is only mutated here, the explicit FamilyList notification at the end is
                // what tells bindings to refresh.
                if (DoorFamilyList != null && DoorFamilyList.Count > 0)
                { FamilyList.AddRange(DoorFamilyList); }
            }
            else
            {
                // Example: with Category "窗" and WindowFamilyList {"A","B"}, FamilyList becomes
                // {"A","B"} and Family becomes "A".
                if (WindowFamilyList != null && WindowFamilyList.Count > 0)
                { FamilyList.AddRange(WindowFamilyList); }
            }

            /// 选择第一项
            if (FamilyList.Count > 0)
            { Family = FamilyList[0]; }

            /// 通知Family列表
            RaisePropertiesChanged("FamilyList");
        }

        #endregion
    }
}
