/*
 * Drives a Revit dialog that places component families onto the blocks of a DWG instance picked in
 * the document. Choosing a component type sets off a chain of property setters. The category
 * mirror fills the family list from a dictionary of the document's families. The chosen family
 * fills the type list, and the chosen type filters the FzType list by fit. The chosen FzType
 * decides whether the height offset may be edited. At each step the current choice is kept if it
 * is still listed; otherwise the choice saved in ComponentArrangementConfig is used, and failing
 * that the first entry. The pick command closes the form, saves the choices to the config and
 * places the blocks inside one transaction group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.MEPModel.AppAddin.Helper;
using Sollanix.ModBIM.MEPModel.Utils;
using Sollanix.ModBIM.MEPModel.Utils.Geometry;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
using Autodesk.Revit.UI.Selection;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    /// <summary>
    /// View model bound to ComponentArrangementForm. Its command methods receive the form as the
    /// parameter, and every list is an ObservableCollection so the bound combo boxes follow
    /// in-place Clear and Add calls.
    /// </summary>
    public class ComponentArrangementViewModel : DevBaseViewModel
    {
        public string TitleName
        {
            get
            {
                return this.titleName;
            }
            set
            {
                // Ordinal comparison means a title differing only in case still counts as a change
                // and raises a notification.
                if (string.Equals(this.titleName, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.titleName = value;
                this.RaisePropertyChanged(nameof(TitleName));
            }
        }

        /// <summary>
        /// Computed from FamilyStrList, so it has no backing field. Code that replaces or refills
        /// that list raises this name by hand so bound controls re-read it.
        /// </summary>
        public bool ArrangementIsEnable
        {
            get
            {
                return this.FamilyStrList.Count > 0;
            }
        }

        public string SelectCompType
        {
            get
            {
                return this.GetProperty(() => this.SelectCompType);
            }
            // Setting a new component type copies it into SelectCategroyStr, whose setter starts
            // the family, type and FzType cascade. The cascade runs only if the category string
            // actually changes.
            set
            {
                if (string.Equals(this.SelectCompType, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.SetProperty(() => this.SelectCompType, value);
                // Keeps the category string equal to the component type. FindFamilySymbol and the
                // best-FzType lookup read SelectCategroyStr, while the dictionary lookups read
                // SelectCompType.
                this.SelectCategroyStr = this.SelectCompType;
                this.RaisePropertyChanged(nameof(SelectCompType));
            }
        }

        public ObservableCollection<string> CompTypeStrList
        {
            get
            {
                return this.compTypeStrList;
            }
            set
            {
                if (this.compTypeStrList == value)
                {
                    return;
                }
                this.compTypeStrList = value;
                this.RaisePropertyChanged(nameof(CompTypeStrList));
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
                this.RaisePropertyChanged(nameof(SelectFamilySymbol));
            }
        }

        public string SelectFamilyStr
        {
            get
            {
                return this.GetProperty(() => this.SelectFamilyStr);
            }
            set
            {
                if (string.Equals(this.SelectFamilyStr, value, StringComparison.Ordinal))
                {
                    return;
                }
                // The value is stored before SelectFamilyChanged runs, because that method reads
                // SelectFamilyStr to find the family in the dictionary.
                this.SetProperty(() => this.SelectFamilyStr, value);
                this.SelectFamilyChanged();
                this.RaisePropertyChanged(nameof(SelectFamilyStr));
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
                // Replacing the family list changes the Count that ArrangementIsEnable is computed
                // from, so both names are raised.
                this.RaisePropertyChanged(nameof(ArrangementIsEnable));
                this.RaisePropertyChanged(nameof(FamilyStrList));
            }
        }

        public string SelectTypeStr
        {
            get
            {
                return this.GetProperty(() => this.SelectTypeStr);
            }
            set
            {
                if (string.Equals(this.SelectTypeStr, value, StringComparison.Ordinal))
                {
                    return;
                }
                // Stored first so SelectTypeChanged can resolve the matching FamilySymbol by this
                // name through FindFamilySymbol.
                this.SetProperty(() => this.SelectTypeStr, value);
                this.SelectTypeChanged();
                this.RaisePropertyChanged(nameof(SelectTypeStr));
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
                this.RaisePropertyChanged(nameof(TypeStrList));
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
                this.RaisePropertyChanged(nameof(CategroyStrList));
            }
        }

        public string SelectCategroyStr
        {
            get
            {
                return this.GetProperty(() => this.SelectCategroyStr);
            }
            set
            {
                if (string.Equals(this.SelectCategroyStr, value, StringComparison.Ordinal))
                {
                    return;
                }
                // The empty argument means no default family is forced. SelectCategoryChanged then
                // falls back to the saved config or the current selection.
                this.SetProperty(() => this.SelectCategroyStr, value);
                this.SelectCategoryChanged("");
                this.RaisePropertyChanged(nameof(SelectCategroyStr));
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
                this.RaisePropertyChanged(nameof(FzTypeStrList));
            }
        }

        public string SelectFzTypeStr
        {
            get
            {
                return this.GetProperty(() => this.SelectFzTypeStr);
            }
            set
            {
                if (string.Equals(this.SelectFzTypeStr, value, StringComparison.Ordinal))
                {
                    return;
                }
                // Stored before SelectFzTypeChanged runs, because that method tests this value for
                // height editing and compares it with the saved config.
                this.SetProperty(() => this.SelectFzTypeStr, value);
                this.SelectFzTypeChanged();
                this.RaisePropertyChanged(nameof(SelectFzTypeStr));
            }
        }

        public string HeightOffsetStr
        {
            get
            {
                return this.GetProperty(() => this.HeightOffsetStr);
            }
            set
            {
                if (string.Equals(this.HeightOffsetStr, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.SetProperty(() => this.HeightOffsetStr, value);
                // int.TryParse leaves offset at 0 on failure, so text such as "abc" or "12.5"
                // gives a HeightOffset of 0 while the text itself is kept as typed.
                int offset = 0;
                int.TryParse(value, out offset);
                this.HeightOffset = offset;
                this.RaisePropertyChanged(nameof(HeightOffsetStr));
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
                this.RaisePropertyChanged(nameof(HeightOffset));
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
                this.RaisePropertyChanged(nameof(HeightOffsetIsEnable));
            }
        }

        /// <summary>
        /// Appends the FzTypes of the current component type to FzTypeStrList, then rebuilds
        /// FamilyStrList from familyDictionary and selects a family. The defaultFamily argument,
        /// when non-empty, takes priority over the saved config and the current selection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectCategoryChanged(string defaultFamily = "")
        {
            // These entries make FzTypeStrList non-empty, which is the condition SelectTypeChanged
            // checks before it rebuilds the FzType list for the chosen symbol.
            foreach (string fzType in SupportCategoryInfo.GetFzTypes(this.SelectCompType))
            {
                this.FzTypeStrList.Add(fzType);
            }
            this.FamilyStrList.Clear();
            // A component type with no matching families in the document has no dictionary key. In
            // that case the list stays empty and the message below is shown.
            if (this.familyDictionary.ContainsKey(this.SelectCompType))
            {
                foreach (Family family in this.familyDictionary[this.SelectCompType])
                {
                    this.FamilyStrList.Add(family.Name);
                }
            }
            this.RaisePropertyChanged(nameof(ArrangementIsEnable));
            if (this.FamilyStrList.Count > 0)
            {
                // Priority order: a non-empty defaultFamily, then the saved config family, then
                // the current selection. For example, with the list [A, B], no default and a
                // config value of "B", IndexOf gives 1 and B is selected. A default of "C" that is
                // not listed gives -1, which falls back to index 0 (A) without trying the config.
                string familyName = this.SelectFamilyStr;
                if (!string.IsNullOrEmpty(defaultFamily))
                {
                    familyName = defaultFamily;
                }
                else if (!string.IsNullOrEmpty(ComponentArrangementConfig.Instance().SelectFamilyStr))
                {
                    familyName = ComponentArrangementConfig.Instance().SelectFamilyStr;
                }
                int index = this.FamilyStrList.IndexOf(familyName);
                if (index < 0)
                {
                    index = 0;
                }
                // Assigning through the property calls SelectFamilyChanged when the name differs,
                // which carries the cascade on to the types.
                this.SelectFamilyStr = this.FamilyStrList[index];
                return;
            }
            // Clearing the family string also clears the type list through SelectFamilyChanged,
            // because no family matches an empty name.
            this.SelectFamilyStr = string.Empty;
            DXMessageBox.Show("当前项目中未找到该类构件族，请先载入构件族", "提示", MessageBoxButton.OK);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectFamilyChanged()
        {
            this.TypeStrList.Clear();
            Family family = null;
            if (this.familyDictionary.ContainsKey(this.SelectCompType))
            {
                family = this.familyDictionary[this.SelectCompType].Find((Family fa) => fa.Name.Equals(this.SelectFamilyStr));
            }
            if (family == null)
            {
                // With no family found, the type selection is cleared. This runs the type step
                // with an empty name, so FindFamilySymbol returns null.
                this.SelectTypeStr = string.Empty;
                return;
            }
            ISet<ElementId> symbolIds = family.GetFamilySymbolIds();
            if (symbolIds == null)
            {
                return;
            }
            foreach (ElementId symbolId in symbolIds)
            {
                // Symbol ids are resolved against the document, and any id that does not yield a
                // FamilySymbol is skipped.
                FamilySymbol familySymbol = this.doc.GetElement(symbolId) as FamilySymbol;
                if (familySymbol != null)
                {
                    this.TypeStrList.Add(familySymbol.Name);
                }
            }
            if (this.TypeStrList.Count > 0)
            {
                // Keeps the current type if the new family has one of the same name. Otherwise it
                // uses the saved config type, and otherwise the first type.
                int index = this.TypeStrList.IndexOf(this.SelectTypeStr);
                if (index < 0)
                {
                    index = this.TypeStrList.IndexOf(ComponentArrangementConfig.Instance().SelectTypeStr);
                    if (index < 0)
                    {
                        index = 0;
                    }
                }
                // If the chosen name equals the current SelectTypeStr, the setter below returns
                // early and would skip the FzType refresh for the new family. The refresh is
                // therefore called directly here.
                if (string.Equals(this.SelectTypeStr, this.TypeStrList[index], StringComparison.Ordinal))
                {
                    this.SelectTypeChanged();
                }
                this.SelectTypeStr = this.TypeStrList[index];
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectTypeChanged()
        {
            if (this.FzTypeStrList.Count > 0)
            {
                this.FzTypeStrList.Clear();
                FamilySymbol familySymbol = this.FindFamilySymbol();
                this.SelectFamilySymbol = familySymbol;
                // The current FzType is the preferred fallback. Only when it is empty is a best
                // FzType derived from the category and symbol.
                string bestFzType = this.SelectFzTypeStr;
                if (string.IsNullOrEmpty(this.SelectFzTypeStr))
                {
                    bestFzType = SupportCategoryInfo.GetBestFzTypeBySymbol(this.SelectCategroyStr, familySymbol);
                }
                // The place info is computed once for the selected symbol and reused for every
                // FzType fit test in the loop below.
                FamilyPlaceInfo placeInfo = TranCadBlock.GetSelectFamilySymbolPlaceInfo(this.SelectFamilySymbol);
                foreach (string fzType in SupportCategoryInfo.GetFzTypes(this.SelectCompType))
                {
                    string message;
                    if (SupportCategoryInfo.IsSelectSymbolFit(placeInfo, fzType, out message))
                    {
                        this.FzTypeStrList.Add(fzType);
                    }
                }
                // The fitting FzTypes are listed even when no symbol was resolved, but the
                // selection is cleared in that case.
                if (familySymbol == null)
                {
                    this.SelectFzTypeStr = string.Empty;
                    return;
                }
                int index = -1;
                // The saved config FzType is used only when nothing is selected yet. For example,
                // an empty selection with a saved "X" that is present in the list picks X. If X is
                // absent, IndexOf returns -1 and the code falls through to bestFzType, then to
                // index 0.
                if (string.IsNullOrEmpty(this.SelectFzTypeStr) && !string.IsNullOrEmpty(ComponentArrangementConfig.Instance().SelectFzTypeStr))
                {
                    index = this.FzTypeStrList.IndexOf(ComponentArrangementConfig.Instance().SelectFzTypeStr);
                }
                if (index < 0)
                {
                    index = this.FzTypeStrList.IndexOf(bestFzType);
                    if (index < 0)
                    {
                        index = 0;
                    }
                }
                // If no FzType fits, the list is empty and the selection is cleared. This runs
                // inside a property setter.
                if (this.FzTypeStrList.Count == 0)
                {
                    this.SelectFzTypeStr = string.Empty;
                    return;
                }
                this.SelectFzTypeStr = this.FzTypeStrList[index];
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectFzTypeChanged()
        {
            if (SupportCategoryInfo.CanHeightBeEdit(this.SelectFzTypeStr))
            {
                this.HeightOffsetIsEnable = true;
                // The saved offset is restored only when the type, family and FzType all equal the
                // saved config values. Any other editable combination starts from "0".
                if (!string.IsNullOrEmpty(ComponentArrangementConfig.Instance().SelectTypeStr) && !string.IsNullOrEmpty(this.SelectTypeStr) && this.SelectTypeStr.Equals(ComponentArrangementConfig.Instance().SelectTypeStr) && this.SelectFamilyStr.Equals(ComponentArrangementConfig.Instance().SelectFamilyStr) && this.SelectFzTypeStr.Equals(ComponentArrangementConfig.Instance().SelectFzTypeStr))
                {
                    this.HeightOffsetStr = ComponentArrangementConfig.Instance().HeightOffsetStr;
                    return;
                }
                this.HeightOffsetStr = "0";
                return;
            }
            this.HeightOffsetIsEnable = false;
            this.HeightOffsetStr = "0";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private FamilySymbol FindFamilySymbol()
        {
            if (string.IsNullOrEmpty(this.SelectCategroyStr) || string.IsNullOrEmpty(this.SelectFamilyStr) || string.IsNullOrEmpty(this.SelectTypeStr))
            {
                return null;
            }
            Family family = null;
            // The family is looked up under SelectCompType, not SelectCategroyStr. The two are
            // kept equal by the SelectCompType setter.
            if (this.familyDictionary.ContainsKey(this.SelectCompType))
            {
                family = this.familyDictionary[this.SelectCompType].Find((Family fa) => fa.Name.Equals(this.SelectFamilyStr));
            }
            if (family == null)
            {
                return null;
            }
            FamilySymbol result = null;
            ISet<ElementId> symbolIds = family.GetFamilySymbolIds();
            if (symbolIds == null)
            {
                return null;
            }
            foreach (ElementId symbolId in symbolIds)
            {
                FamilySymbol familySymbol = this.doc.GetElement(symbolId) as FamilySymbol;
                if (familySymbol != null && familySymbol.Name.ToLower().Equals(this.SelectTypeStr.ToLower()))
                {
                    result = familySymbol;
                    break;
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ComponentArrangementViewModel(string title, string compType, Document document, UIApplication uiApplication)
        {
            this.familyDictionary = new Dictionary<string, List<Family>>();
            this.uiApp = uiApplication;
            this.doc = document;
            this.TitleName = title;
            this.CompTypeStrList = new ObservableCollection<string>();
            // The first of these four fixed component type names is the default used at the end of
            // the constructor.
            this.CompTypeStrList.Add("建筑专业");
            this.CompTypeStrList.Add("水专业");
            this.CompTypeStrList.Add("风专业");
            this.CompTypeStrList.Add("电专业");
            this.CategroyStrList = new ObservableCollection<string>();
            this.FamilyStrList = new ObservableCollection<string>();
            this.TypeStrList = new ObservableCollection<string>();
            this.FzTypeStrList = new ObservableCollection<string>();
            // The document's families are grouped before any selection, because
            // SelectCategoryChanged and SelectFamilyChanged only read familyDictionary.
            this.FilterFamily();
            // A component type saved in the config by an earlier arrangement is restored.
            // Otherwise the first type name is used.
            if (!string.IsNullOrEmpty(ComponentArrangementConfig.Instance().SelectCompType))
            {
                this.SelectCompType = ComponentArrangementConfig.Instance().SelectCompType;
                return;
            }
            this.SelectCompType = "建筑专业";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FilterFamily()
        {
            this.familyDictionary.Clear();
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(this.doc);
            filteredElementCollector.OfClass(typeof(Family));
            foreach (Family family in filteredElementCollector)
            {
                SupportCategoryInfo supportCategoryInfo = SupportCategoryInfo.GetSupportCategoryInfo(family.FamilyCategory.Name.ToString());
                if (supportCategoryInfo != null)
                {
                    // Creates the list the first time a _uiName is seen, so several categories can
                    // share one key and one list.
                    if (!this.familyDictionary.ContainsKey(supportCategoryInfo._uiName))
                    {
                        this.familyDictionary.Add(supportCategoryInfo._uiName, new List<Family>());
                    }
                    this.familyDictionary[supportCategoryInfo._uiName].Add(family);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshData()
        {
            this.CategroyStrList.Clear();
            foreach (SupportCategoryInfo supportCategoryInfo in SupportCategoryInfo._supportCategorys)
            {
                this.CategroyStrList.Add(supportCategoryInfo._uiName);
            }
            if (this.CategroyStrList.Count > 0)
            {
                int index = this.CategroyStrList.IndexOf(this.SelectCompType);
                if (index < 0)
                {
                    index = 0;
                }
                this.SelectCategroyStr = this.CategroyStrList[index];
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ArrangementComponent(ImportInstance importInstance, Autodesk.Revit.DB.Reference reference)
        {
            TransactionGroup transactionGroup = new TransactionGroup(this.doc);
            try
            {
                // The group collects the transactions that TranCadBlock commits while placing, so
                // they are merged into one undo step by Assimilate.
                transactionGroup.Start(this.TitleName);
                TranCadBlock tranCadBlock = new TranCadBlock(importInstance, reference);
                string blockName = "";
                bool processChineseComponet = false;
                // The out blockName names the detected block class. The flag adds a prefix to the
                // confirmation message.
                int selectBlockNumber = tranCadBlock.GetSelectBlockNumber(out blockName, out processChineseComponet);
                if (selectBlockNumber < 1)
                {
                    DXMessageBox.Show("当前选中的DWG中未检测到选择的块分类", "提示", MessageBoxButton.OK);
                }
                else
                {
                    string messagePrefix = "";
                    if (processChineseComponet)
                    {
                        messagePrefix = "DWG底层包含块标准构件";
                    }
                    if (DXMessageBox.Show(messagePrefix + "当前选中的DWG中检测到" + blockName + "类构件" + selectBlockNumber.ToString() + "个，是否布置？", "提示", MessageBoxButton.OKCancel) != MessageBoxResult.Cancel)
                    {
                        string errorMsg = "";
                        // The view model itself is passed in, so the placement can read the
                        // current selections such as SelectFamilySymbol and HeightOffset.
                        int placedNumber = tranCadBlock.DoTranBlock(this, out errorMsg);
                        TranCadBlock.GetSelectFamilySymbolPlaceInfo(this.SelectFamilySymbol);
                        if (placedNumber == 0)
                        {
                            DXMessageBox.Show("布置失败！" + errorMsg, "提示");
                        }
                        else if (placedNumber == selectBlockNumber)
                        {
                            DXMessageBox.Show("成功布置" + placedNumber.ToString() + "个构件", "提示");
                        }
                        else
                        {
                            DXMessageBox.Show("成功布置" + placedNumber.ToString() + "个构件，" + string.Format("{0}个构件因已存在构件而放置失败。", selectBlockNumber - placedNumber) + errorMsg, "提示");
                        }
                    }
                }
                // Assimilate runs on every path that does not throw, including no blocks found and
                // a cancelled confirmation.
                transactionGroup.Assimilate();
            }
            catch (Exception)
            {
                // Any exception is swallowed. The group is rolled back only if it is still
                // started, so a group already assimilated is left alone.
                if (transactionGroup.GetStatus() == TransactionStatus.Started)
                {
                    transactionGroup.RollBack();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void LoadFamilyButtonClick(object param)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = "族文件|*.rfa",
                FilterIndex = 1
            };
            bool? dialogResult = openFileDialog.ShowDialog();
            // ShowDialog returns a nullable bool, and only an explicit true counts as
            // confirmation. Cancel gives false.
            if ((dialogResult.GetValueOrDefault() == true) & (dialogResult != null))
            {
                string fileName = openFileDialog.FileName;
                this.LoadAndCheckFamily(fileName);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadAndCheckFamily(string familyFilePath)
        {
            if (File.Exists(familyFilePath) && this.LoadFamily(familyFilePath, out string category))
            {
                this.FilterFamily();
                this.SelectCategoryChanged(category);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadFamily(string fileName, out string fName)
        {
            bool result;
            using (Transaction transaction = new Transaction(this.doc, "载入构件族"))
            {
                transaction.Start();
                Family family = null;
                fName = string.Empty;
                // When LoadFamily reports false, the code falls back to an existing family in the
                // document whose name equals the file name without its extension.
                if (!this.doc.LoadFamily(fileName, new MyFamilyLoadOptions(), out family))
                {
                    IList<Element> source = new FilteredElementCollector(this.doc).OfClass(typeof(Family)).ToElements();
                    string name = Path.GetFileNameWithoutExtension(fileName);
                    family = (source.FirstOrDefault((Element ele) => ele.Name.Equals(name)) as Family);
                    if (family == null)
                    {
                        DXMessageBox.Show("构件族载入失败！", "提示", MessageBoxButton.OK);
                        transaction.RollBack();
                        return false;
                    }
                }
                if (!this.CheckIsFitComponent(family))
                {
                    DXMessageBox.Show("当前载入构件族不属于" + this.SelectCompType + "，请重新选择载入", "提示", MessageBoxButton.OK);
                    transaction.RollBack();
                    result = false;
                }
                else
                {
                    fName = family.Name;
                    transaction.Commit();
                    result = true;
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckIsFitComponent(Family family)
        {
            return SupportCategoryInfo.GetSupportCategorys(this.SelectCompType).Contains(family.FamilyCategory.Name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void ModifyFamilyTypeButtonClick(object param)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void CancelButtonClick(object param)
        {
            // Setting DialogResult to false closes a window that was opened with ShowDialog.
            ComponentArrangementForm componentArrangementForm = param as ComponentArrangementForm;
            if (componentArrangementForm != null)
            {
                componentArrangementForm.DialogResult = new bool?(false);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void SelectArrangementButtonClick(object param)
        {
            (param as ComponentArrangementForm).Close();
            Autodesk.Revit.DB.Reference reference = null;
            try
            {
                reference = this.uiApp.ActiveUIDocument.Selection.PickObject(ObjectType.PointOnElement, new CadBlockSelectionFilter(null), "选择要布置的块，并把该块的UCS设置正确");
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return;
            }
            if (reference != null)
            {
                ImportInstance importInstance = this.doc.GetElement(reference) as ImportInstance;
                if (importInstance != null)
                {
                    // The choices are saved before placing, so the next dialog reopens with this
                    // component type, family, type, FzType and offset through the config
                    // fallbacks.
                    this.SaveData();
                    this.ArrangementComponent(importInstance, reference);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveData()
        {
            ComponentArrangementConfig.Instance().SelectCompType = this.SelectCompType;
            ComponentArrangementConfig.Instance().SelectFamilyStr = this.SelectFamilyStr;
            ComponentArrangementConfig.Instance().SelectTypeStr = this.SelectTypeStr;
            ComponentArrangementConfig.Instance().SelectFzTypeStr = this.SelectFzTypeStr;
            ComponentArrangementConfig.Instance().HeightOffsetStr = this.HeightOffsetStr;
        }

        /// <summary>
        /// The Revit document that families are read from, loaded into and placed in. It is
        /// protected for use by derived view models.
        /// </summary>
        protected Document doc;

        protected UIApplication uiApp;

        private string titleName;

        private ObservableCollection<string> compTypeStrList;

        private FamilySymbol selectFamilySymbol;

        private ObservableCollection<string> familyStrList;

        private ObservableCollection<string> typeStrList;

        private ObservableCollection<string> categroyStrList;

        private ObservableCollection<string> fzTypeStrList;

        private int heightOffset;

        private bool heightOffsetIsEnable;

        /// <summary>
        /// Families of the document grouped by component type name. FilterFamily rebuilds it, and
        /// the selection methods only read it.
        /// </summary>
        private Dictionary<string, List<Family>> familyDictionary;
    }
}
