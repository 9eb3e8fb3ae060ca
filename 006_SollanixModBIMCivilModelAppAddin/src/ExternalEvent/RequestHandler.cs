/*
 * Runs grid-driven edits inside Revit's external event callback. The handler owns a Request, and
 * Execute takes its pending id and dispatches to the column or wall routine. Each routine opens
 * its own transaction and walks the grid's list from the end. For selected rows of the matching
 * kind it adjusts the top offset so their top meets a slab, then removes those rows and refreshes
 * the grid. Per-row errors skip the row, transaction-wide errors roll everything back, and
 * anything that escapes a routine is shown in a DevExpress message box.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Sollanix.ModBIM.CivilModel.AppAddin.Const;
using Sollanix.QUAMEVIK.ToolKit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ExternalEvent
{
    public class RequestHandler : IExternalEventHandler
    {
        //将请求参数给外部事件
        private Request request;

        public RequestHandler()
        {
            request = new Request();
        }

        public Request Request
        {
            get { return request; }
        }

        public void Execute(UIApplication uiapp)
        {
            //处理请求
            try
            {
                // Take resets the id to None, so a second Execute without a new Make falls into
                // the None case and does nothing.
                switch (Request.Take())
                {
                    case RequestId.None:
                        //无处理
                        return;
                    case RequestId.ExtendColumn:
                        ExtendColumn(uiapp);
                        break;
                    case RequestId.ExtendWall:
                        ExtendWall(uiapp);
                        break;
                }
                return;
            }
            catch (Exception e)
            {
                // Only errors outside the routines' own catches reach here, such as a failure
                // while creating the transaction, because those lines sit before the try.
                DXMessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// Revit's name for this handler reuses the cross-beam title text.
        /// </summary>
        public string GetName() => IntelligentArrangementConst.CrossBeamTitle;

        private void ExtendColumn(UIApplication uiapp)
        {
            Document doc = uiapp.ActiveUIDocument.Document;

            Transaction trans = new Transaction(doc, "ExtendColumn");
            FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();

            // Failures raised in the transaction go through WarningDiscard, which is attached
            // before Start.
            WarningDiscard wd = new WarningDiscard();
            failOpt.SetFailuresPreprocessor(wd);
            trans.SetFailureHandlingOptions(failOpt);
            try
            {
                trans.Start();
                // Any other ItemsSource type skips all edits and commits an empty transaction.
                if (this.Request.g_dbGrid.ItemsSource is List<CheckStructStandardDispItem>)
                {
                    List<CheckStructStandardDispItem> luData = this.Request.g_dbGrid.ItemsSource as List<CheckStructStandardDispItem>;
                    // Walking backwards lets Remove drop the current row without shifting rows not
                    // yet visited.
                    for (int index = luData.Count - 1; index >= 0; index--)
                    {
                        try
                        {
                            CheckStructStandardDispItem row = luData[index];
                            if (row != null && row.Selected)
                            {
                                CheckStructStandardData rowData = row.GetItemData();
                                if (row.IsColumn)
                                {
                                    // The column top moves by the gap to the slab's box top: with
                                    // slab top 10, column top 12 and offset 0.5, dDiff is 2 and
                                    // the new offset is -1.5.
                                    double dLuWallTopElevation = rowData.SlabElement.OriBox.Max.Z;
                                    double dLuColumnTopElevation = rowData.ColumnElement.OriBox.Max.Z;
                                    Parameter para = rowData.ColumnElement.RsElement.LookupParameter("顶部偏移");
                                    if (para != null)
                                    {
                                        double oldValue = para.AsDouble();
                                        double dDiff = dLuColumnTopElevation - dLuWallTopElevation;
                                        oldValue -= dDiff;
                                        bool isSet = para.Set(oldValue);
                                    }
                                    // Selected column rows leave the list even when the parameter
                                    // is missing; selected rows of other kinds stay.
                                    luData.Remove(row);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A failing row is skipped and stays in the list, while edits already
                            // made to other rows remain in the transaction.
                            continue;
                        }
                    }
                    // The same list is assigned back, and RefreshData makes the grid show the
                    // removals.
                    this.Request.g_dbGrid.ItemsSource = luData;
                    this.Request.g_dbGrid.RefreshData();
                }
                trans.Commit();
            }
            catch (Exception e)
            {
                // Rollback here undoes every row edited in this run.
                trans.RollBack();
            }
        }
        private void ExtendWall(UIApplication uiapp)
        {
            Document doc = uiapp.ActiveUIDocument.Document;

            Transaction trans = new Transaction(doc, "ExtendWall");
            FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();

            WarningDiscard wd = new WarningDiscard();
            failOpt.SetFailuresPreprocessor(wd);
            trans.SetFailureHandlingOptions(failOpt);
            try
            {
                trans.Start();
                if (this.Request.g_dbGrid.ItemsSource is List<CheckStructStandardDispItem>)
                {
                    List<CheckStructStandardDispItem> luData = this.Request.g_dbGrid.ItemsSource as List<CheckStructStandardDispItem>;
                    for (int index = luData.Count - 1; index >= 0; index--)
                    {
                        try
                        {
                            CheckStructStandardDispItem row = luData[index];
                            if (row != null && row.Selected)
                            {
                                CheckStructStandardData rowData = row.GetItemData();
                                if (row.IsWall)
                                {
                                    // For walls the gap is measured to the slab's box bottom, and
                                    // the row's ColumnElement supplies the wall: with wall top 12,
                                    // slab bottom 10 and offset 0, dDiff is 2 and the new offset
                                    // is -2.
                                    double dLuWallBottomElevation = rowData.SlabElement.OriBox.Min.Z;
                                    double dLuColumnTopElevation = rowData.ColumnElement.OriBox.Max.Z;
                                    var element = rowData.ColumnElement.RsElement;
                                    //附着顶点依据
                                    Parameter paraTop = element.LookupParameter("附着顶点依据");
                                    if (paraTop != null)
                                    {
                                        // An attachment id other than -1, the integer value of
                                        // ElementId.InvalidElementId, is cleared to -1 before the
                                        // offset is written.
                                        if (paraTop.StorageType == StorageType.ElementId && paraTop.AsElementId().IntegerValue != -1)
                                        {
                                            ElementId newValue = new ElementId(-1);
                                            bool isSet = paraTop.Set(newValue);
                                        }
                                    }
                                    //顶部偏移
                                    Parameter paraTopOffset = element.LookupParameter("顶部偏移");
                                    // Read-only offsets are left unchanged, yet the row is still
                                    // removed below.
                                    if (paraTopOffset != null && !paraTopOffset.IsReadOnly)
                                    {
                                        double oldValue = paraTopOffset.AsDouble();
                                        double dDiff = dLuColumnTopElevation - dLuWallBottomElevation;
                                        oldValue -= dDiff;
                                        // A shift within 0.01 of zero is not written and the old
                                        // offset stays.
                                        if (MathCalcFunc.CompareValue(dDiff, 0, 0.01) != 0)
                                        {
                                            bool isSet = paraTopOffset.Set(oldValue);
                                        }
                                    }
                                    luData.Remove(row);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            continue;
                        }
                    }
                    this.Request.g_dbGrid.ItemsSource = luData;
                    this.Request.g_dbGrid.RefreshData();
                }
                trans.Commit();
            }
            catch (Exception e)
            {
                trans.RollBack();
            }
        }

        private delegate void DoorOperation(FamilyInstance e);
    }
}
