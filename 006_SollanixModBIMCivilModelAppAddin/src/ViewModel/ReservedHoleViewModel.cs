/*
 * Backs a dialog that sets up reserved openings around pipes, ducts and cable trays, then starts
 * their creation. Each setting is loaded from the shared ReservedHoleSettingData singleton when
 * the view model is built, edited through bound properties, and written back when OK is pressed.
 * OK then hides the dialog, lets the user pick elements of the chosen categories from the host
 * model or from linked models, and hands them to ReservedHoleCreator inside one transaction group.
 * LinkElementSelectionFilter reads the singleton during linked picks, so the settings must be
 * saved before picking starts.
 */
namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    using System;
    using System.Collections.Generic;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Electrical;
    using Autodesk.Revit.DB.Mechanical;
    using Autodesk.Revit.DB.Plumbing;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Selection;
    using Sollanix.QUAMEVIK.ToolKit.MVVM;
    using Sollanix.QUAMEVIK.ToolKit.Revit;
    using Sollanix.ModBIM.CivilModel.AutoCreation;
    using Sollanix.ModBIM.CivilModel.AppAddin.View;
    using DevExpress.Mvvm.DataAnnotations;

    /// <summary>
    /// Each public property mirrors one field of ReservedHoleSettingData. The setters skip equal
    /// values, so PropertyChanged is raised only on a real change.
    /// </summary>
    public class ReservedHoleViewModel : DevBaseViewModel
    {
        /// <summary>
        /// Collects the elements picked in the current run, from the host document or from linked
        /// documents. It is passed to ReservedHoleCreator.
        /// </summary>
        private List<Element> reservedHoleCurvesElement;

        /// <summary>
        /// The host document, taken from the active UI document when the view model is built. The
        /// transaction group runs on it, and host picks are resolved through it.
        /// </summary>
        private Document rvtDocument;

        private UIApplication uiApplication;

        private int m_bridgeExtentedLength;

        private int m_bridgeHoleDistance;

        private int m_ductExtentedLength;

        private int m_ductHoleDistance;

        private bool m_isAddBridgeCasing;

        private bool m_isAddDuctCasing;

        private bool m_isAddPipeCasing;

        private bool m_isAutoCalcPipeSize;

        private bool m_isCheckBeam;

        private bool m_isCheckBoard;

        /// <summary>
        /// When set, cable trays (OST_CableTray) take part in the pick and in the linked-pick
        /// filter.
        /// </summary>
        private bool m_isCheckBridge;

        private bool m_isCheckDuct;

        private bool m_isCheckPipe;

        private bool m_isCheckWall;

        private bool m_isCircleShape;

        /// <summary>
        /// Chooses between picking elements in linked models and picking them in the host document.
        /// </summary>
        private bool m_isLinkDoc;

        /// <summary>
        /// Holds one of the entries of m_less300SizeTypeList. The assigned value is not checked
        /// against that list.
        /// </summary>
        private string m_less300SizeType;

        private List<string> m_less300SizeTypeList;

        private int m_more300SizeExtentedLength;

        private int m_pipeExtentedLength;

        private int m_pipeHoleDistance;

        /// <summary>
        /// Needs an active UI document, because the host document is read from it at once. InitData
        /// then fills every property from the saved settings, so the dialog opens with the last
        /// values used.
        /// </summary>
        public ReservedHoleViewModel(UIApplication uiApp)
        {
            this.uiApplication = uiApp;
            this.rvtDocument = uiApp.ActiveUIDocument.Document;
            this.reservedHoleCurvesElement = new List<Element>();
            this.InitData();
        }

        public int BridgeExtentedLength
        {
            get { return this.m_bridgeExtentedLength; }
            set
            {
                if (this.m_bridgeExtentedLength == value)
                {
                    return;
                }

                this.m_bridgeExtentedLength = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.BridgeExtentedLength));
            }
        }

        public int BridgeHoleDistance
        {
            get { return this.m_bridgeHoleDistance; }
            set
            {
                if (this.m_bridgeHoleDistance == value)
                {
                    return;
                }

                this.m_bridgeHoleDistance = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.BridgeHoleDistance));
            }
        }

        public int DuctExtentedLength
        {
            get { return this.m_ductExtentedLength; }
            set
            {
                if (this.m_ductExtentedLength == value)
                {
                    return;
                }

                this.m_ductExtentedLength = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.DuctExtentedLength));
            }
        }

        public int DuctHoleDistance
        {
            get { return this.m_ductHoleDistance; }
            set
            {
                if (this.m_ductHoleDistance == value)
                {
                    return;
                }

                this.m_ductHoleDistance = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.DuctHoleDistance));
            }
        }

        public bool IsAddBridgeCasing
        {
            get { return this.m_isAddBridgeCasing; }
            set
            {
                if (this.m_isAddBridgeCasing == value)
                {
                    return;
                }

                this.m_isAddBridgeCasing = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.IsAddBridgeCasing));
            }
        }

        public bool IsAddDuctCasing
        {
            get { return this.m_isAddDuctCasing; }
            set
            {
                if (this.m_isAddDuctCasing == value)
                {
                    return;
                }

                this.m_isAddDuctCasing = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.IsAddDuctCasing));
            }
        }

        public bool IsAddPipeCasing
        {
            get { return this.m_isAddPipeCasing; }
            set
            {
                if (this.m_isAddPipeCasing == value)
                {
                    return;
                }

                this.m_isAddPipeCasing = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.IsAddPipeCasing));
            }
        }

        public bool IsAutoCalcPipeSize
        {
            get { return this.m_isAutoCalcPipeSize; }
            set
            {
                if (this.m_isAutoCalcPipeSize == value)
                {
                    return;
                }

                this.m_isAutoCalcPipeSize = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.IsAutoCalcPipeSize));
            }
        }

        public bool IsCheckBeam
        {
            get { return this.m_isCheckBeam; }
            set
            {
                if (this.m_isCheckBeam == value)
                {
                    return;
                }

                this.m_isCheckBeam = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.IsCheckBeam));
            }
        }

        public bool IsCheckBoard
        {
            get { return this.m_isCheckBoard; }
            set
            {
                if (this.m_isCheckBoard == value)
                {
                    return;
                }

                this.m_isCheckBoard = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.IsCheckBoard));
            }
        }

        public bool IsCheckBridge
        {
            get { return this.m_isCheckBridge; }
            set
            {
                if (this.m_isCheckBridge == value)
                {
                    return;
                }

                this.m_isCheckBridge = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.IsCheckBridge));
            }
        }

        public bool IsCheckDuct
        {
            get { return this.m_isCheckDuct; }
            set
            {
                if (this.m_isCheckDuct == value)
                {
                    return;
                }

                this.m_isCheckDuct = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.IsCheckDuct));
            }
        }

        public bool IsCheckPipe
        {
            get { return this.m_isCheckPipe; }
            set
            {
                if (this.m_isCheckPipe == value)
                {
                    return;
                }

                this.m_isCheckPipe = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.IsCheckPipe));
            }
        }

        public bool IsCheckWall
        {
            get { return this.m_isCheckWall; }
            set
            {
                if (this.m_isCheckWall == value)
                {
                    return;
                }

                this.m_isCheckWall = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.IsCheckWall));
            }
        }

        public bool IsCircleShape
        {
            get { return this.m_isCircleShape; }
            set
            {
                if (this.m_isCircleShape == value)
                {
                    return;
                }

                this.m_isCircleShape = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.IsCircleShape));
            }
        }

        public bool IsLinkDoc
        {
            get { return this.m_isLinkDoc; }
            set
            {
                if (this.m_isLinkDoc == value)
                {
                    return;
                }

                this.m_isLinkDoc = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.IsLinkDoc));
            }
        }

        public string Less300SizeType
        {
            get { return this.m_less300SizeType; }
            set
            {
                // Ordinal comparison, so values that differ only in letter case still count as a
                // change and raise a notification.
                if (string.Equals(this.m_less300SizeType, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.m_less300SizeType = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.Less300SizeType));
            }
        }

        public List<string> Less300SizeTypeList
        {
            get { return this.m_less300SizeTypeList; }
            set
            {
                // Compared by reference, so a different list with the same items still replaces
                // the old one and raises a notification.
                if (this.m_less300SizeTypeList == value)
                {
                    return;
                }

                this.m_less300SizeTypeList = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.Less300SizeTypeList));
            }
        }

        public int More300SizeExtentedLength
        {
            get { return this.m_more300SizeExtentedLength; }
            set
            {
                if (this.m_more300SizeExtentedLength == value)
                {
                    return;
                }

                this.m_more300SizeExtentedLength = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.More300SizeExtentedLength));
            }
        }

        public int PipeExtentedLength
        {
            get { return this.m_pipeExtentedLength; }
            set
            {
                if (this.m_pipeExtentedLength == value)
                {
                    return;
                }

                this.m_pipeExtentedLength = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.PipeExtentedLength));
            }
        }

        public int PipeHoleDistance
        {
            get { return this.m_pipeHoleDistance; }
            set
            {
                if (this.m_pipeHoleDistance == value)
                {
                    return;
                }

                this.m_pipeHoleDistance = value;
                this.RaisePropertyChanged(ExecuteFunction.GetPropertyName(() => this.PipeHoleDistance));
            }
        }

       [Command]
        public void CancelBtnClick(object param)
        {
            // The view passes the dialog itself as the command parameter. Any other object, or
            // null, leaves the dialog untouched.
            var holeSettingForm = param as ReservedHoleSettingForm;
            if (holeSettingForm != null)
            {
                holeSettingForm.DialogResult = false;
            }
        }

        /// <summary>
        /// Handler for the window's Closing event. It routes to CancelBtnClick with a null
        /// parameter.
        /// </summary>
        public void FormClosingEvent(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.CancelBtnClick(null);
        }

        [Command]
        public void OkBtnClick(object param)
        {
            var holeSettingForm = param as ReservedHoleSettingForm;
            // The dialog is hidden rather than closed so the user can click in the model view
            // during PickObjects. It is closed after the openings have been created or the pick is
            // cancelled.
            holeSettingForm.Hide();
            var per = 1;
            this.SaveData();
            if (per != 0)
            {
                try
                {
                    // PickObjects throws OperationCanceledException when the user cancels the
                    // pick. The exception is caught here, so the dialog still closes and no
                    // openings are made.
                    this.GenerateReservedHole();
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                }
            }
            // Close runs after creation has finished, or after a cancelled pick.
            holeSettingForm.Close();
        }

        /// <summary>
        /// Wraps all the work of ReservedHoleCreator in one TransactionGroup. Assimilate merges the
        /// group's inner transactions into a single undo step.
        /// </summary>
        public void ArrangementReservedHoleModeling()
        {
            var group = new TransactionGroup(this.rvtDocument);
            try
            {
                group.Start("创建预留孔洞");
                var process = new ReservedHoleCreator(this.uiApplication, ReservedHoleSettingData.Instance(), this.reservedHoleCurvesElement);
                process.Process();
                group.Assimilate();
            }
            catch (Exception)
            {
                if (group.GetStatus() == TransactionStatus.Started)
                {
                    group.RollBack();
                }
            }
        }

        /// <summary>
        /// Builds one category filter for each checked kind and joins them with a logical OR. For
        /// example, with pipe and cable tray checked, only pipes or cable trays can be picked. With
        /// none checked it returns before any pick, so no transaction group is started.
        /// </summary>
        private void GenerateReservedHole()
        {
            var filterList = new List<ElementFilter>();
            if (this.IsCheckPipe)
            {
                filterList.Add(new ElementCategoryFilter(BuiltInCategory.OST_PipeCurves));
            }

            if (this.IsCheckDuct)
            {
                filterList.Add(new ElementCategoryFilter(BuiltInCategory.OST_DuctCurves));
            }

            if (this.IsCheckBridge)
            {
                filterList.Add(new ElementCategoryFilter(BuiltInCategory.OST_CableTray));
            }

            if (filterList.Count == 0)
            {
                return;
            }

            LogicalOrFilter filter = new LogicalOrFilter(filterList);
            // The branch depends on IsLinkDoc as saved by SaveData. Both paths fill
            // reservedHoleCurvesElement before modeling starts.
            if (this.IsLinkDoc)
            {
                this.PickLinkElements(filter);
            }
            else
            {
                this.PickElements(filter);
            }
            this.ArrangementReservedHoleModeling();
        }

        /// <summary>
        /// Reads each value through its property setter, so the usual change notifications fire
        /// while the view model is being built. Less300SizeTypeList is the only property not taken
        /// from the settings; it is rebuilt here each time.
        /// </summary>
        private void InitData()
        {
            this.IsLinkDoc = ReservedHoleSettingData.Instance().IsLinkDoc;
            this.IsCheckBeam = ReservedHoleSettingData.Instance().IsCheckBeam;
            this.IsCheckBoard = ReservedHoleSettingData.Instance().IsCheckBoard;
            this.IsCheckWall = ReservedHoleSettingData.Instance().IsCheckWall;
            this.IsCheckPipe = ReservedHoleSettingData.Instance().IsCheckPipe;
            this.IsCheckDuct = ReservedHoleSettingData.Instance().IsCheckDuct;
            this.IsCheckBridge = ReservedHoleSettingData.Instance().IsCheckBridge;
            this.IsCircleShape = ReservedHoleSettingData.Instance().IsCircleShape;
            this.PipeExtentedLength = ReservedHoleSettingData.Instance().PipeExtentedLength;
            this.IsAddPipeCasing = ReservedHoleSettingData.Instance().IsAddPipeCasing;
            this.PipeHoleDistance = ReservedHoleSettingData.Instance().PipeHoleDistance;
            this.IsAutoCalcPipeSize = ReservedHoleSettingData.Instance().IsAutoCalcPipeSize;
            // The list is assigned first and then filled with Add. Adding items does not go
            // through the setter, so no further notification is raised for them.
            this.Less300SizeTypeList = new List<string>();
            this.Less300SizeTypeList.Add("Next Size");
            this.Less300SizeTypeList.Add("Next 2 Size");
            // A saved value that is not "Next Size" or "Next 2 Size" is still assigned as it stands. It is
            // not checked against the list.
            this.Less300SizeType = ReservedHoleSettingData.Instance().Less300SizeType;
            this.More300SizeExtentedLength = ReservedHoleSettingData.Instance().More300SizeExtentedLength;
            this.DuctExtentedLength = ReservedHoleSettingData.Instance().DuctExtentedLength;
            this.IsAddDuctCasing = ReservedHoleSettingData.Instance().IsAddDuctCasing;
            this.DuctHoleDistance = ReservedHoleSettingData.Instance().DuctHoleDistance;
            this.BridgeExtentedLength = ReservedHoleSettingData.Instance().BridgeExtentedLength;
            this.IsAddBridgeCasing = ReservedHoleSettingData.Instance().IsAddBridgeCasing;
            this.BridgeHoleDistance = ReservedHoleSettingData.Instance().BridgeHoleDistance;
        }

        /// <summary>
        /// Copies every setting back to the singleton, which keeps them for later dialogs in the
        /// same session. Less300SizeTypeList is fixed and not stored.
        /// </summary>
        private void SaveData()
        {
            ReservedHoleSettingData.Instance().IsLinkDoc = this.IsLinkDoc;
            ReservedHoleSettingData.Instance().IsCheckBeam = this.IsCheckBeam;
            ReservedHoleSettingData.Instance().IsCheckBoard = this.IsCheckBoard;
            ReservedHoleSettingData.Instance().IsCheckWall = this.IsCheckWall;
            ReservedHoleSettingData.Instance().IsCheckPipe = this.IsCheckPipe;
            ReservedHoleSettingData.Instance().IsCheckDuct = this.IsCheckDuct;
            ReservedHoleSettingData.Instance().IsCheckBridge = this.IsCheckBridge;
            ReservedHoleSettingData.Instance().IsCircleShape = this.IsCircleShape;
            ReservedHoleSettingData.Instance().PipeExtentedLength = this.PipeExtentedLength;
            ReservedHoleSettingData.Instance().IsAddPipeCasing = this.IsAddPipeCasing;
            ReservedHoleSettingData.Instance().PipeHoleDistance = this.PipeHoleDistance;
            ReservedHoleSettingData.Instance().IsAutoCalcPipeSize = this.IsAutoCalcPipeSize;
            ReservedHoleSettingData.Instance().Less300SizeType = this.Less300SizeType;
            ReservedHoleSettingData.Instance().More300SizeExtentedLength = this.More300SizeExtentedLength;
            ReservedHoleSettingData.Instance().DuctExtentedLength = this.DuctExtentedLength;
            ReservedHoleSettingData.Instance().IsAddDuctCasing = this.IsAddDuctCasing;
            ReservedHoleSettingData.Instance().DuctHoleDistance = this.DuctHoleDistance;
            ReservedHoleSettingData.Instance().BridgeExtentedLength = this.BridgeExtentedLength;
            ReservedHoleSettingData.Instance().IsAddBridgeCasing = this.IsAddBridgeCasing;
            ReservedHoleSettingData.Instance().BridgeHoleDistance = this.BridgeHoleDistance;
        }

        /// <summary>
        /// SelFilter.GetElementFilter adapts the category filter into a selection filter, so only
        /// elements of the checked categories can be picked. The picked references are resolved in
        /// the host document and appended to reservedHoleCurvesElement.
        /// </summary>
        private void PickElements(ElementFilter filter)
        {            
            var ids = this.uiApplication.ActiveUIDocument.Selection.PickObjects(ObjectType.Element, SelFilter.GetElementFilter(filter), "请选择子模型构件");
            foreach (var id in ids)
            {
                var element = this.rvtDocument.GetElement(id);
                this.reservedHoleCurvesElement.Add(element);
            }
        }

        /// <summary>
        /// A linked pick returns a reference whose ElementId is the link instance in the host
        /// model, while LinkedElementId names the element inside that link's document. Both are
        /// needed to reach the real element.
        /// </summary>
        private void PickLinkElements(ElementFilter filter)
        {
            // The category check is done by LinkElementSelectionFilter from the saved settings.
            // The list is cleared after PickObjects returns, so a cancelled pick throws before it
            // is touched.
            var ids = this.uiApplication.ActiveUIDocument.Selection.PickObjects(ObjectType.LinkedElement, new LinkElementSelectionFilter(), "请选择子模型构件");
            this.reservedHoleCurvesElement.Clear();
            foreach (var id in ids)
            {
                var instance = this.rvtDocument.GetElement(id) as RevitLinkInstance;
                // References that do not resolve to a RevitLinkInstance in the host are skipped
                // without adding anything.
                if (instance != null)
                {
                    var element = instance.GetLinkDocument().GetElement(id.LinkedElementId);
                    this.reservedHoleCurvesElement.Add(element);
                }
            }            
        }
    }

    /// <summary>
    /// Limits linked picks to pipes, ducts and cable trays inside link instances, according to the
    /// categories checked in ReservedHoleSettingData.
    /// </summary>
    public class LinkElementSelectionFilter : ISelectionFilter
    {
        /// <summary>
        /// Holds the link instance last accepted by AllowElement. AllowReference relies on it, so
        /// the two calls share state through this field.
        /// </summary>
        public RevitLinkInstance instance;

        /// <summary>
        /// Accepts only RevitLinkInstance elements, which lets the cursor reach into a link. It
        /// also stores the cast result; a non-link element sets the field to null, so
        /// AllowReference then refuses.
        /// </summary>
        public bool AllowElement(Element elem)
        {
            this.instance = elem as RevitLinkInstance;
            if (this.instance != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resolves the hovered element inside the stored instance's link document. It accepts that
        /// element only if its type matches a kind that is checked in the settings; for example, a
        /// Duct passes only while IsCheckDuct is true.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position)
        {
            if (this.instance == null)
            {
                return false;
            }

            var linkDocument = this.instance.GetLinkDocument();
            var linkElement = linkDocument.GetElement(reference.LinkedElementId);
            if ((ReservedHoleSettingData.Instance().IsCheckPipe && linkElement is Pipe)
                || (ReservedHoleSettingData.Instance().IsCheckDuct && linkElement is Duct)
                || (ReservedHoleSettingData.Instance().IsCheckBridge && linkElement is CableTray))
            {
                return true;
            }

            return false;
        }
    }
}
