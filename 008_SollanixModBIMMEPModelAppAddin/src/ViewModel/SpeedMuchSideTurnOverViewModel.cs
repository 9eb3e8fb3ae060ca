/*
 * Drives the multi-side turn-over dialog for MEP curves in Revit. The turn-over settings load from
 * SpeedTurnOverConfigData into bindable properties and are saved back as soon as OK is pressed.
 * The OK command then loops: it opens a transaction, lets the user pick curves of any of the four
 * kinds, and records each element with its reference and pick point. The list then goes to
 * AutoBendProcess through ModelDeepening, and a pick is committed only when it passes
 * CheckResultElementsValid and the bend call returns true. The command parameter must be a
 * MuchSideTurnOverControl, whose ownerForm is the window that is hidden and later closed.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using Sollanix.ModBIM.MEPModel.AppAddin.Const;
using Sollanix.ModBIM.MEPModel.AppAddin.View.Control;
using Sollanix.ModBIM.MEPModel.Utils;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    public class SpeedMuchSideTurnOverViewModel : DevBaseViewModel
    {
        protected Document doc;
        protected UIApplication uiApp;

        /// <summary>
        /// Shared settings object; only its Much-prefixed members are read and written by this
        /// dialog.
        /// </summary>
        private SpeedTurnOverConfigData configData;

        #region property
        public int DegreeBySelf
        {
            get { return GetProperty(() => DegreeBySelf); }
            set
            {
                // Compares against the stored value first so an equal assignment neither stores
                // nor notifies.
                if (DegreeBySelf == value) return;
                SetProperty(() => DegreeBySelf, value);
                RaisePropertyChanged("DegreeBySelf");
            }
        }

        public int StartTurnOverHeight
        {
            get { return GetProperty(() => StartTurnOverHeight); }
            set
            {
                if (StartTurnOverHeight == value) return;
                SetProperty(() => StartTurnOverHeight, value);
                RaisePropertyChanged("StartTurnOverHeight");
            }
        }

        public ModelDeepeningConst.StartTurnOverAngleType TurnOverAngle
        {
            get { return GetProperty(() => TurnOverAngle); }
            set
            {
                if (TurnOverAngle == value) return;
                SetProperty(() => TurnOverAngle, value);
                RaisePropertyChanged("TurnOverAngle");
            }
        }

        private List<XYZ> resultPoints;
        public List<XYZ> ResultPoints
        {
            get
            {
                return resultPoints;
            }
            set
            {
                if (resultPoints == value) return;
                resultPoints = value;
                RaisePropertyChanged("ResultPoints");
            }
        }

        private List<SelectElementInfo> resultElements;
        /// <summary>
        /// Rebuilt on every pass of the OK loop; each entry keeps the element, its reference and
        /// the global point where it was picked.
        /// </summary>
        public List<SelectElementInfo> ResultElements
        {
            get
            {
                return resultElements;
            }
            set
            {
                if (resultElements == value) return;
                resultElements = value;
                RaisePropertyChanged("ResultElements");
            }
        }
        #endregion

        public SpeedMuchSideTurnOverViewModel(UIApplication uiApplication)
        {
            uiApp = uiApplication;
            doc = uiApplication.ActiveUIDocument.Document;
            ResultElements = new List<SelectElementInfo>();
            configData = SpeedTurnOverConfigData.Instance();
            InitFormData();
        }

        private void InitFormData()
        {
            DegreeBySelf = configData.MuchDegreeBySelf;
            StartTurnOverHeight = configData.MuchStartTurnOverHeight;
            // The stored integer is turned into the enum by ModelDeepeningConst.GetAngelType, and
            // SavaFormData writes it back with an int cast.
            TurnOverAngle = ModelDeepeningConst.GetAngelType(configData.MuchTurnOverAngle);
        }

        private void SavaFormData()
        {
            configData.MuchDegreeBySelf = DegreeBySelf;
            configData.MuchStartTurnOverHeight = StartTurnOverHeight;
            configData.MuchTurnOverAngle = (int)TurnOverAngle;
            configData.SaveData();
        }

        /// <summary>
        /// Hides the dialog, saves the settings and turns over the picked curves, one transaction
        /// per pick, until the pick is cancelled; then closes the dialog.
        /// </summary>
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void OkButtonClick(object param)
        {
            // Any other parameter type makes the command do nothing.
            if (param is MuchSideTurnOverControl control)
            {
                var window = control.ownerForm;
                window.Hide();
                // Saved before picking starts, so the settings persist even if every pick is later
                // cancelled or rejected.
                SavaFormData();

                var activeUIDocument = uiApp.ActiveUIDocument;
                var isContinue = true;
                while (isContinue)
                {
                    var t = new Transaction(doc, "多侧翻弯");
                    try
                    {
                        // Cleared at the start of each pass so a failed or cancelled pass never
                        // leaks elements into the next one.
                        ResultElements.Clear();
                        var failOpt = t.GetFailureHandlingOptions();
                        failOpt.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                        // Attaches the custom failure preprocessor and clears failures after
                        // rollback, so a rejected pick leaves no warnings behind.
                        failOpt.SetClearAfterRollback(true);
                        t.SetFailureHandlingOptions(failOpt);
                        t.Start();

                        // All four curve kinds are enabled in the filter; PickObjects runs inside
                        // the started transaction and throws when the user presses Esc.
                        var references = activeUIDocument.Selection.PickObjects(ObjectType.Element, new PipeSelectionFilter(true, true, true, true), "多侧翻弯：请选择需要翻弯的管线");
                        foreach (var reference in references)
                        {
                            ResultElements.Add(new SelectElementInfo(doc.GetElement(reference), reference, reference.GlobalPoint));
                        }

                        // A rejected or failed bend rolls back and the loop continues, so the user
                        // can pick again.
                        if (ModelDeepening())
                            t.Commit();
                        else
                            t.RollBack();
                    }
                    catch (Exception)
                    {
                        // Cancelling the pick ends the loop.
                        isContinue = false;
                        // Any exception ends the loop without a message, and an open transaction
                        // is rolled back.
                        if (!t.HasEnded()) t.RollBack();
                    }
                }
                // Reached only after the loop ends, closing the window that was hidden at the
                // start.
                window.Close();
            }
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void CancelButtonClick(object param)
        {
            if (param is MuchSideTurnOverControl control)
            {
                // Setting DialogResult on a window shown with ShowDialog closes it; nothing is
                // saved on cancel.
                control.ownerForm.DialogResult = false;
            }
        }

        /// <summary>
        /// 进行模型深化处理
        /// </summary>
        public virtual bool ModelDeepening()
        {
            // Stays false when validation fails, so the caller rolls back without calling the bend
            // process.
            bool b = false;

            if (CheckResultElementsValid())
            {
                // The result of StartAutoBend decides whether the caller commits.
                b = AutoBendProcess.Instance().StartAutoBend(doc, ResultElements, 2);
            }

            return b;
        }

        /// <summary>
        /// 检查确认连接的管线是符合要求
        /// </summary>
        public bool CheckResultElementsValid()
        {
            bool b = true;
            // Needs at least 2 picked curves and sets no upper limit; a single pick fails with the
            // warning.
            if (ResultElements.Count >= 2)
            {
                int cn = 0;
                bool hasCableTray = false;
                bool hasDuct = false;
                bool hasPipe = false;
                bool hasConduit = false;
                // Each of the four kinds adds at most 1 to cn, so cn is the number of distinct
                // kinds picked.
                foreach (var el in ResultElements)
                {
                    if (el._element is Autodesk.Revit.DB.Electrical.CableTray && !hasCableTray)
                    {
                        cn = cn + 1;
                        hasCableTray = true;
                    }

                    if (el._element is Autodesk.Revit.DB.Mechanical.Duct && !hasDuct)
                    {
                        cn = cn + 1;
                        hasDuct = true;
                    }

                    if (el._element is Autodesk.Revit.DB.Plumbing.Pipe && !hasPipe)
                    {
                        cn = cn + 1;
                        hasPipe = true;
                    }

                    if (el._element is Autodesk.Revit.DB.Electrical.Conduit && !hasConduit)
                    {
                        cn = cn + 1;
                        hasConduit = true;
                    }
                }

                // Example: four ducts give cn 1 and pass; two pipes and a conduit give cn 2 and
                // fail.
                if (cn > 1) b = false;
            }
            else
            {
                b = false;
            }

            // One warning covers both failure causes, too few curves and mixed kinds.
            if (!b)
            {
                DXMessageBox.Show("管线个数不符合要求(多侧翻弯2根以上)", "提示", System.Windows.MessageBoxButton.OK);
            }

            return b;
        }

    }
}
