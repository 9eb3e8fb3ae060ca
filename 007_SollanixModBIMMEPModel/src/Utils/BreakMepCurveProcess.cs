/*
 * Splits one MEP curve at one or two picked points inside a Revit transaction. The first entry
 * supplies the curve and the first point, and an optional second entry supplies the second point.
 * Both points are projected onto the curve's line, and the split itself is left to
 * AutoBendProcess.BreakMepCurve. The method returns -1 only after a rollback where neither piece
 * was produced, and 0 otherwise, even after an exception has rolled the work back.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using System.Windows.Forms;

namespace Sollanix.ModBIM.MEPModel.Utils
{
    public class BreakMepCurveProcess 
    {
        /// <summary>
        /// Index 0 must hold the curve to split, and only the first two entries are ever read.
        /// </summary>
        List<SelectElementInfo> elementInfos;

        public BreakMepCurveProcess(List<SelectElementInfo> listEleInfos)
        {
            elementInfos = listEleInfos;
        }

        public int process()
        {
            // This cast is outside both try blocks, so a first element that is not an MEPCurve
            // ends the call with an exception.
            MEPCurve currentMepCurve = (MEPCurve)elementInfos[0]._element;
            XYZ breakPoint1 = null;
            XYZ breakPoint2 = null;
            try
            {
                breakPoint1 = elementInfos[0]._point;
                Line curMepLine = (currentMepCurve.Location as LocationCurve).Curve as Line;
                // Projecting onto the unbounded line moves a pick taken off the centreline onto
                // the curve's axis.
                breakPoint1 = curMepLine.Project(breakPoint1).XYZPoint;
                if (elementInfos.Count == 2)
                {
                    breakPoint2 = elementInfos[1]._point;
                    breakPoint2 = curMepLine.Project(breakPoint2).XYZPoint;
                }
                else
                {
                    // With a single entry both points coincide, so the curve is broken at one
                    // point.
                    breakPoint2 = breakPoint1;
                }
                
            }
            catch (Exception)
            {
            }

            Document document = currentMepCurve.Document;
            Transaction action = new Transaction(document, "打断");
            try
            {
                FailureHandlingOptions failureHandlingOptions = action.GetFailureHandlingOptions();
                failureHandlingOptions.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                // Failure messages are discarded when the transaction is rolled back.
                failureHandlingOptions.SetClearAfterRollback(true);
                action.SetFailureHandlingOptions(failureHandlingOptions);
                action.Start();

               AutoBendProcess.BreakMepCurve(document, currentMepCurve, breakPoint1, breakPoint2, out MEPCurve tmpCurve1, out MEPCurve tmpCurve2);

                // Getting either piece back counts as success.
                if (tmpCurve1 != null || tmpCurve2 != null)
                {
                    action.Commit();
                }
                else
                {
                    MessageBox.Show("打断失败!","错误");
                    action.RollBack();
                    return -1;
                }
             
            }
            catch (Exception)
            {
                action.RollBack();
            }
            return 0;
        }
    }
}
