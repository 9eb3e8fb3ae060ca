/*
 * Drives a Revit dialog that connects picked MEP curves (cable trays, ducts, pipes, conduits).
 * Settings load from the SpeedConnectConfigData singleton into bindable properties. When OK is
 * pressed, the command repeatedly lets the user pick curves and connects each pick through
 * AutoConnectProcess. Each pick runs in its own transaction, which is committed only when
 * ModelDeepening accepts the selection and is rolled back otherwise. The loop ends when picking or
 * connecting throws, including when the user cancels; the dialog then closes and the settings are
 * written back. ModelDeepening is virtual, so a subclass can replace the connection step while
 * keeping the loop and validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.ModBIM.MEPModel.Utils;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using Sollanix.ModBIM.MEPModel.AppAddin.Const;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI.Selection;
using DevExpress.Xpf.Core;
using AutoConnectProcess = Sollanix.ModBIM.CivilModel.Utils.AutoConnectProcess;
using Sollanix.QUAMEVIK.ToolKit.Revit;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    public class SpeedConnectViewModel : DevBaseViewModel
    {
        /// <summary>
        /// Captured once in the constructor from the active UI document, so a document switched to
        /// later while the dialog is open is not seen.
        /// </summary>
        protected Document doc;
        protected UIApplication uiApp;

        /// <summary>
        /// Shared settings object; InitFormData copies from it and SavaFormData copies the edited
        /// values back and persists them.
        /// </summary>
        private SpeedConnectConfigData configData;

        private SelectAngleType angleType;
        /// <summary>
        /// Only used as the connection angle when AngleType is OtherDegree; with FortyFiveDegree
        /// the angle is fixed at 45.
        /// </summary>
        private int degreeBySelf;
        private int fittingDistance;
        private bool isProcessCableTray;
        private bool isProcessDuct;
        private bool isProcessPipe;
        private bool isProcessConduit;
        /// <summary>
        /// Reused across picks: it is cleared and refilled on every pass of the OK loop, then read
        /// by CheckResultElementsValid and ModelDeepening.
        /// </summary>
        private List<Element> resultElements;
        #region Property
        public SelectAngleType AngleType
        {
            get
            {
                return angleType;
            }
            set
            {
                // Each setter returns early on an equal value, so loading equal config values
                // raises no change notification.
                if (angleType == value) return;
                angleType = value;
                RaisePropertyChanged("AngleType");
            }
        }
        public int DegreeBySelf
        {
            get
            {
                return degreeBySelf;
            }
            set
            {
                if (degreeBySelf == value) return;
                degreeBySelf = value;
                RaisePropertyChanged("DegreeBySelf");
            }
        }
        public int FittingDistance
        {
            get
            {
                return fittingDistance;
            }
            set
            {
                if (fittingDistance == value) return;
                fittingDistance = value;
                RaisePropertyChanged("FittingDistance");
            }
        }
        public bool IsProcessCableTray
        {
            get
            {
                return isProcessCableTray;
            }
            set
            {
                if (isProcessCableTray == value) return;
                isProcessCableTray = value;
                RaisePropertyChanged("IsProcessCableTray");
            }
        }
        public bool IsProcessDuct
        {
            get
            {
                return isProcessDuct;
            }
            set
            {
                if (isProcessDuct == value) return;
                isProcessDuct = value;
                RaisePropertyChanged("IsProcessDuct");
            }
        }
        public bool IsProcessPipe
        {
            get
            {
                return isProcessPipe;
            }
            set
            {
                if (isProcessPipe == value) return;
                isProcessPipe = value;
                RaisePropertyChanged("IsProcessPipe");
            }
        }
        public bool IsProcessConduit
        {
            get
            {
                return isProcessConduit;
            }
            set
            {
                if (isProcessConduit == value) return;
                isProcessConduit = value;
                RaisePropertyChanged("IsProcessConduit");
            }
        }
        public List<Element> ResultElements
        {
            get
            {
                return resultElements;
            }
            set
            {
                // This is reference equality, so assigning a different list with the same contents
                // still raises the notification.
                if (resultElements == value) return;
                resultElements = value;
                RaisePropertyChanged("ResultElements");
            }
        }
        #endregion

        /// <summary>
        /// The member order gives FortyFiveDegree the value 0 and OtherDegree the value 1, matching
        /// the integers GetAngelType reads and SavaFormData writes.
        /// </summary>
        public enum SelectAngleType
        {
            FortyFiveDegree,
            OtherDegree,
        }

        public SpeedConnectViewModel(UIApplication uiApplication)
        {
            uiApp = uiApplication;
            // Assumes a document is open; with no active UI document this line throws before the
            // dialog can be built.
            doc = uiApplication.ActiveUIDocument.Document;
            ResultElements = new List<Element>();

            configData = SpeedConnectConfigData.Instance();
            InitFormData();
        }

        private void InitFormData()
        {
            IsProcessCableTray = configData.IsProcessCableTray;
            IsProcessDuct = configData.IsProcessDuct;
            IsProcessPipe = configData.IsProcessPipe;
            IsProcessConduit = configData.IsProcessConduit;

            AngleType = GetAngelType(configData.AngleType);
            DegreeBySelf = configData.DegreeBySelf;
            FittingDistance = configData.FittingDistance;
        }

        /// <summary>
        /// Maps the stored integer to the enum: 0 gives FortyFiveDegree, 1 gives OtherDegree, and
        /// any other value, for example 7, falls back to FortyFiveDegree.
        /// </summary>
        private SelectAngleType GetAngelType(int typeValue)
        {
            switch (typeValue)
            {
                case 0:
                    return SelectAngleType.FortyFiveDegree;
                case 1:
                    return SelectAngleType.OtherDegree;
                default:
                    return SelectAngleType.FortyFiveDegree;
            }
        }

        private void SavaFormData()
        {
            configData.IsProcessCableTray = IsProcessCableTray;
            configData.IsProcessDuct = IsProcessDuct;
            configData.IsProcessPipe = IsProcessPipe;
            configData.IsProcessConduit = IsProcessConduit;

            // The cast stores 0 or 1, which GetAngelType maps back to the same enum value on the
            // next load.
            configData.AngleType = (int)AngleType;
            configData.DegreeBySelf = DegreeBySelf;
            configData.FittingDistance = FittingDistance;
            configData.SaveData();
        }

        /// <summary>
        /// The window is passed as the command parameter; any other parameter type makes the
        /// command do nothing, settings are not saved either.
        /// </summary>
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void OkButtonClick(object param)
        {
            if (param is Window window)
            {
                // Hidden rather than closed so the user can pick in the model view while the loop
                // runs; it is closed only after the loop.
                window.Hide();

                bool keepPicking = true;

                AutoConnectProcess autoConnect = new AutoConnectProcess(false, 1d);

                // Example: AngleType OtherDegree with DegreeBySelf 30 connects at 30;
                // FortyFiveDegree ignores DegreeBySelf and uses 45.
                if (AngleType == SelectAngleType.FortyFiveDegree)
                {
                    autoConnect._nConnectAngle = 45;
                }
                else
                {
                    autoConnect._nConnectAngle = DegreeBySelf;
                }
                autoConnect._dFittingDist = FittingDistance;

                UIDocument revitUIDoc = uiApp.ActiveUIDocument;
                // If the active view is not a graphical one, the active graphical view is made
                // active so the view-type check and picking apply to a model view.
                if (revitUIDoc.ActiveView.Id != revitUIDoc.ActiveGraphicalView.Id)
                {
                    revitUIDoc.ActiveView = revitUIDoc.ActiveGraphicalView;
                }

                // Connecting is only run in 3D or plan views; any other view type shows a notice
                // and skips the loop.
                if (revitUIDoc.ActiveView is View3D || revitUIDoc.ActiveView is ViewPlan)
                {
                    while (keepPicking)
                    {
                        // A new transaction per pass, so each accepted pick can be committed or
                        // rolled back on its own.
                        Transaction trans = new Transaction(doc, EngineeringConst.SpeedConnectTransactionName);
                        try
                        {
                            FailureHandlingOptions failureHandlingOptions = trans.GetFailureHandlingOptions();
                            failureHandlingOptions.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                            // Attaches the custom failure preprocessor and asks Revit to clear
                            // failures after a rollback, so a rejected pick does not leave
                            // warnings behind.
                            failureHandlingOptions.SetClearAfterRollback(true);
                            trans.SetFailureHandlingOptions(failureHandlingOptions);
                            trans.Start();

                            Selection selection = revitUIDoc.Selection;
                            ISelectionFilter filter = new PipeSelectionFilter(IsProcessCableTray, IsProcessDuct, IsProcessPipe, IsProcessConduit);

                            // PickObjects runs inside the started transaction; pressing Esc throws
                            // OperationCanceledException, which is the normal way out of the loop.
                            IList<Reference> refs = selection.PickObjects(ObjectType.Element, filter, "选择管线");
                            ResultElements.Clear();
                            foreach (var @ref in refs)
                            {
                                // Null references are skipped so ResultElements holds only
                                // resolved elements.
                                if (@ref != null)
                                {
                                    Element ee = doc.GetElement(@ref);
                                    ResultElements.Add(ee);
                                }
                            }
                            // The model is regenerated before commit so the new connections are
                            // reflected in the document.
                            if (ModelDeepening(autoConnect))
                            {
                                doc.Regenerate();
                                trans.Commit();
                            }
                            else
                            {
                                // A rejected selection rolls back and loops again, so the user can
                                // simply pick again.
                                trans.RollBack();
                                revitUIDoc.RefreshActiveView();
                            }
                        }
                        catch (Exception e)
                        {
                            // Any exception, not just cancellation, ends the loop after this pass.
                            keepPicking = false;
                            // Only an open transaction is rolled back; user cancellation shows no
                            // message, while other errors show their text first.
                            if (!trans.HasEnded())
                            {
                                if (!(e is Autodesk.Revit.Exceptions.OperationCanceledException)) MessageBox.Show(e.Message);
                                trans.RollBack();
                                revitUIDoc.RefreshActiveView();
                            }
                        }
                    }
                }
                else
                {
                    DXMessageBox.Show("同时处理多个专业必须处于三维或平面视图环境下!", "提示", MessageBoxButton.OK);
                    keepPicking = false;
                }
                // Reached after the loop, or right after the view-type notice, so the dialog
                // always closes once it was hidden.
                window.Close();

                // Settings are saved only after the loop finishes, so values used during picking
                // are persisted even when the last pick was cancelled.
                SavaFormData();
            }
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void CancelButtonClick(object param)
        {
            if (param is Window window)
            {
                // Setting DialogResult on a window shown with ShowDialog closes it; settings are
                // not saved on cancel.
                window.DialogResult = false;
            }
        }

        /// <summary>
        /// 进行模型深化处理
        /// </summary>
        public virtual bool ModelDeepening(AutoConnectProcess autoConnect)
        {
            bool b = false;

            if (CheckResultElementsValid())
            {
                // ConnectPipes receives the whole validated list along with the angle and fitting
                // distance set on autoConnect in OkButtonClick.
                autoConnect.ConnectPipes(doc, ResultElements);
                b = true;
            }

            return b;
        }

        /// <summary>
        /// 检查确认连接的管线是符合要求
        /// </summary>
        public bool CheckResultElementsValid()
        {
            bool b = true;
            // Accepts only 2 to 4 picked elements; for example 1 or 5 picks fail here without
            // counting types.
            if (ResultElements.Count >= 2 && ResultElements.Count <= 4)
            {
                // Counts how many distinct enabled curve kinds appear; each kind adds at most 1
                // thanks to its has flag.
                int cn = 0;
                bool hasCableTray = false;
                bool hasDuct = false;
                bool hasPipe = false;
                bool hasConduit = false;
                foreach (var el in ResultElements)
                {
                    // A kind is counted only when its IsProcess flag is on, so an element whose
                    // kind is disabled adds nothing to the count.
                    if (IsProcessCableTray && el is CableTray && !hasCableTray)
                    {
                        cn = cn + 1;
                        hasCableTray = true;
                    }

                    if (IsProcessDuct && el is Duct && !hasDuct)
                    {
                        cn = cn + 1;
                        hasDuct = true;
                    }

                    if (IsProcessPipe && el is Pipe && !hasPipe)
                    {
                        cn = cn + 1;
                        hasPipe = true;
                    }

                    if (IsProcessConduit && el is Conduit && !hasConduit)
                    {
                        cn = cn + 1;
                        hasConduit = true;
                    }
                }

                // Example: three pipes give cn 1 and pass; a pipe plus a duct with both flags on
                // give cn 2 and fail.
                if (cn > 1) b = false;
            }
            else
            {
                b = false;
            }

            // The warning appears for both failure causes, wrong count and mixed kinds, before the
            // caller rolls back.
            if (!b)
            {
                DXMessageBox.Show("在当前视图范围内必须选择同一专业的2~4根管线!", "提示", MessageBoxButton.OK);
            }

            return b;
        }
    }


}
