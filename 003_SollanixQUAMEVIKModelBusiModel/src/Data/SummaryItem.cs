/*
 * Groups element items that share a model item ID and an equal set of character items into one
 * summary entry. It keeps both the element IDs and, at runtime, the element objects themselves. A
 * summary takes its grouping key from its first element in the element constructor and gets its ID
 * from InitOwner. Only after that does AddRelatedElementItem accept elements, and it writes the
 * summary's ID back onto each element. CheckElementItem is the matching rule the owning list uses
 * to decide whether an element joins an existing summary. The ID list is what lasts: the object
 * list is excluded from XmlSerializer and is rebuilt from the IDs by ReSetOwnerAndInterObject,
 * while the two Delete methods prune IDs that no longer resolve and then drop objects whose IDs
 * are gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Xml.Serialization;

using Sollanix.QUAMEVIK.Model.Base.Item;
using Sollanix.QUAMEVIK.Model.Base.Interface;
using Sollanix.QUAMEVIK.Model.BusiModel.DataManager;

namespace Sollanix.QUAMEVIK.Model.BusiModel.Data
{
    /// <summary>
    /// 统计项，汇总模型项和参数相同的元素
    /// </summary>
    public class SummaryItem : BaseItem
    {
        /// <summary>
        /// Raw stored level, which may stay empty; the Level getter substitutes a default rather
        /// than this field being filled.
        /// </summary>
        private string level;
        /// <summary>
        /// Live element objects matching RelatedElementIDList; they are not serialized and are
        /// rebuilt from the IDs, so this list can disagree with the ID list until the prune or
        /// recover methods run.
        /// </summary>
        private List<StandardElementItem> relatedElementItems;
        private List<string> calcItemNameList;
        private string categoryName;
        private CharacterItemList characterItemList;
        private string displayName;
        private string extendNameExpr;
        private string familyName;
        private string modelCategory;
        private int modelItemId;
        private string modelItemName;
        private string modelSubClass;
        /// <summary>
        /// Element IDs belonging to this summary; this list, not the object list, decides whether
        /// the summary survives SummaryList.DeleteUselessSummaryItem.
        /// </summary>
        private List<int> relatedElementIDList;
        private string typeName;

        /// <summary>
        /// 构造函数，初始化 SummaryItem 对象列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SummaryItem()
        {
            // The object list is set through its field because RelatedElementItems has no setter;
            // the other members go through their properties, so each of those assignments can
            // raise a change notification.
            this.relatedElementItems = new List<StandardElementItem>();
            this.CharacterItemList = new CharacterItemList(this);
            this.CalcItemNameList = new List<string>();
            this.RelatedElementIDList = new List<int>();

            // Level is set through the field; because the getter maps empty to a default, storing
            // empty here keeps that default in effect.
            this.level = string.Empty;
            this.CategoryName = string.Empty;
            this.FamilyName = string.Empty;
            this.TypeName = string.Empty;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SummaryItem(StandardElementItem aElementItem)
            : this()
        {
            // A null element leaves the summary with only the defaults from the parameterless
            // constructor, including a ModelItemId of 0.
            if (aElementItem != null)
            {
                // These copies form the grouping key: CheckElementItem later compares ModelItemId
                // and the character items taken here against each candidate element.
                this.ModelItemId = aElementItem.GetModelItemID();
                this.ModelCategory = aElementItem.GetModelItemCategory();
                this.ModelSubClass = aElementItem.GetModelItemSubClass();
                this.ModelItemName = aElementItem.GetModelItemName();
                this.ExtendNameExpr = aElementItem.GetExtendNameExpr();

                this.CharacterItemList.Clone(aElementItem.CharacterItems);
                // The calculator names replace the empty list made by the parameterless
                // constructor.
                this.CalcItemNameList = aElementItem.CalculatorItems.GetNameStrList();

                // Name mirrors the model item name once, at construction; later changes to
                // ModelItemName do not update it.
                this.Name = this.ModelItemName;
            }
        }

        /// <summary>
        /// 按计量规则计算出的名称列表
        /// </summary>
        public List<string> CalcItemNameList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.calcItemNameList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Compares by reference, so assigning a different list with the same contents
                // still replaces it and raises the change notification.
                if (this.calcItemNameList == value)
                {
                    return;
                }

                this.calcItemNameList = value;
                OnPropertyChanged("CalcItemNameList");
            }
        }

        /// <summary>
        /// 分类名
        /// </summary>
        public string CategoryName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.categoryName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Ordinal comparison treats null and empty as different, so the constructor's
                // switch from null to string.Empty counts as a change.
                if (string.Equals(this.categoryName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.categoryName = value;
                OnPropertyChanged("CategoryName");
            }
        }

        /// <summary>
        /// 参数集合（两个模型对象比较是否是同一类型，通过此属性）
        /// </summary>
        public CharacterItemList CharacterItemList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.characterItemList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Reference comparison; a new CharacterItemList changes the key CheckElementItem
                // uses, and this setter does not set its owner, which InitOwner and
                // ReSetOwnerAndInterObject do.
                if (this.characterItemList == value)
                {
                    return;
                }

                this.characterItemList = value;
                OnPropertyChanged("CharacterItemList");
            }
        }

        /// <summary>
        /// 统计项的名称，即构件名称（不是模型子类名称）
        /// </summary>
        public string DisplayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.displayName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(this.displayName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// 扩展名表达式
        /// </summary>
        public string ExtendNameExpr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.extendNameExpr;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(this.extendNameExpr, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.extendNameExpr = value;
                OnPropertyChanged("ExtendNameExpr");
            }
        }

        /// <summary>
        /// 族名
        /// </summary>
        public string FamilyName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.familyName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(this.familyName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.familyName = value;
                OnPropertyChanged("FamilyName");
            }
        }

        /// <summary>
        /// 等级（分部信息）
        /// </summary>
        public string Level
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // An unset or empty level reads as "1.1.1" while the field stays empty; the setter
                // compares against the raw field, so assigning "1.1.1" to an empty level still
                // stores it and raises a change.
                return string.IsNullOrEmpty(this.level) ? "1.1.1" : this.level;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(this.level, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.level = value;
                OnPropertyChanged("Level");
            }
        }

        /// <summary>
        /// 模型项分类
        /// </summary>
        public string ModelCategory
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.modelCategory;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(this.modelCategory, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.modelCategory = value;
                OnPropertyChanged("ModelCategory");
            }
        }

        /// <summary>
        /// 模型项ID（一个模型类型对于一个该属性值，由计算器的标题指定）
        /// </summary>
        public int ModelItemId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.modelItemId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // 0 is the unset value; the owning list only files elements whose ModelItemId is
                // above 0.
                if (this.modelItemId == value)
                {
                    return;
                }

                this.modelItemId = value;
                OnPropertyChanged("ModelItemId");
            }
        }

        /// <summary>
        /// 模型项名称
        /// </summary>
        public string ModelItemName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.modelItemName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(this.modelItemName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.modelItemName = value;
                OnPropertyChanged("ModelItemName");
            }
        }

        /// <summary>
        /// 模型子类
        /// </summary>
        public string ModelSubClass
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.modelSubClass;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(this.modelSubClass, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.modelSubClass = value;
                OnPropertyChanged("ModelSubClass");
            }
        }

        /// <summary>
        /// 关联的元素集合
        /// </summary>
        public List<int> RelatedElementIDList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.relatedElementIDList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Replacing the list by reference drops earlier IDs without touching
                // RelatedElementItems, so the object list stays stale until
                // DeleteNonexistentRelatedObj or ReSetOwnerAndInterObject runs.
                if (this.relatedElementIDList == value)
                {
                    return;
                }

                this.relatedElementIDList = value;
                OnPropertyChanged("RelatedElementIDList");
            }
        }

        /// <summary>
        /// 关联的元素对象
        /// </summary>
        [XmlIgnore]
        public List<StandardElementItem> RelatedElementItems
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns the live list itself, so callers can change it without a change
                // notification and without updating the ID list.
                return this.relatedElementItems;
            }
        }

        /// <summary>
        /// 类型名
        /// </summary>
        public string TypeName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.typeName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(this.typeName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.typeName = value;
                OnPropertyChanged("TypeName");
            }
        }

        /// <summary>
        /// 增加一个相关的元素对象
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRelatedElementItem(StandardElementItem aElementItem)
        {
            // Nothing is recorded until the summary has a positive ID, which InitOwner assigns;
            // that ID is what gets written back to the element.
            if (aElementItem != null
                && this.ID > 0)
            {
                // Both lists are kept free of duplicates, so adding the same element twice is
                // harmless; the ID test uses the element's ID, while the object test uses list
                // equality on the object.
                if (this.RelatedElementIDList.IndexOf(aElementItem.ID) < 0)
                {
                    this.RelatedElementIDList.Add(aElementItem.ID);
                    // Only a newly added ID marks the item changed, since the ID list is the part
                    // that is stored.
                    this.HasChange = true;
                }

                if (this.relatedElementItems.IndexOf(aElementItem) < 0)
                {
                    this.relatedElementItems.Add(aElementItem);
                }

                // Runs even when both lists already held the element, so the element's
                // back-reference is refreshed to this summary on every call.
                aElementItem.SetSummaryItemId(this.ID);
            }
        }

        /// <summary>
        /// 比较一个元素对象是否属于该统计对象
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CheckElementItem(StandardElementItem aElementItem)
        {
            // A match needs an equal ModelItemId and a non-null character list on the element; two
            // empty character lists count as equal without calling Equals.
            bool result = false;
            if (aElementItem != null
                && this.ModelItemId.Equals(aElementItem.ModelItemId)
                && aElementItem.CharacterItems != null)
            {
                if (this.CharacterItemList.Count == 0
                    && aElementItem.CharacterItems.Count == 0)
                {
                    result = true;
                }
                else
                {
                    // Otherwise the decision rests on CharacterItemList.Equals, whose comparison
                    // rule lives in that class.
                    result = this.CharacterItemList.Equals(aElementItem.CharacterItems);
                }
            }

            return result;
        }

        /// <summary>
        /// 删除不存在的关联ID
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteNonexistentRelatedElementID()
        {
            // Walks backwards so RemoveAt does not shift indexes still to be visited; for IDs [5,
            // 9] where 9 no longer resolves, index 1 is removed and 5 stays at index 0.
            for (int i = this.RelatedElementIDList.Count - 1; i > -1; i--)
            {
                int relatedElementID = this.RelatedElementIDList[i];
                // If the root is not an IHyDocument nothing is removed, so a summary outside a
                // document keeps all its IDs.
                IHyDocument doc = base.GetRoot() as IHyDocument;
                if (doc != null)
                {
                    object element = doc.GetElementObj(relatedElementID);
                    if (element == null)
                    {
                        this.RelatedElementIDList.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// 删除不存在的关联对象
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteNonexistentRelatedObj()
        {
            // Meant to follow DeleteNonexistentRelatedElementID: an object is dropped only when
            // its ID is missing from the ID list, and null entries are left in place.
            for (int i = this.relatedElementItems.Count - 1; i > -1; i--)
            {
                StandardElementItem relatedEleItem = this.relatedElementItems[i];
                if (relatedEleItem != null
                    && this.RelatedElementIDList.IndexOf(relatedEleItem.ID) < 0)
                {
                    this.relatedElementItems.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 将属性值转换成Xml格式值
        /// </summary>
        /// <param name="xElement">元素节点</param>
        /// <param name="isSaveBySelf">是否独立文件存储（true--是；false--否）</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override XElement FiledsToXml(XElement xElement, bool isSaveBySelf)
        {
            XElement xResult = null;

            return xResult;
        }

        /// <summary>
        /// 通过第一个关联对象获取其计算工具
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CalculatorItemList GetCalculatorItemList()
        {
            // Returns null when no related object is loaded; the null-conditional steps keep the
            // empty list from throwing, and only the first element's calculators are consulted.
            return this.relatedElementItems?.FirstOrDefault()?.CalculatorItems;
        }

        /// <summary>
        /// 获取第一个关联的元素
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StandardElementItem GetFirstElementItem()
        {
            StandardElementItem firstElementItem = null;
            // Reads the runtime object list, so until ReSetOwnerAndInterObject rebuilds it after
            // loading, this returns null even when IDs exist.
            if (this.relatedElementItems.Count > 0)
            {
                firstElementItem = this.relatedElementItems[0];
            }
            return firstElementItem;
        }

        /// <summary>
        /// 通过名称获取参数
        /// </summary>
        /// <param name="aName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CharacterItem GetRevitParamByName(string aName)
        {
            CharacterItem result = null;
            // The loop does not stop at a match, so with duplicate names the last matching item is
            // returned; null when none matches.
            foreach (CharacterItem characterItem in this.CharacterItemList)
            {
                if (characterItem.Name == aName)
                {
                    result = characterItem;
                }
            }
            return result;
        }

        /// <summary>
        /// 返回计算器名的计量单位名称
        /// </summary>
        /// <param name="qtyStatName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetUnitByQtyStatName(string qtyStatName)
        {
            string result = string.Empty;
            // Returns an empty string, not null, when no related element is loaded.
            StandardElementItem firstEleItem = this.GetFirstElementItem();
            if (firstEleItem != null)
            {
                result = firstEleItem.GetUnitByCalcItemName(qtyStatName);
            }
            return result;
        }

        /// <summary>
        /// 初始化所属的集合
        /// </summary>
        /// <param name="owner"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitOwner(SummaryList owner)
        {
            // Each call takes a new ID from the standard document; AddRelatedElementItem records
            // elements only while this ID is positive.
            this.Owner = owner;
            this.CharacterItemList.Owner = this;

            this.ID = DocumentManager.StdDocument.GetUniqeID();
        }

        /// <summary>
        /// 删除一个相关的元素
        /// </summary>
        /// <param name="aElementItem"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveRelatedElementItem(StandardElementItem aElementItem)
        {
            if (aElementItem != null
                && !string.IsNullOrEmpty(aElementItem.ID.ToString()))
            {
                // Each list is checked on its own, so an element present in only one of them is
                // still cleared from it.
                if (this.relatedElementItems.IndexOf(aElementItem) > -1)
                {
                    this.relatedElementItems.Remove(aElementItem);
                }
                if (this.RelatedElementIDList.IndexOf(aElementItem.ID) > -1)
                {
                    this.RelatedElementIDList.Remove(aElementItem.ID);
                }

                // -1 clears the element's link to any summary, even when it was not found in this
                // one.
                aElementItem.SetSummaryItemId(-1);
            }
        }

        /// <summary>
        /// 重置所有者类型和内部类型
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReSetOwnerAndInterObject()
        {
            // Objects are rebuilt before the character list is re-owned; the rebuild reaches the
            // document through GetRoot, so the summary's own owner must already be set, as
            // SummaryList.ReSetOwnerAndInterObject does first.
            this.RecoverRelationElements();
            this.CharacterItemList.SetOwner(this);
            this.CharacterItemList.ReSetOwnerAndInterObject();
        }

        /// <summary>
        /// 获取构件名称
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetComponentName()
        {
            return this.CharacterItemList.GetParamValueByName("构件名称");
        }

        /// <summary>
        /// 恢复对象的关联元素类型
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RecoverRelationElements()
        {
            // Clears rather than merges, so the object list ends up holding exactly the resolvable
            // IDs, in ID-list order.
            if (this.relatedElementItems == null)
            {
                this.relatedElementItems = new List<StandardElementItem>();
            }
            else
            {
                this.relatedElementItems.Clear();
            }

            if (this.RelatedElementIDList != null)
            {
                foreach (int elementID in this.RelatedElementIDList)
                {
                    // IDs that do not resolve, or that resolve to something other than a
                    // StandardElementItem, are skipped here but remain in RelatedElementIDList.
                    object elementObj = (base.GetRoot() as IHyDocument)?.GetElementObj(elementID);
                    if (elementObj is StandardElementItem)
                    {
                        StandardElementItem eleObj = elementObj as StandardElementItem;
                        this.relatedElementItems.Add(eleObj);
                    }
                }
            }
        }
    }
}
