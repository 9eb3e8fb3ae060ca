/*
 * Describes a quantity-model template. Five scalar properties hold the category, sub-class, name
 * expression, id and enable flag, and each marks the item changed and notifies only when its value
 * differs. Two collections, created empty in the constructor, hold the feature and calculator
 * entries. Adding to those collections, or replacing them, sets no change mark.
 */
using System.Collections.Generic;

namespace Sollanix.QUAMEVIK.Model.Base.Item
{
    /// <summary>
    /// 工程量计算模型项模板：模型分类、特征项和计算项
    /// </summary>
    public class ModelTemplateItem : BaseItem
    {
        private int modelItemId;
        private string modelCategory;
        private string modelSubClass;
        private string extendNameExpr;
        private bool enable;

        public ModelTemplateItem(BaseItem owner)
        {
            // The owner is given at construction, so HasChange set on this template also marks
            // that owner.
            Owner = owner;
            CharactorItemStrList = new List<CharacterItem>();
            // Each calculator id can map to only one name, because a key appears once in the
            // dictionary.
            CalculatorItemStrList = new Dictionary<int, string>();
        }

        public int ModelItemId
        {
            get => modelItemId;
            set
            {
                if (modelItemId == value) return;
                modelItemId = value;
                OnPropertyChanged("ModelItemId");
            }
        }

        public string ModelCategory
        {
            get => modelCategory;
            set
            {
                // Strings are compared with ==, which is ordinal and case-sensitive.
                if (modelCategory == value) return;
                modelCategory = value;
                OnPropertyChanged("ModelCategory");
            }
        }

        public string ModelSubClass
        {
            get => modelSubClass;
            set
            {
                if (modelSubClass == value) return;
                modelSubClass = value;
                OnPropertyChanged("ModelSubClass");
            }
        }

        public string ExtendNameExpr
        {
            get => extendNameExpr;
            set
            {
                if (extendNameExpr == value) return;
                extendNameExpr = value;
                OnPropertyChanged("ExtendNameExpr");
            }
        }

        public bool Enable
        {
            get => enable;
            set
            {
                if (enable == value) return;
                enable = value;
                OnPropertyChanged("Enable");
            }
        }

        /// <summary>
        /// 特征项
        /// </summary>
        public List<CharacterItem> CharactorItemStrList { get; set; }

        /// <summary>
        /// 计算项：编号与名称
        /// </summary>
        public Dictionary<int, string> CalculatorItemStrList { get; set; }
    }
}
