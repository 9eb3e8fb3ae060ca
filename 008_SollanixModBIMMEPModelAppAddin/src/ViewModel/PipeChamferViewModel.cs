/*
 * Drives a Revit pipe-chamfer dialog. The constructor loads the chamfer distance from the shared
 * SpeedConnectConfigData instance. On OK, it saves the distance, hides the window and checks that
 * the user is in a 3D or plan view. It then loops: in each round it opens a transaction group,
 * lets the user pick pipes, records each pick as a SelectElementInfo and runs ModelDeepening,
 * which keeps the round's changes on success and rolls them back otherwise. The loop ends only
 * when an exception, such as the user cancelling the pick, is thrown, and after that the window is
 * closed.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using Sollanix.ModBIM.MEPModel.Utils;
using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    public class PipeChamferViewModel : DevBaseViewModel
    {
        /// <summary>
        /// The document and application are taken from the UIApplication passed in, and are
        /// protected so a derived class can use them when it overrides ModelDeepening.
        /// </summary>
        protected Document doc;
        protected UIApplication uiApp;
        private int _chamferDistance;
        /// <summary>
        /// This is the object returned by SpeedConnectConfigData.Instance(); the dialog reads the
        /// chamfer distance from it on open and writes it back on OK.
        /// </summary>
        private SpeedConnectConfigData configData;

        public int ChamferDistance
        {
            get => _chamferDistance;
            set
            {
                if (_chamferDistance == value)
                {
                    return;
                }

                _chamferDistance = value;
                RaisePropertyChanged(nameof(ChamferDistance));
            }
        }

        private List<SelectElementInfo> resultElements;

        public List<SelectElementInfo> ResultElements
        {
            get { return resultElements; }
            set 
            { 
                if(resultElements == value)
                {
                    return;
                }

                resultElements = value;

                RaisePropertyChanged(nameof(ResultElements));
            }
        }

        public PipeChamferViewModel(UIApplication uiApplication)
        {
            this.uiApp = uiApplication;
            this.doc = uiApplication.ActiveUIDocument.Document;
            ResultElements = new List<SelectElementInfo>();
            configData = SpeedConnectConfigData.Instance();
            InitFormData();
        }

        private void InitFormData()
        {
            this.ChamferDistance = configData.ChamferDistance;
        }

        private void SavaFormData()
        {
            // The distance is saved before any picking starts, so it persists even if the user
            // later cancels or the chamfer fails.
            configData.ChamferDistance = ChamferDistance;
            configData.SaveData();
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void OkButtonClick(object param)
        {
            if (param is Window windowForm)
            {
                // Hiding rather than closing the dialog lets the user pick in the Revit view while
                // this method keeps running.
                windowForm.Hide();
                this.SavaFormData();
                bool continueInvoke = true;
                UIDocument uiDoc = this.uiApp.ActiveUIDocument;
                // If the active view is not the active graphical view, it is switched to that view
                // before the type check below.
                if (uiDoc.ActiveView.Id != uiDoc.ActiveGraphicalView.Id)
                {
                    uiDoc.ActiveView = uiDoc.ActiveGraphicalView;
                }
                // Only 3D views and plan views are accepted; any other view shows a message and
                // skips the loop, so the window just closes.
                if (!(uiDoc.ActiveView is View3D) && !(uiDoc.ActiveView is ViewPlan))
                {
                    DXMessageBox.Show("请在3D视图或者平面视图使用本功能！", "温馨提示", MessageBoxButton.OK);
                    continueInvoke = false;
                }
                while (continueInvoke)
                {
                    // A new group for each round makes that round's transactions commit or roll
                    // back together, separately from earlier rounds.
                    TransactionGroup transactionGroup = new TransactionGroup(this.doc, "管道倒角");
                    try
                    {
                        transactionGroup.Start();
                        //选取管道
                        Selection selection = uiDoc.Selection;
                        ISelectionFilter selectionFilter = new PipeSelectionFilter(false, false, true, false);

                        // When the user cancels, PickObjects throws
                        // Autodesk.Revit.Exceptions.OperationCanceledException, which is the usual
                        // way this loop ends.
                        IList<Reference> refList = selection.PickObjects(ObjectType.Element, selectionFilter, "请选择需要倒角的管道");
                        // Earlier picks are cleared so that each round processes only the pipes
                        // chosen in that round.
                        this.ResultElements.Clear();
                        bool allSucceed = true;
                        foreach (var refer in refList)
                        {
                            if (refer != null)
                            {
                                Element pipe = doc.GetElement(refer);
                                XYZ xYZ = refer.GlobalPoint;
                                ResultElements.Add(new SelectElementInfo(pipe, refer, xYZ));
                            }
                        }

                        // Assimilate merges the group's transactions into one undo entry;
                        // otherwise the rollback discards the round's changes and the view is
                        // refreshed to show the restored model.
                        if (allSucceed && ModelDeepening())
                        {
                            transactionGroup.Assimilate();
                        }
                        else
                        {
                            transactionGroup.RollBack();
                            uiDoc.RefreshActiveView();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception ends the loop, not just a cancel.
                        continueInvoke = false;
                        // The group is rolled back only while it is still open; cancel exceptions
                        // are not shown to the user, and other exceptions show their message
                        // first.
                        if (!transactionGroup.HasEnded())
                        {
                            if (!(ex is Autodesk.Revit.Exceptions.OperationCanceledException))
                            {
                                System.Windows.MessageBox.Show(ex.Message);
                            }
                            transactionGroup.RollBack();
                        }
                    }
                }
                // The window is closed only after the loop has ended.
                windowForm.Close();
            }
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void CancelButtonClick(object param)
        {
            if (param is Window windowForm)
            {
                // Cancel only sets DialogResult, so nothing is saved and no picking happens.
                windowForm.DialogResult = false;
            }
        }
        /// <summary>
        /// 通过管线倒角对象加深模型
        /// </summary>
        /// <returns>true：成功，false：失败</returns>
        public virtual bool ModelDeepening()
        {
            // Returns true only if the chamfer process reports Succeed; the caller keeps the
            // round's changes only when this is true.
            bool returnValue = false;
            // As shown, CheckResultElementsValid returns true, so the chamfer process runs on
            // every round's selection, even an empty one.
            if (CheckResultElementsValid())
            {
                // PipeChamferProcess works on this view model's document and the list of picked
                // elements gathered in OkButtonClick.
                PipeChamferResult pipeChamferResult = new PipeChamferProcess(this.doc, ResultElements).Process();
                returnValue = pipeChamferResult == PipeChamferResult.Succeed;
            }

            return returnValue;
        }


        /// <summary>
        /// It returns true unconditionally, and ModelDeepening runs the chamfer process only when
        /// it returns true.
        /// </summary>
        public bool CheckResultElementsValid()
        {
            return true;
        }

    }
}
