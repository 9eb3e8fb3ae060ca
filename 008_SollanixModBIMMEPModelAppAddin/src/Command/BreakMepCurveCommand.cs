/*
 * Lets the user break one MEP element by picking two points on it, and repeats until a pick is
 * cancelled or a round throws. DoExecute stores the application, the document and an empty
 * ResultElements list, then DoStart checks the active view and loops. Each round opens a
 * transaction group and records two picks accepted by PipeSelectionFilter. ModelDeepening then
 * validates the picks through CheckResultElementsValid before handing the list to
 * BreakMepCurveProcess. A successful round is merged into one undo step, while a rejected round is
 * rolled back and the user is prompted again.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using DevExpress.Xpf.Core;
using Sollanix.ModBIM.MEPModel.AppAddin.Command;
using Sollanix.ModBIM.MEPModel.CommonTools;
using Sollanix.ModBIM.MEPModel.Utils;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Command
{
    /// <summary>
    /// BreakMepCurveCommand class
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class BreakMepCurveCommand : BaseCommand
    {
        /// <summary>
        /// This is the document the transaction group is opened on. It is set in DoExecute before
        /// DoStart runs.
        /// </summary>
        private Document doc;

        /// <summary>
        /// Set in DoExecute. DoStart reads the active UI document from it.
        /// </summary>
        private UIApplication uiApp;

        /// <summary>
        /// Holds the picks of the current round, each with its element, reference and global pick
        /// point. It is cleared at the start of every round.
        /// </summary>
        public List<SelectElementInfo> ResultElements { [MethodImpl(MethodImplOptions.NoInlining)]
get; [MethodImpl(MethodImplOptions.NoInlining)]
set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoStart()
        {
            bool bSuccess = true;
            UIDocument uiDoc = uiApp.ActiveUIDocument;

            //Bimface 视图遍历问题，暂时会在当前视图打开。
            if (uiDoc.ActiveView.Id != uiDoc.ActiveGraphicalView.Id)
            {
                // Moves off a non-graphical active view so that the view-type check and the picks
                // below work against a model view.
                uiDoc.ActiveView = uiDoc.ActiveGraphicalView;
            }

            // Only 3D and plan views are accepted. Any other view shows a message and returns
            // before a transaction group exists, and DoExecute still reports Succeeded.
            if (!(uiDoc.ActiveView is View3D || uiDoc.ActiveView is ViewPlan))
            {
                // 当前视图不是三维视图
                DXMessageBox.Show(Strings.MEP_CMODEL_DIMENSIONAL_VIEW_ONLY, Strings.TIP, System.Windows.MessageBoxButton.OK);
                bSuccess = false;
                return;
            }

            // bSuccess becomes false only in the catch block, so rounds repeat until a pick is
            // cancelled or something in the round throws.
            while (bSuccess)
            {
                TransactionGroup tg = new TransactionGroup(doc, "模型加深-截断");
                try
                {
                    // Clearing first means each round validates only its own two picks.
                    ResultElements.Clear();
                    tg.Start();
                    Selection selection = uiDoc.Selection;
                    ISelectionFilter pipeElemFilter = new PipeSelectionFilter(true, true, true, true);
                    string str1 = "请选择打断位置1后完成选择";
                    string str2 = "请选择打断位置2后完成选择";
                    // PickObject throws OperationCanceledException when the user cancels. That
                    // exception ends the loop through the catch below.
                    Reference mepElementRef1 = selection.PickObject(ObjectType.Element, pipeElemFilter, str1);
                    Element mepElement1 = doc.GetElement(mepElementRef1);
                    XYZ globalPoint1 = mepElementRef1.GlobalPoint;
                    ResultElements.Add(new SelectElementInfo(mepElement1, mepElementRef1, globalPoint1));

                    Reference mepElementRef2 = selection.PickObject(ObjectType.Element, pipeElemFilter, str2);
                    Element mepElement2 = doc.GetElement(mepElementRef2);
                    XYZ globalPoint2 = mepElementRef2.GlobalPoint;
                    ResultElements.Add(new SelectElementInfo(mepElement2, mepElementRef2, globalPoint2));


                    // Assimilate merges the round's transactions into a single undo entry.
                    // RollBack discards them when validation fails, and the loop then asks for new
                    // picks.
                    if (ModelDeepening())
                    {
                        tg.Assimilate();
                    }
                    else
                    {
                        tg.RollBack();
                    }
                }
                catch (Exception ex)
                {
                    bSuccess = false;
                    // The group is rolled back only if it is still open. A cancellation stays
                    // silent, while any other exception shows its message first.
                    if (!tg.HasEnded())
                    {
                        if (!(ex is Autodesk.Revit.Exceptions.OperationCanceledException))
                        {
                            System.Windows.MessageBox.Show(ex.Message);
                        }

                        tg.RollBack();
                    }
                }
            }
        }

        /// <summary>
        /// Runs BreakMepCurveProcess on the picks only when validation passes, and returns whether
        /// it ran. Exceptions from the process propagate to the catch in DoStart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool ModelDeepening()
        {
            bool bSuccess = false;
            if (CheckResultElementsValid())
            {
                BreakMepCurveProcess process = new BreakMepCurveProcess(ResultElements);
                process.process();
                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// The picks are valid only when there are exactly two entries with the same element Id.
        /// For two different elements it shows the same-object message and returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CheckResultElementsValid()
        {
            bool returnVal = true;
            if (2 == ResultElements.Count)
            {
                if (ResultElements[0]._element.Id != ResultElements[1]._element.Id)
                {
                    returnVal = false;
                    DXMessageBox.Show(Strings.MEP_CMODEL_MUST_CLICK_SAME_OBJECT, Strings.TIP, System.Windows.MessageBoxButton.OK);
                }
            }
            else
            {
                returnVal = false;
                DXMessageBox.Show(Strings.MEP_CMODEL_MUST_CLICK_THREE_OBJECT, Strings.TIP, System.Windows.MessageBoxButton.OK);
            }

            return returnVal;
        }

        /// <summary>
        /// Override Imeplemented method
        /// </summary>
        /// <param name="commandData">command Data</param>
        /// <param name="message">return msg</param>
        /// <param name="elements">selected isntance</param>
        /// <returns>Result</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // These three must be set before DoStart, which reads uiApp, doc and ResultElements
            // directly. A fresh list is created on every run of the command.
            this.uiApp = commandData.Application;
            this.doc = uiApp.ActiveUIDocument.Document;
            this.ResultElements = new List<SelectElementInfo>();
            try
            {
                this.DoStart();
                return Result.Succeeded;
            }
            catch (Exception)
            {
                return Result.Failed;
            }
        }
    }
}
