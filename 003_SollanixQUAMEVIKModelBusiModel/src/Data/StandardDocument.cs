/*
 * Holds one project's data model: its elements, the model templates used for quantity calculation,
 * settlement and summary lists, cost items and a counter for issuing IDs. The constructor builds
 * empty collections, links owners and clears HasChange so a new document starts unmodified. After
 * a project is opened, AfterOpenProject restores owner links and then connects the data contexts
 * from the product file. It then loads enabled model templates, followed by each template's
 * character and calculator details; templates must load first because the detail step walks the
 * template list. UpdateSelectedItem mirrors the Revit selection into ElementList and publishes a
 * message when the current element changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.Model.Base.Item;
using Sollanix.QUAMEVIK.Model.Base.Interface;
using Sollanix.QUAMEVIK.Model.BusiModel.xORM;
using Sollanix.QUAMEVIK.ToolKit;
using Sollanix.QUAMEVIK.ToolKit.Message;

namespace Sollanix.QUAMEVIK.Model.BusiModel.Data
{
    public class StandardDocument : BaseItem, IHyDocument, IIDGenerator

    {
        /// <summary>
        /// Highest ID issued so far by GetUniqeID. It starts at 0, so the first ID issued is 1, and
        /// that ID goes to the document itself.
        /// </summary>
        public int MaxId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ObservableCollection<string> _costItems;
        /// <summary>
        /// Like the other list properties, the setter compares by reference: assigning the same
        /// instance raises no notification, while a different instance notifies even if its
        /// contents are equal.
        /// </summary>
        public ObservableCollection<string> CostItems
        {
            get => _costItems;
            set
            {
                if (ReferenceEquals(_costItems, value)) return;
                _costItems = value;
                OnPropertyChanged("CostItems");
            }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ElementList _elementList;
        public ElementList ElementList
        {
            get => _elementList;
            set
            {
                if (ReferenceEquals(_elementList, value)) return;
                _elementList = value;
                OnPropertyChanged("ElementList");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ModelTemplateItemList _modelTemplateItemList;
        public ModelTemplateItemList QtyCalcModelItemList
        {
            get => _modelTemplateItemList;
            set
            {
                if (ReferenceEquals(_modelTemplateItemList, value)) return;
                _modelTemplateItemList = value;
                OnPropertyChanged("QtyCalcModelItemList");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private  Dictionary<string,SettlementItemList> _settlementItems;
        public Dictionary<string,SettlementItemList> SettlementItems
        {
            get => _settlementItems;
            set
            {
                if (ReferenceEquals(_settlementItems, value)) return;
                _settlementItems = value;
                OnPropertyChanged("SettlementItems");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SummaryList _summaryList;
        public SummaryList SummaryList
        {
            get => _summaryList;
            set
            {
                if (ReferenceEquals(_summaryList, value)) return;
                _summaryList = value;
                OnPropertyChanged("SummaryList");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Guid _docGuid;
        public Guid DocGuid
        {
            get => _docGuid;
            set
            {
                if (_docGuid == value) return;
                _docGuid = value;
                OnPropertyChanged("DocGuid");
            }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isMultiSelected;
        /// <summary>
        /// Excluded from XML serialization, so it holds runtime selection state only and reads
        /// false on a freshly constructed document.
        /// </summary>
        [XmlIgnore]
        public bool IsMultiSelected
        {
            get => _isMultiSelected;
            set
            {
                if (_isMultiSelected == value) return;
                _isMultiSelected = value;
                OnPropertyChanged("IsMultiSelected");
            }
        }

        /// <summary>
        /// The order matters: MaxId is reset before GetUniqeID so the document ID is 1, and the
        /// lists exist before InitOwner dereferences them. HasChange is cleared last so the new
        /// document starts unmodified whatever the setters above did.
        /// </summary>
        public StandardDocument()
        {
            MaxId = 0;
            ID = GetUniqeID();
            DocGuid = Guid.NewGuid();
            ElementList = new ElementList(this);
            QtyCalcModelItemList = new ModelTemplateItemList();
            SettlementItems = new Dictionary<string, SettlementItemList>();
            SummaryList = new SummaryList();
            CostItems= new ObservableCollection<string>();
            InitOwner();
            CostItems.CollectionChanged += CostItemsOnCollectionChanged;
            HasChange = false;
        }

        /// <summary>
        /// Any add, remove or replace on the CostItems collection created in the constructor marks
        /// the document changed.
        /// </summary>
        private void CostItemsOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            HasChange = true;
        }

        //Owner和，BaseItem父子关系需要在保持不变
        public void ReSetOwnerAndInterObject()
        {
            // Each list is checked for null because the public setters accept any value. SetOwner
            // runs before the list's own reset, so the list is linked to this document before its
            // children are processed.
            if (ElementList != null)
            {
                ElementList.SetOwner(this);
                ElementList.ReSetOwnerAndInterObject();
            }
            if (SummaryList != null)
            {
                SummaryList.SetOwner(this);
                SummaryList.ReSetOwnerAndInterObject();
            }
        }



        //按ID查询构件
        public StandardElementItem GetElement(int key)
        {
            // Returns null when ElementList is null; otherwise it returns whatever
            // ElementList.GetItem yields for the key.
            StandardElementItem item = null;
            if (ElementList != null)
            {
                item = ElementList.GetItem(key);
            }
            return item;
        }

        /// <summary>
        /// Untyped wrapper around GetElement for callers that only know the document as an object.
        /// </summary>
        public object GetElementObj(int id)
        {
            return GetElement(id);
        }

        public void AfterOpenProject(string productFile)
        {           
            // Owner links are restored before the database work so that templates created during
            // loading attach to a consistent document.
            ReSetOwnerAndInterObject();
            ConnectDb(productFile);
        }

        /// <summary>
        /// All three contexts are built from the same product file; the model item templates are
        /// then read from them.
        /// </summary>
        public void ConnectDb(string productFile)
        {
            // The model item templates come from ModelitemContext and their details from
            // AreaContext, so all contexts must be initialised before the two Init calls.
            DataControl.InitAreaDataContext(productFile);
            DataControl.InitModelitemContext(productFile);
            DataControl.InitSystemDataContext(productFile);
            InitQtyCalcModelItem();
            InitQtyCalcModelItemDetail();
        }

        /// <summary>
        /// ElementList is absent here because its owner is passed through its constructor.
        /// </summary>
        private void InitOwner()
        {
            SummaryList.Owner = this;
            QtyCalcModelItemList.Owner = this;
        }

        public void InitQtyCalcModelItem()
        {
            var db = DataControl.ModelitemContext;
            // A null context leaves the existing template list untouched.
            if (db != null)
            {
                // Clearing first lets this method be called again without duplicating templates.
                QtyCalcModelItemList.Clear();
                // Only rows with Enable equal to 1 are loaded, in ascending ModelItemId order.
                var items = from o in db.Modelitems
                    where (int)o.Enable == 1
                    orderby o.ModelItemId
                    select o;
                foreach (var item in items)
                {
                    CreateQtyCalcModelItem(item);
                }
            }
        }

        /// <summary>
        /// A null modelItem still produces a template with default values and adds it to the list.
        /// When Enable has no value, item.Enable keeps its default.
        /// </summary>
        public ModelTemplateItem CreateQtyCalcModelItem(Modelitem modelItem)
        {
            ModelTemplateItem item = null;
            item = new ModelTemplateItem(this);
            if (modelItem != null)
            {
                item.ModelItemId = modelItem.ModelItemId;
                item.ModelCategory = modelItem.ModelCategory;
                item.ModelSubClass = modelItem.ModelSubClass;
                item.Name = modelItem.ModelItemName;
                item.ExtendNameExpr = modelItem.ExtendNameExpr;
                if (modelItem.Enable.HasValue)
                {
                    // Only 1 counts as enabled; 0 or 2 both give false.
                    item.Enable = (int)modelItem.Enable.Value == 1;
                }
            }
            QtyCalcModelItemList.Add(item);
            return item;
        }


        public void InitQtyCalcModelItemDetail()
        {
            var db = DataControl.AreaContext;
            if (db != null)
            {
                foreach (ModelTemplateItem qtyCalcModelItem in QtyCalcModelItemList)
                {
                    if (qtyCalcModelItem != null)
                    {
                        // Both detail lists are cleared per template, so a reload replaces the
                        // details instead of appending to them.
                        qtyCalcModelItem.CharactorItemStrList.Clear();
                        qtyCalcModelItem.CalculatorItemStrList.Clear();
                        var items = from o in db.Charactoritems
                            where o.ModelItemId.Equals(qtyCalcModelItem.ModelItemId)
                            orderby o.CharactorItemId
                            select o;
                        if (items.Any())
                        {
                            foreach (Charactoritem itemX in items)
                            {
                                // Rows whose name is empty or is the literal text "null" are
                                // skipped.
                                if (!string.IsNullOrEmpty(itemX.CharactorItemName) &&
                                    !"null".Equals(itemX.CharactorItemName))
                                {
                                    // Character items are not filtered by Enable in the query, so
                                    // disabled ones are kept with Enable false.
                                    qtyCalcModelItem.CharactorItemStrList.Add(new CharacterItem
                                    {
                                        CharacterItemId = itemX.CharactorItemId,
                                        Name = itemX.CharactorItemName,
                                        Expr = itemX.RvtParamName,
                                        Enable = itemX.Enable == 1,
                                        Visible = itemX.Visible == 1
                                    });
                                }
                            }
                        }

                        // Unlike character items, calculator items are filtered to Enable equal to
                        // 1 in the query itself.
                        var items2 = from o in db.CalculatorItems
                            where o.ModelItemId.Equals(qtyCalcModelItem.ModelItemId) &&
                                  o.Enable.Equals(1)
                            orderby o.CalculatorItemId
                            select o;

                        if (items2.Any())
                        {
                            foreach (xORM.CalculatorItem itemY in items2)
                            {
                                // The Keys check prevents Dictionary.Add from throwing when two
                                // rows share a CalculatorItemId; the first such row encountered is
                                // kept.
                                if (!string.IsNullOrEmpty(itemY.CalculatorItemName) &&
                                    !"null".Equals(itemY.CalculatorItemName) &&
                                    !qtyCalcModelItem.CalculatorItemStrList.Keys.Contains(itemY.CalculatorItemId))
                                {
                                    qtyCalcModelItem.CalculatorItemStrList.Add(itemY.CalculatorItemId,
                                        itemY.CalculatorItemName);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Increments and returns MaxId: with MaxId 5 it returns 6. At int.MaxValue it shows a
        /// message, leaves MaxId unchanged and returns 0.
        /// </summary>
        public int GetUniqeID()
        {
            if (MaxId < int.MaxValue)
            {
                MaxId = MaxId + 1;
                return MaxId;
            }
            else
            {
                DXMessageBox.Show("项目构件数已经超出系统设计数据范围!");
            }
            return 0;
        }

        public void UpdateSelectedItem(UIApplication sender)
        {
            // Reads the selection of the active document of the application passed in.
            UIDocument uiDoc = sender.ActiveUIDocument;
            Selection selection = uiDoc.Selection;
            var items = selection.GetElementIds();
            // With exactly one element selected, the current item is set from that ID. With none
            // or several, only IsMultiSelected becomes true, and the current item stays as it was.
            if (items.Count == 1)
            {
                IsMultiSelected = false;
                StandardElementItem element = ElementList.CurrentElementItem;
                ElementList.SetCurrentSelectedItem(items.First());
                // This is a reference comparison, so the message is published only when
                // SetCurrentSelectedItem actually switched to a different item.
                if (element != ElementList.CurrentElementItem)
                {
                    UIMessageBus.GetInstance().PublishMessage(new ProjectCalcedMessage());
                }
            }
            else
            {
                IsMultiSelected = true;
            }
        }
    }
}
