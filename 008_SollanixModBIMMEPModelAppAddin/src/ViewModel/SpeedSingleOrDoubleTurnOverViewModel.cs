/*
 * Backs the dialog that picks either a single pipe or a lower and upper pipe pair in Revit and
 * passes each pick to AutoBendProcess.StartAutoBend. The constructor reads the form values from
 * the shared SpeedTurnOverConfigData instance, using its Single* or Double* fields according to
 * IsSingleSide. On OK the values are written back and the window is hidden. The user then picks
 * two pipes per pass into ResultElements, and ModelDeepening runs on them inside a transaction.
 * Passes repeat while IsBatchTurnOver is on, until Esc or an exception ends the loop, and then the
 * window closes.
 */
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI.Selection;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using Sollanix.ModBIM.MEPModel.AppAddin.Const;
using Sollanix.ModBIM.MEPModel.AppAddin.View.Control;
using Sollanix.ModBIM.MEPModel.Utils;
using System;
using System.Collections.Generic;
using System.Windows;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Xpf.Grid;
using DevExpress.Mvvm.DataAnnotations;

using Sollanix.QUAMEVIK.ToolKit.Revit;


namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    /// <summary>
    /// 优化速率.
    /// </summary>
    public class SpeedSingleOrDoubleTurnOverViewModel : DevBaseViewModel
    {
        /// <summary>
        /// Active document captured once in the constructor; every transaction and GetElement call
        /// in OkButtonClick runs against it.
        /// </summary>
        protected Document doc;
        /// <summary>
        /// Kept so OkButtonClick can read the current ActiveUIDocument and its views at click time
        /// rather than at construction.
        /// </summary>
        protected UIApplication uiApp;
        /// <summary>
        /// Shared instance holding separate Single* and Double* settings; IsSingleSide decides
        /// which half is read and written.
        /// </summary>
        private SpeedTurnOverConfigData configData;
        private bool isSingleSide;

        /// <summary>
        /// 是否用于单回转
        /// </summary>
        public bool IsSingleSide
        {
            get
            {
                return isSingleSide;
            }
            set
            {
                if (isSingleSide == value)
                {
                    return;
                }
                // Set only in the constructor before InitFormData; changing it later does not
                // reload the form values from configData.
                isSingleSide = value;
                this.RaisePropertyChanged(() => this.IsSingleSide);
            }
        }

        public int DegreeBySelf
        {
            get
            {
                // Value lives in the GetProperty/SetProperty store of the base view model, not in
                // a field; it is seeded from configData by InitFormData.
                return this.GetProperty(() => DegreeBySelf);
            }
            set
            {
                if (this.DegreeBySelf == value)
                {
                    return;
                }
                this.SetProperty(() => this.DegreeBySelf, value);
                this.RaisePropertyChanged(() => this.DegreeBySelf);
            }
        }

        public int StartTurnOverHeight
        {
            get { return this.GetProperty(() => StartTurnOverHeight); }
            set
            {
                if (this.StartTurnOverHeight == value)
                {
                    return;
                }
                this.SetProperty(() => this.StartTurnOverHeight, value);
                this.RaisePropertyChanged(() => this.StartTurnOverHeight);
            }
        }

        /// <summary>
        /// 回转方向
        /// </summary>
        public ModelDeepeningConst.TurnDirectionType TurnDirect
        {
            get
            {
                return this.GetProperty(() => TurnDirect);
            }
            set
            {
                if (this.TurnDirect == value)
                {
                    return;
                }
                this.SetProperty(() => this.TurnDirect, value);
                this.RaisePropertyChanged(() => this.TurnDirect);
            }

        }

        /// <summary>
        /// 回转角度
        /// </summary>
        public ModelDeepeningConst.StartTurnOverAngleType TurnOverAngle
        {
            get
            {
                return this.GetProperty(() => TurnOverAngle);
            }
            set
            {
                if (this.TurnOverAngle == value)
                {
                    return;
                }
                this.SetProperty(() => this.TurnOverAngle, value);
                this.RaisePropertyChanged(() => this.TurnOverAngle);
            }
        }

        /// <summary>
        /// 批量回转.
        /// </summary>
        public bool IsBatchTurnOver
        {
            get { return this.GetProperty(() => IsBatchTurnOver); }
            set
            {
                if (this.IsBatchTurnOver == value)
                {
                    return;
                }
                this.SetProperty(() => this.IsBatchTurnOver, value);
                this.RaisePropertyChanged(() => this.IsBatchTurnOver);
            }
        }

        private List<XYZ> resultPoints;
        /// <summary>
        /// Starts as an empty list in the constructor and is not filled anywhere in this class.
        /// </summary>
        public List<XYZ> ResultPoints
        {
            get { return resultPoints; }
            set
            {
                if (resultPoints == value)
                {
                    return;
                }
                resultPoints = value;
                this.RaisePropertyChanged(() => this.ResultPoints);
            }
        }

        /// <summary>
        /// 模型优化选择元素排序后的元素列表集
        /// </summary>
        private List<SelectElementInfo> resultElements;
        /// <summary>
        /// Cleared at the start of each pick pass, then holds exactly two entries: index 0 is the
        /// lower or single pipe, index 1 the second pick.
        /// </summary>
        public List<SelectElementInfo> ResultElements
        {
            get { return resultElements; }
            set
            {
                if (resultElements == value)
                {
                    return;
                }
                resultElements = value;
                this.RaisePropertyChanged(() => this.ResultElements);
            }
        }

        /// <summary>
        /// Order matters: IsSingleSide and configData must both be set before InitFormData, or the
        /// wrong settings half, or none, would be loaded.
        /// </summary>
        public SpeedSingleOrDoubleTurnOverViewModel(UIApplication uiApplication, bool isSingle)
        {
            uiApp = uiApplication;
            IsSingleSide = isSingle;
            doc = uiApplication.ActiveUIDocument.Document;
            ResultPoints = new List<XYZ>();
            ResultElements = new List<SelectElementInfo>();
            configData = SpeedTurnOverConfigData.Instance();
            InitFormData();
        }

        /// <summary>
        /// Stored integer codes are turned into enum values through
        /// ModelDeepeningConst.GetDirectionType and GetAngelType.
        /// </summary>
        private void InitFormData()
        {
            if (IsSingleSide)
            {
                DegreeBySelf = configData.SingleDegreeBySelf;
                StartTurnOverHeight = configData.SingleStartTurnOverHeight;
                TurnDirect = ModelDeepeningConst.GetDirectionType(configData.SingleTurnDirect);
                TurnOverAngle = ModelDeepeningConst.GetAngelType(configData.SingleTurnOverAngle);
                IsBatchTurnOver = configData.SingleIsBatchTurnOver;
            }
            else
            {
                DegreeBySelf = configData.DoubleDegreeBySelf;
                StartTurnOverHeight = configData.DoubleStartTurnOverHeight;
                TurnDirect = ModelDeepeningConst.GetDirectionType(configData.DoubleTurnDirect);
                TurnOverAngle = ModelDeepeningConst.GetAngelType(configData.DoubleTurnOverAngle);
                IsBatchTurnOver = configData.DoubleIsBatchTurnOver;
            }
        }

        /// <summary>
        /// Mirror of InitFormData: enums are cast back to their integer codes, and SaveData
        /// persists the whole config, including the half not edited here.
        /// </summary>
        private void SavaFormData()
        {
            if (IsSingleSide)
            {
                configData.SingleDegreeBySelf = DegreeBySelf;
                configData.SingleStartTurnOverHeight = StartTurnOverHeight;
                configData.SingleTurnDirect = (int)TurnDirect;
                configData.SingleTurnOverAngle = (int)TurnOverAngle;
                configData.SingleIsBatchTurnOver = IsBatchTurnOver;
            }
            else
            {
                configData.DoubleDegreeBySelf = DegreeBySelf;
                configData.DoubleStartTurnOverHeight = StartTurnOverHeight;
                configData.DoubleTurnDirect = (int)TurnDirect;
                configData.DoubleTurnOverAngle = (int)TurnOverAngle;
                configData.DoubleIsBatchTurnOver = IsBatchTurnOver;
            }
            configData.SaveData();
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void OkButtonClick(object param)
        {
            // Any parameter other than the turn-over control makes the click do nothing, leaving
            // the window open.
            if (param is SingleOrDoubleTurnOverControl userControl)
            {
                var window = userControl.ownerForm;
                // The window is hidden before picking so the user can click elements in the Revit
                // view, and settings are saved before any pick can fail.
                window.Hide();
                SavaFormData();

                var isContinue = true;
                var activeUIDocument = uiApp.ActiveUIDocument;
                // When the active view is not the graphical one, the active graphical view is made
                // active so the later type check and picks use a model view.
                if (activeUIDocument.ActiveView.Id != activeUIDocument.ActiveGraphicalView.Id) activeUIDocument.ActiveView = activeUIDocument.ActiveGraphicalView;

                // Only 3D and plan views pass; for any other view a message is shown, the loop is
                // skipped and the window still closes below.
                if (activeUIDocument.ActiveView is View3D || activeUIDocument.ActiveView is ViewPlan)
                { }
                else
                {
                    DXMessageBox.Show("该功能只能在平面图或三维套中使用，请确认视图后执行该操作！", "提示", MessageBoxButton.OK);
                    isContinue = false;
                }

                // Each pass is one pick-and-reroute in its own transaction, so one bad pair rolls
                // back without undoing earlier passes. The loop ends on an exception, including
                // the cancel from Esc, or after one pass when batch mode is off.
                while (isContinue)
                {
                    // A new transaction is made for each pass, named by mode, so a committed pass
                    // stays in place if a later one fails.
                    Transaction t;
                    if (IsSingleSide)
                    {
                        t = new Transaction(doc, "单一管道优化");
                    }
                    else
                    {
                        t = new Transaction(doc, "上下支管优化");
                    }

                    try
                    {
                        ResultElements.Clear();
                        // Failure handling has to be configured before Start for it to apply to
                        // this transaction.
                        var failOpt = t.GetFailureHandlingOptions();
                        failOpt.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                        failOpt.SetClearAfterRollback(true);            // 事务失败是否清除掉无效的提示
                        t.SetFailureHandlingOptions(failOpt);
                        t.Start();

                        var selection = activeUIDocument.Selection;
                        ISelectionFilter pickFilter = new PipeSelectionFilter(true, true, true, true);
                        // 选择下管或单一管道
                        string pickMsg1;
                        string pickMsg2;
                        // Two picks are taken in both modes; in single mode the second prompt asks
                        // the user to pick again, and that pick is stored as the second entry.
                        if (IsSingleSide)
                        {
                            pickMsg1 = "单一优化：请选择需要优化的单一管道";
                            pickMsg2 = "第二次选择无效，重新选择";
                        }
                        else
                        {
                            pickMsg1 = "上下支管优化：请选择下面一根需要优化的管道";
                            pickMsg2 = "上下支管优化：请选择上面一根需要优化的管道";
                        }
                        var reference1 = selection.PickObject(ObjectType.Element, pickFilter, pickMsg1);
                        var element1 = doc.GetElement(reference1);
                        // GlobalPoint is where the user clicked on the element, and it is stored
                        // with the element and its reference.
                        var point1 = reference1.GlobalPoint;
                        ResultElements.Add(new SelectElementInfo(element1, reference1, point1));

                        var reference2 = selection.PickObject(ObjectType.Element, pickFilter, pickMsg2);
                        var element2 = doc.GetElement(reference2);
                        var point2 = reference2.GlobalPoint;
                        ResultElements.Add(new SelectElementInfo(element2, reference2, point2));

                        // Batch mode is checked before commit or rollback, so in batch mode a pass
                        // that returns false is rolled back and the next pick still starts.
                        bool isSuccessO = ModelDeepening();
                        if (!IsBatchTurnOver)
                        {
                            isContinue = false;
                        }

                        if (isSuccessO)
                            t.Commit();
                        else
                            t.RollBack();
                    }
                    catch (Exception e)
                    {
                        isContinue = false;
                        // Rollback only runs if the transaction is still open; an
                        // OperationCanceledException, raised when the user presses Esc during a
                        // pick, ends the loop without a message, while any other exception shows
                        // its text.
                        if (!t.HasEnded())
                        {
                            if (!(e is Autodesk.Revit.Exceptions.OperationCanceledException)) System.Windows.MessageBox.Show(e.Message);
                            t.RollBack();
                        }
                    }
                }
                window.Close();
            }
        }

        /// <summary>
        /// 模型优化类型
        /// </summary>
        /// <returns></returns>
        public virtual bool ModelDeepening()
        {
            // Returns false without touching the model when validation fails; otherwise it passes
            // the StartAutoBend result through, with mode code 0 for single and 1 for the pipe
            // pair. It is virtual so subclasses can supply their own processing.
            bool result = false;
            if (CheckResultElementsValid())
            {
                int version;
                if (IsSingleSide)
                    version = 0;
                else
                    version = 1;
                result = AutoBendProcess.Instance().StartAutoBend(doc, ResultElements, version);
            }
            return result;
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void CancelButtonClick(object param)
        {
            if (param is SingleOrDoubleTurnOverControl userControl)
            {
                // Only sets DialogResult on the owner form; no settings are saved on cancel.
                userControl.ownerForm.DialogResult = false;
            }
        }

        /// <summary>
        /// 此方法验证所有已选元素的有效性
        /// </summary>
        /// <returns></returns>
        public bool CheckResultElementsValid()
        {
            // Returns true for every selection, so ModelDeepening always goes on to StartAutoBend.
            return true;
        }
    }
}
