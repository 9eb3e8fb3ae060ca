/*
 * Drives a dialog that picks one of the document's families, one of its types and an FzType entry
 * for a component kind, then places that type onto the blocks of a picked imported CAD drawing.
 * The constructor groups the loaded families by support category and fills the category list. Each
 * selection setter then starts the next step: choosing a category refills the family list,
 * choosing a family refills the type list, choosing a type resolves the FamilySymbol and keeps
 * only the FzType entries it fits, and choosing an FzType sets the height offset. A family can
 * also be loaded from an .rfa file, after which the steps rerun with the new family preferred.
 * Placement runs inside one transaction group, which is merged when it finishes and rolled back on
 * an exception.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.AppAddin.Helper;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.Utils;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    /// <summary>
    /// ArrangementComponent is virtual, so a derived view model can replace the placement step and
    /// still reuse the selection steps.
    /// </summary>
    public class ComponentArrangementViewModel : DevBaseViewModel
    {
        protected Document doc;

        protected UIApplication uiApp;

        /// <summary>
        /// The document's families, grouped by the UI name of their support category and rebuilt by
        /// FilterFamily. Every lookup uses compType as the key, so only the entry whose UI name
        /// equals compType feeds the family and type lists.
        /// </summary>
        private Dictionary<string, List<Family>> familyDictionary = new Dictionary<string, List<Family>>();

        private ObservableCollection<string> categroyStrList;

        private ObservableCollection<string> familyStrList;

        private ObservableCollection<string> fzTypeStrList;

        private int heightOffset;

        private bool heightOffsetIsEnable = false;

        private FamilySymbol selectFamilySymbol;

        private string titleName;

        private ObservableCollection<string> typeStrList;

        /// <summary>
        /// The component kind given to the constructor. It serves as the key into familyDictionary
        /// and as the argument to the SupportCategoryInfo lookups.
        /// </summary>
        private string compType;

        /// <summary>
        /// True once at least one family is listed. The list is changed in place, so
        /// SelectCategoryChanged raises this notification itself.
        /// </summary>
        public bool ArrangementIsEnable
        {
            get
            {
                return this.FamilyStrList.Count > 0;
            }
        }

        public ObservableCollection<string> CategroyStrList
        {
            get
            {
                return this.categroyStrList;
            }
            set
            {
                if (this.categroyStrList == value)
                {
                    return;
                }
                this.categroyStrList = value;
                this.RaisePropertyChanged("CategroyStrList");
            }
        }

        public ObservableCollection<string> FamilyStrList
        {
            get
            {
                return this.familyStrList;
            }
            set
            {
                if (this.familyStrList == value)
                {
                    return;
                }
                this.familyStrList = value;
                this.RaisePropertyChanged("FamilyStrList");
                // ArrangementIsEnable is derived from this list and has no setter, so its change
                // is announced here.
                this.RaisePropertyChanged("ArrangementIsEnable");
            }
        }

        public ObservableCollection<string> FzTypeStrList
        {
            get
            {
                return this.fzTypeStrList;
            }
            set
            {
                if (this.fzTypeStrList == value)
                {
                    return;
                }
                this.fzTypeStrList = value;
                this.RaisePropertyChanged("FzTypeStrList");
            }
        }

        public int HeightOffset
        {
            get
            {
                return this.heightOffset;
            }
            set
            {
                if (this.heightOffset == value)
                {
                    return;
                }
                this.heightOffset = value;
                this.RaisePropertyChanged("HeightOffset");
            }
        }

        public bool HeightOffsetIsEnable
        {
            get
            {
                return this.heightOffsetIsEnable;
            }
            set
            {
                if (this.heightOffsetIsEnable == value)
                {
                    return;
                }
                this.heightOffsetIsEnable = value;
                this.RaisePropertyChanged("HeightOffsetIsEnable");
            }
        }

        public string HeightOffsetStr
        {
            get
            {
                return base.GetProperty<string>(() => this.HeightOffsetStr);
            }
            set
            {
                if (string.Equals(this.HeightOffsetStr, value, StringComparison.Ordinal))
                {
                    return;
                }
                base.SetProperty<string>(() => this.HeightOffsetStr, value);
                // When int.TryParse fails it leaves offset at 0. For example "300" gives
                // HeightOffset 300, while "abc" or "12.5" gives 0.
                int offset = 0;
                int.TryParse(value, out offset);
                this.HeightOffset = offset;
                this.RaisePropertyChanged("HeightOffsetStr");
            }
        }

        public string SelectCategroyStr
        {
            get
            {
                return base.GetProperty<string>(() => this.SelectCategroyStr);
            }
            set
            {
                if (string.Equals(this.SelectCategroyStr, value, StringComparison.Ordinal))
                {
                    return;
                }
                base.SetProperty<string>(() => this.SelectCategroyStr, value);
                // A new category reruns the family step with no preferred family, so the current
                // family stays selected if it is still listed.
                this.SelectCategoryChanged("");
                this.RaisePropertyChanged("SelectCategroyStr");
            }
        }

        public string SelectFamilyStr
        {
            get
            {
                return base.GetProperty<string>(() => this.SelectFamilyStr);
            }
            set
            {
                if (string.Equals(this.SelectFamilyStr, value, StringComparison.Ordinal))
                {
                    return;
                }
                base.SetProperty<string>(() => this.SelectFamilyStr, value);
                // Refills the type list for the new family, which in turn can update the symbol
                // and the FzType list.
                this.SelectFamilyChanged();
                this.RaisePropertyChanged("SelectFamilyStr");
            }
        }

        public FamilySymbol SelectFamilySymbol
        {
            get
            {
                return this.selectFamilySymbol;
            }
            set
            {
                if (this.selectFamilySymbol == value)
                {
                    return;
                }
                this.selectFamilySymbol = value;
                this.RaisePropertyChanged("SelectFamilySymbol");
            }
        }

        public string SelectFzTypeStr
        {
            get
            {
                return base.GetProperty<string>(() => this.SelectFzTypeStr);
            }
            set
            {
                if (string.Equals(this.SelectFzTypeStr, value, StringComparison.Ordinal))
                {
                    return;
                }
                base.SetProperty<string>(() => this.SelectFzTypeStr, value);
                // Enables or disables the height offset and resets it for the chosen FzType.
                this.SelectFzTypeChanged();
                this.RaisePropertyChanged("SelectFzTypeStr");
            }
        }

        public string SelectTypeStr
        {
            get
            {
                return base.GetProperty<string>(() => this.SelectTypeStr);
            }
            set
            {
                if (string.Equals(this.SelectTypeStr, value, StringComparison.Ordinal))
                {
                    return;
                }
                base.SetProperty<string>(() => this.SelectTypeStr, value);
                this.SelectTypeChanged();
                this.RaisePropertyChanged("SelectTypeStr");
            }
        }

        public string TitleName
        {
            get
            {
                return this.titleName;
            }
            set
            {
                if (string.Equals(this.titleName, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.titleName = value;
                this.RaisePropertyChanged("TitleName");
            }
        }

        public ObservableCollection<string> TypeStrList
        {
            get
            {
                return this.typeStrList;
            }
            set
            {
                if (this.typeStrList == value)
                {
                    return;
                }
                this.typeStrList = value;
                this.RaisePropertyChanged("TypeStrList");
            }
        }

        private string CompType
        {
            get
            {
                return this.compType;
            }
            set
            {
                if (string.Equals(this.compType, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.compType = value;
                this.RaisePropertyChanged("CompType");
            }
        }

        /// <summary>
        /// The collections must exist before FilterFamily and RefreshData run. FilterFamily must
        /// fill the dictionary before RefreshData selects a category, because that selection fills
        /// the family list from the dictionary at once.
        /// </summary>
        public ComponentArrangementViewModel(string title, string compType, Document document, UIApplication uiApplication)
        {
            this.uiApp = uiApplication;
            this.doc = document;
            this.TitleName = title;
            this.CompType = compType;
            this.CategroyStrList = new ObservableCollection<string>();
            this.FamilyStrList = new ObservableCollection<string>();
            this.TypeStrList = new ObservableCollection<string>();
            this.FzTypeStrList = new ObservableCollection<string>();
            this.FilterFamily();
            this.RefreshData();
        }

        public virtual void ArrangementComponent(ImportInstance importInstance, Reference reference)
        {
            // The transactions made during placement are collected under one group named after the
            // dialog title. Assimilate merges them into a single undo entry.
            TransactionGroup transactionGroup = new TransactionGroup(this.doc);
            try
            {
                transactionGroup.Start(this.TitleName);
                TranCadBlock tcb = new TranCadBlock(importInstance, reference);
                string blockName = string.Empty;
                bool isContainBlock = false;
                // Returns how many matching blocks the selection holds, along with their block
                // name. isContainBlock only changes the wording of the confirmation message.
                int totalBlockNumber = tcb.GetSelectBlockNumber(out blockName, out isContainBlock);
                if (totalBlockNumber < 1)
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show("所选物体之中没有找到Cad块", "系统信息", MessageBoxButton.OK);
                }
                else
                {
                    string containInfo = "所选物体中";
                    if (!isContainBlock)
                    {
                        containInfo = "物体";
                    }
                    // Placement goes ahead unless the user chooses Cancel.
                    if (DevExpress.Xpf.Core.DXMessageBox.Show(containInfo + " [" + blockName + "] 名称的CAD块 " + totalBlockNumber.ToString() + "个。是否继续布置。", "系统信息", MessageBoxButton.OKCancel) != MessageBoxResult.Cancel)
                    {
                        string errorStr = string.Empty;
                        // DoTranBlock is handed this view model. It returns how many blocks it
                        // placed and collects the failure reasons in errorStr.
                        int tranNumber = tcb.DoTranBlock(this, out errorStr);
                        TranCadBlock.GetSelectFamilySymbolPlaceInfo(this.SelectFamilySymbol);
                        // There are three outcomes: none placed, all placed, or some placed. For
                        // example, with 5 blocks found and 3 placed, the message reports 3 placed
                        // and 5 - 3 = 2 not placed, followed by the reasons.
                        if (tranNumber == 0)
                        {
                            DevExpress.Xpf.Core.DXMessageBox.Show("布置失败。原因：\n" + errorStr, "系统信息");
                        }
                        else if (tranNumber == totalBlockNumber)
                        {
                            DevExpress.Xpf.Core.DXMessageBox.Show("共计 " + tranNumber.ToString() + " 个CAD块布置成功", "系统信息");
                        }
                        else
                        {
                            DevExpress.Xpf.Core.DXMessageBox.Show("已布置 " + "共计 " + tranNumber.ToString() + " 个CAD块" + ",还有" + (totalBlockNumber - tranNumber).ToString() + "个未成功布置。原因：\n" + errorStr, "系统信息");
                        }
                    }
                }
                // This also runs when no block was found or the user cancelled, so the group is
                // closed on every path that throws no exception.
                transactionGroup.Assimilate();
            }
            catch (Exception)
            {
                // After any exception, every transaction in the group is rolled back if the group
                // is still open. The exception is not passed on.
                if (transactionGroup.GetStatus() == TransactionStatus.Started)
                {
                    transactionGroup.RollBack();
                }
            }
        }

        [Command]
        public void CancelButtonClick(object param)
        {
            // If param is not the form, nothing happens. For a window shown with ShowDialog,
            // setting DialogResult to false closes it.
            ComponentArrangementForm arrangementForm = param as ComponentArrangementForm;
            if (arrangementForm != null)
            {
                arrangementForm.DialogResult = new bool?(false);
            }
        }

        [Command]
        public void LoadFamilyButtonClick(object param)
        {
            OpenFileDialog openDialog = new OpenFileDialog()
            {
                Filter = "Revit族文件(*.rfa)|*.rfa",
                FilterIndex = 1
            };
            string selectFilePath;
            bool? nullable = openDialog.ShowDialog();
            bool flag = true;
            // The test is true unless ShowDialog returned true. With true, GetValueOrDefault
            // matches, !HasValue is false and the method goes on. With false or null, the false
            // branch yields true and the method returns.
            if ((nullable.GetValueOrDefault() == flag ? !nullable.HasValue : true))
            {
                return;
            }
            selectFilePath = openDialog.FileName;
            this.LoadAndCheckFamily(selectFilePath);
        }

        [Command]
        public void ModifyFamilyTypeButtonClick(object param)
        {
        }

        [Command]
        public void SelectArrangementButtonClick(object param)
        {
            (param as ComponentArrangementForm).Close();
            // The form is closed before picking so the Revit view can take input. A cancelled
            // pick places nothing.
            Reference reference = null;
            try
            {
                // PickObject throws OperationCanceledException when the user aborts the pick, and
                // the catch below ends the command quietly.
                reference = this.uiApp.ActiveUIDocument.Selection.PickObject(ObjectType.PointOnElement, new CadBlockSelectionFilter((List<Type>)null), "请选择导入Cad中的图块。");
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return;
            }
            if (reference != null)
            {
                // A pick on any element that is not an ImportInstance yields null and is ignored.
                ImportInstance element = this.doc.GetElement(reference) as ImportInstance;
                if (element != null)
                {
                    this.ArrangementComponent(element, reference);
                }
            }
        }

        private bool CheckIsFitComponent(Family family)
        {
            // A family fits when its category name is among the category names supported for
            // compType.
            return SupportCategoryInfo.GetSupportCategorys(this.compType).Contains(family.FamilyCategory.Name);
        }

        private void FilterFamily()
        {
            this.familyDictionary.Clear();
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(this.doc);
            filteredElementCollector.OfClass(typeof(Family));
            foreach (Family item in filteredElementCollector)
            {
                // Families whose category has no SupportCategoryInfo are left out, so they never
                // show in any list.
                SupportCategoryInfo categoryInfo = SupportCategoryInfo.GetSupportCategoryInfo(item.FamilyCategory.Name.ToString());
                if (categoryInfo == null)
                {
                    continue;
                }
                if (!this.familyDictionary.ContainsKey(categoryInfo._uiName))
                {
                    this.familyDictionary.Add(categoryInfo._uiName, new List<Family>());
                }
                this.familyDictionary[categoryInfo._uiName].Add(item);
            }
        }

        private FamilySymbol FindFamilySymbol()
        {
            // All three selections must be set. Otherwise null is returned and SelectFamilySymbol
            // is cleared.
            if (string.IsNullOrEmpty(this.SelectCategroyStr) || string.IsNullOrEmpty(this.SelectFamilyStr) || string.IsNullOrEmpty(this.SelectTypeStr))
            {
                return null;
            }
            Family family = null;
            if (this.familyDictionary.ContainsKey(this.compType))
            {
                // The family is matched by its exact name, within compType's list only.
                family = this.familyDictionary[this.compType].Find((Family fa) => fa.Name.Equals(this.SelectFamilyStr));
            }
            if (family == null)
            {
                return null;
            }
            FamilySymbol familySymbol = null;
            ISet<ElementId> familySymbolIds = family.GetFamilySymbolIds();
            if (familySymbolIds == null)
            {
                return null;
            }
            foreach (ElementId elementId in familySymbolIds)
            {
                FamilySymbol element = this.doc.GetElement(elementId) as FamilySymbol;
                // Type names are compared after ToLower, so "Type A" matches "type a". The first
                // match wins.
                if (element == null || !element.Name.ToLower().Equals(this.SelectTypeStr.ToLower()))
                {
                    continue;
                }
                familySymbol = element;
                break;
            }
            return familySymbol;
        }

        private void LoadAndCheckFamily(string familyFilePath)
        {
            bool isLoad = false;
            string loadFamilyName = string.Empty;
            if (File.Exists(familyFilePath))
            {
                // If the file does not exist, isLoad stays false and nothing changes.
                isLoad = this.LoadFamily(familyFilePath, out loadFamilyName);
            }
            if (isLoad)
            {
                // The dictionary is rebuilt so the new family shows up. The family step then
                // reruns with its name as the preferred family, so it becomes selected if it is in
                // compType's list.
                this.FilterFamily();
                this.SelectCategoryChanged(loadFamilyName);
            }
        }

        private bool LoadFamily(string fileName, out string fName)
        {
            bool loaded;
            using (Transaction transaction = new Transaction(this.doc, "载入族文件"))
            {
                transaction.Start();
                Family family = null;
                fName = string.Empty;
                // When LoadFamily reports that nothing was loaded, the code looks for an existing
                // family whose name equals the file name without its extension. For example,
                // "Pump.rfa" looks for a family named "Pump".
                if (!this.doc.LoadFamily(fileName, new MyFamilyLoadOptions(), out family))
                {
                    string familyName = Path.GetFileNameWithoutExtension(fileName);
                    IList<Element> elements = (new FilteredElementCollector(this.doc)).OfClass(typeof(Family)).ToElements();
                    family = elements.FirstOrDefault((Element ele) => ele.Name.Equals(familyName)) as Family;
                    if (family == null)
                    {
                        DevExpress.Xpf.Core.DXMessageBox.Show("请加载不包含族/类型/零件的族文件！", "系统信息", MessageBoxButton.OK);
                        transaction.RollBack();
                        loaded = false;
                        return loaded;
                    }
                }
                // A family of the wrong category is rejected, and the rollback also undoes a load
                // made in this transaction.
                if (!this.CheckIsFitComponent(family))
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show("当前选择族不为[" + this.compType + "]族文件。", "系统信息", MessageBoxButton.OK);
                    transaction.RollBack();
                    loaded = false;
                    return loaded;
                }
                // The name is passed back so LoadAndCheckFamily can preselect this family.
                fName = family.Name;
                transaction.Commit();
                loaded = true;
            }
            return loaded;
        }

        private void RefreshData()
        {
            // Every supported category is listed, whether or not the document has families for it.
            // The selection prefers the entry equal to compType and falls back to the first.
            this.CategroyStrList.Clear();
            foreach (SupportCategoryInfo _supportCategory in SupportCategoryInfo._supportCategorys)
            {
                this.CategroyStrList.Add(_supportCategory._uiName);
            }
            if (this.CategroyStrList.Count > 0)
            {
                int index = this.CategroyStrList.IndexOf(this.compType);
                if (index < 0)
                {
                    index = 0;
                }
                // The setter calls SelectCategoryChanged only when the value differs from the
                // current one. At construction the current value is null, so the first call always
                // runs it.
                this.SelectCategroyStr = this.CategroyStrList[index];
            }
        }

        private void SelectCategoryChanged(string defaultFamily = "")
        {
            // FzTypeStrList is filled before a family is chosen because SelectTypeChanged acts
            // only when the list is not empty. The list is not cleared here; SelectTypeChanged
            // clears it and refilters it.
            foreach (string fzType in SupportCategoryInfo.GetFzTypes(this.compType))
            {
                this.FzTypeStrList.Add(fzType);
            }
            this.FamilyStrList.Clear();
            if (this.familyDictionary.ContainsKey(this.compType))
            {
                foreach (Family item in this.familyDictionary[this.compType])
                {
                    this.FamilyStrList.Add(item.Name);
                }
            }
            // Clear and Add change the collection in place without going through the setter, so
            // the notifications are raised by hand.
            this.RaisePropertyChanged("FamilyStrList");
            this.RaisePropertyChanged("ArrangementIsEnable");
            if (this.FamilyStrList.Count > 0)
            {
                // The family is chosen in this order: defaultFamily if one is given, then the
                // current family if it is still listed, then the first entry.
                string proStr = this.SelectFamilyStr;
                if (!string.IsNullOrEmpty(defaultFamily))
                {
                    proStr = defaultFamily;
                }
                int index = this.FamilyStrList.IndexOf(proStr);
                if (index < 0)
                {
                    index = 0;
                }
                this.SelectFamilyStr = this.FamilyStrList[index];
            }
        }

        private void SelectFamilyChanged()
        {
            this.TypeStrList.Clear();
            Family selectFamily = null;
            if (this.familyDictionary.ContainsKey(this.compType))
            {
                selectFamily = this.familyDictionary[this.compType].Find((Family fa) => fa.Name.Equals(this.SelectFamilyStr));
            }
            if (selectFamily == null)
            {
                return;
            }
            ISet<ElementId> familySymbolIds = selectFamily.GetFamilySymbolIds();
            if (familySymbolIds == null)
            {
                return;
            }
            foreach (ElementId elementId in familySymbolIds)
            {
                FamilySymbol element = this.doc.GetElement(elementId) as FamilySymbol;
                if (element == null)
                {
                    continue;
                }
                this.TypeStrList.Add(element.Name);
            }
            if (this.TypeStrList.Count > 0)
            {
                // The current type is kept if the new family has a type with the same name.
                // Otherwise the first type is used.
                int index = this.TypeStrList.IndexOf(this.SelectTypeStr);
                if (index < 0)
                {
                    index = 0;
                }
                // If the chosen type equals the current SelectTypeStr, the setter returns early.
                // SelectTypeChanged is therefore called directly so the symbol is resolved again
                // for the new family.
                if (string.Equals(this.SelectTypeStr, this.TypeStrList[index], StringComparison.Ordinal))
                {
                    this.SelectTypeChanged();
                }
                this.SelectTypeStr = this.TypeStrList[index];
            }
        }

        private void SelectFzTypeChanged()
        {
            // An editable height defaults to "300"; otherwise the field is disabled and set to
            // "0". The HeightOffsetStr setter parses either value into HeightOffset.
            if (SupportCategoryInfo.CanHeightBeEdit(this.SelectFzTypeStr))
            {
                this.HeightOffsetIsEnable = true;
                this.HeightOffsetStr = "300";
                return;
            }
            this.HeightOffsetIsEnable = false;
            this.HeightOffsetStr = "0";
        }

        private void SelectTypeChanged()
        {
            // With no FzType entries this method does nothing, and SelectFamilySymbol is not
            // updated either. Once a type that fits no entry has emptied the list, later type
            // changes are skipped until SelectCategoryChanged fills it again.
            if (this.FzTypeStrList.Count > 0)
            {
                this.FzTypeStrList.Clear();
                FamilySymbol selectFamilySymbol = this.FindFamilySymbol();
                this.SelectFamilySymbol = selectFamilySymbol;
                // The current FzType is kept as the preferred one. Only when it is empty is a best
                // entry derived from the category and the resolved symbol.
                string bestFzType = this.SelectFzTypeStr;
                if (string.IsNullOrEmpty(this.SelectFzTypeStr))
                {
                    bestFzType = SupportCategoryInfo.GetBestFzTypeBySymbol(this.SelectCategroyStr, selectFamilySymbol);
                }
                FamilyPlaceInfo placeInfo = TranCadBlock.GetSelectFamilySymbolPlaceInfo(this.SelectFamilySymbol);
                foreach (string fzType in SupportCategoryInfo.GetFzTypes(this.compType))
                {
                    string containInfo;
                    // Only the FzType entries that IsSelectSymbolFit accepts for the symbol's
                    // place info are offered. The reason text it returns is not used.
                    if (!SupportCategoryInfo.IsSelectSymbolFit(placeInfo, fzType, out containInfo))
                    {
                        continue;
                    }
                    this.FzTypeStrList.Add(fzType);
                }
                // Index 0 is used when the preferred mode was filtered out. If no mode fits the
                // symbol, FzTypeStrList is empty and the selection is cleared.
                int index = this.FzTypeStrList.IndexOf(bestFzType);
                if (index < 0)
                {
                    index = 0;
                }
                if (this.FzTypeStrList.Count == 0)
                {
                    this.SelectFzTypeStr = string.Empty;
                    return;
                }
                this.SelectFzTypeStr = this.FzTypeStrList[index];
            }
        }
    }
}
