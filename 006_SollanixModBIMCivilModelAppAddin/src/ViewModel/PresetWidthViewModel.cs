/*
 * Backs a dialog where the user edits a list of preset widths in a DevExpress grid, adds widths by
 * a fixed step, or measures them from two lines picked in the Revit view. The grid binds to an
 * observable collection of PresetWidthItem rows. A static list shared by all instances seeds each
 * new view model, and OkClick overwrites it, so accepted widths become the defaults for the next
 * dialog. MeasureWidthClick hides the window and loops over pairs of picks. GetMeasureWidth and
 * GetHitSimpleGeometry turn each pair into a whole-number width, and any width not already listed
 * is added as a row.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Sollanix.ModBIM.CivilModel.AppAddin.Helper;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.Utils;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    public class PresetWidthViewModel : ViewModelBase
    {
        /// <summary>
        /// Lives for the whole process and is shared by every instance. The first constructor call
        /// fills it with 100 and 200, and only OkClick replaces its contents later.
        /// </summary>
        private static List<int> defPresetWidthList = null;

        private ObservableCollection<PresetWidthItem> presetWidthItems;

        private UIDocument rvtUIDocument;

        /// <summary>
        /// Bound to the delete command, so deleting is enabled only while a row is selected.
        /// </summary>
        public bool CanExecuteDeleteCommand => CurItem != null;

        public PresetWidthItem CurItem
        {
            get
            {
                return GetProperty(() => CurItem);
            }
            set
            {
                // Raising CanExecuteDeleteCommand after the selection changes makes the bound
                // command re-query its state; without it the delete button would keep a stale
                // enabled state.
                if (CurItem != value)
                {
                    SetProperty(() => CurItem, value);
                    base.RaisePropertyChanged("CanExecuteDeleteCommand");
                    RaisePropertyChanged("PresetWidths");
                }
            }
        }

        public ObservableCollection<PresetWidthItem> PresetWidthItems
        {
            get
            {
                return presetWidthItems;
            }
            set
            {
                if (presetWidthItems != value)
                {
                    presetWidthItems = value;
                    RaisePropertyChanged("PresetWidthItems");
                }
            }
        }

        public UIDocument RvtUIDoc
        {
            get
            {
                return rvtUIDocument;
            }
            set
            {
                if (rvtUIDocument != value)
                {
                    rvtUIDocument = value;
                    RaisePropertyChanged("RvtUIDoc");
                }
            }
        }

        /// <summary>
        /// Each dialog gets its own rows copied from the shared defaults. Edits to the rows do not
        /// touch the defaults until OkClick runs.
        /// </summary>
        public PresetWidthViewModel()
        {
            if (defPresetWidthList == null)
            {
                defPresetWidthList = new List<int>();
                defPresetWidthList.Add(100);
                defPresetWidthList.Add(200);
            }

            PresetWidthItems = new ObservableCollection<PresetWidthItem>();
            for (int i = 0; i < defPresetWidthList.Count; i++)
            {
                PresetWidthItems.Add(new PresetWidthItem(defPresetWidthList[i]));
            }
        }

        
        /// <summary>
        /// The new width is 50 above the current maximum, so it can never duplicate an existing
        /// row. For example, rows 100 and 200 give 250, and an empty list starts at 50.
        /// </summary>
        public void AddNewItem()
        {
            if (PresetWidthItems.Count > 0)
            {
                int maxwidth = 0;
                foreach (PresetWidthItem item in PresetWidthItems)
                {
                    maxwidth = item.PresetWidth > maxwidth ? item.PresetWidth : maxwidth;
                }
                PresetWidthItems.Add(new PresetWidthItem(maxwidth + 50));
            }
            else
            {
                PresetWidthItems.Add(new PresetWidthItem(50));
            }
        }


        /// <summary>
        /// On a window shown with ShowDialog, setting DialogResult closes the window and returns
        /// false to the caller. When a result is already set, the window is closed directly
        /// instead.
        /// </summary>
        public void CancelClick(object param)
        {
            if (param != null)
            {
                Window window = param as Window;
                if (window != null)
                {
                    if (!window.DialogResult.HasValue)
                    {
                        window.DialogResult = false;
                    }
                    else
                    {
                        window.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Setting CurItem to null afterwards raises the selection notifications, which disables
        /// delete again.
        /// </summary>
        public void DeleteItem()
        {
            if (CurItem != null)
            {
                PresetWidthItems.Remove(CurItem);
                CurItem = null;
            }
        }

        /// <summary>
        /// Returns a new list sorted ascending, so row order in the grid does not matter. For
        /// example, rows 200, 100 and 250 give 100, 200, 250.
        /// </summary>
        public List<int> GetPresetWidths()
        {
            List<int> list = new List<int>();
            for (int i = 0; i < PresetWidthItems.Count; i++)
            {
                list.Add(PresetWidthItems[i].PresetWidth);
            }
            list.Sort();
            return list;
        }

        /// <summary>
        /// Acts only when given a Window and a document. The window is hidden so the user can pick
        /// in the model view, and the finally block reopens it modally whether picking ends by
        /// cancel, by return or by an exception.
        /// </summary>
        public void MeasureWidthClick(object param)
        {
            if (param != null && param is Window && RvtUIDoc != null)
            {
                Window window = param as Window;
                try
                {
                    window.Hide();
                    GeometryObject sideGeometry = null;
                    GeometryObject sideGeometry2 = null;
                    XYZ hitPoint = XYZ.Zero;
                    XYZ hitPoint2 = XYZ.Zero;
                    // Each pass fills one side. The first pick sets sideGeometry and the next sets
                    // sideGeometry2. After a pair is handled both are reset, so the next round
                    // starts from the first side again.
                    while (true)
                    {
                        bool isCancel;
                        if (sideGeometry == null)
                        {
                            sideGeometry = CadRecognitionHelper.SelectCadLineGeometry("请... 选择一面直线或弧线", RvtUIDoc, out isCancel, out hitPoint);
                            // A null result without cancel keeps sideGeometry null, so the loop
                            // simply repeats the first prompt.
                            if (sideGeometry == null & isCancel)
                            {
                                break;
                            }
                        }
                        else
                        {
                            sideGeometry2 = CadRecognitionHelper.SelectCadLineGeometry("请... 选择另一面线", RvtUIDoc, out isCancel, out hitPoint2);
                            if (sideGeometry2 == null & isCancel)
                            {
                                return;
                            }
                        }

                        if (sideGeometry != null)
                        {
                            if (sideGeometry2 != null)
                            {
                                int width;
                                // A result of 0 means no width could be derived from the pair. The
                                // user then chooses whether to pick a new pair or to stop.
                                if ((width = GetMeasureWidth(sideGeometry, sideGeometry2, hitPoint, hitPoint2)) == 0)
                                {
                                    if (DXMessageBox.Show(window, "不能获取准确测量值\n是否继续？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                                    {
                                        break;
                                    }
                                    sideGeometry = null;
                                    sideGeometry2 = null;
                                }
                                else
                                {
                                    // The width is added only if no row already has it, and the
                                    // sides are reset for the next pair.
                                    Add2PresetList(width);
                                    sideGeometry = null;
                                    sideGeometry2 = null;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    window.ShowDialog();
                }
            }
        }

        /// <summary>
        /// The first parameter is the dialog window and the second is the grid. If the grid reports
        /// a validation error, the method returns early and the dialog stays open.
        /// </summary>
        public void OkClick(object param, object param2)
        {
            if (param != null)
            {
                GridControl gridControl = param2 as GridControl;
                if (gridControl != null && gridControl.View.HasValidationError)
                    return;

                List<int> presetWidths = GetPresetWidths();
                // An empty list leaves the shared defaults unchanged, so the next dialog still
                // starts with the previous widths.
                if (presetWidths.Count > 0)
                {
                    defPresetWidthList.Clear();
                    defPresetWidthList.AddRange(presetWidths);
                }

                Window window = param as Window;
                if (window != null)
                {
                    window.DialogResult = true;
                }
            }
        }

        /// <summary>
        /// Rejects a value equal to another row's width. The row being edited is skipped, so
        /// re-entering its own value passes. A value that is not a boxed int throws on the cast and
        /// is caught, which leaves the cell valid.
        /// </summary>
        public void OnValidateCell(object sender, GridCellValidationEventArgs e)
        {
            try
            {
                int newWidth = (int)e.Value;
                for (int i = 0; i < PresetWidthItems.Count; i++)
                {
                    if (PresetWidthItems[i] != e.Row && PresetWidthItems[i].PresetWidth == newWidth)
                    {
                        e.IsValid = false;
                        e.ErrorContent = "宽度已经存在";
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns false without adding anything when a row with the same width exists.
        /// </summary>
        private bool Add2PresetList(int width)
        {
            if (GetItem(width, 0) != null)
                return false;
            PresetWidthItems.Add(new PresetWidthItem(width));
            return true;
        }

        /// <summary>
        /// Performs a linear search from startIndex after clamping it into the list's range. It
        /// returns the first row with the given width, or null if none matches.
        /// </summary>
        private PresetWidthItem GetItem(int width, int startIndex = 0)
        {
            if (startIndex < 0)
                startIndex = 0;
            else if (startIndex >= PresetWidthItems.Count)
                startIndex = PresetWidthItems.Count == 0 ? 0 : PresetWidthItems.Count - 1;
            for (int i = startIndex; i < PresetWidthItems.Count; i++)
            {
                if (PresetWidthItems[i].PresetWidth == width)
                    return PresetWidthItems[i];
            }
            return null;
        }

        /// <summary>
        /// Handles only two lines or two arcs; every other pairing, non-parallel lines,
        /// non-concentric arcs, or any exception gives 0. The distance is passed through
        /// MathTool.RevitTomm and rounded to a whole number.
        /// </summary>
        private int GetMeasureWidth(GeometryObject sideGeometry1, GeometryObject sideGeometry2, XYZ hitPoint1, XYZ hitPoint2)
        {
            try
            {
                GeometryObject hitSimpleGeometry = GetHitSimpleGeometry(sideGeometry1, hitPoint1);
                GeometryObject hitSimpleGeometry2 = GetHitSimpleGeometry(sideGeometry2, hitPoint2);
                if (hitSimpleGeometry != null && hitSimpleGeometry2 != null)
                {
                    if (hitSimpleGeometry is Line && hitSimpleGeometry2 is Line)
                    {
                        Line line = hitSimpleGeometry as Line;
                        Line line2 = hitSimpleGeometry2 as Line;
                        // Lines count as parallel when their directions match within 0.001 in
                        // either sense, so segments drawn in opposite directions still qualify.
                        if (line.Direction.IsAlmostEqualTo(line2.Direction, 0.001) || line.Direction.IsAlmostEqualTo(-line2.Direction, 0.001))
                        {
                            // The clone is made unbound so the projection lands on the infinite
                            // line rather than clamping to the segment ends. For lines along X at
                            // y=0 and y=d, projecting any point of the second line gives d even
                            // when the segments do not overlap.
                            Line line3 = line.Clone() as Line;
                            line3.MakeUnbound();
                            IntersectionResult resultPoint = line3.Project(line2.GetEndPoint(0));
                            if (resultPoint != null)
                            {
                                return (int)MathCalcFunc.RoundTo(MathTool.RevitTomm(resultPoint.Distance), 0);
                            }
                        }
                    }
                    else
                    {
                        if (hitSimpleGeometry is Arc && hitSimpleGeometry2 is Arc)
                        {
                            Arc arc = hitSimpleGeometry as Arc;
                            Arc arc2 = hitSimpleGeometry2 as Arc;
                            // For arcs sharing a centre within 0.001, the gap is the difference of
                            // the radii. For example, radii 5 and 3 give 2 before conversion, in
                            // either pick order, because of Math.Abs.
                            if (XYZTool.SamePoint(arc.Center, arc2.Center, 0.001))
                            {
                                return (int)MathCalcFunc.RoundTo(MathTool.RevitTomm(Math.Abs(arc.Radius - arc2.Radius)), 0);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return 0;
        }

        /// <summary>
        /// Maps the picked geometry through InstanceBuilder._DwgTrans and returns null when that
        /// transform is unset. Lines and arcs are transformed whole, and any geometry type other
        /// than line, arc or polyline yields null.
        /// </summary>
        private GeometryObject GetHitSimpleGeometry(GeometryObject sideGeometry, XYZ hitPoint)
        {
            if (sideGeometry == null || InstanceBuilder._DwgTrans == null)
                return null;
            if (sideGeometry is Line)
            {
                return (sideGeometry as Line).CreateTransformed(InstanceBuilder._DwgTrans);
            }
            if (sideGeometry is Arc)
            {
                return (sideGeometry as Arc).CreateTransformed(InstanceBuilder._DwgTrans);
            }
            if (sideGeometry is PolyLine)
            {
                PolyLine polyLine = sideGeometry as PolyLine;
                // Rebuilds each polyline segment as a transformed bound line. It returns the first
                // segment for which MathCalcFunc.CompareValue judges hitPoint's projected distance
                // not greater than 0.01, which picks the segment under the click. Segments that
                // fail to build or project are skipped.
                for (int i = 0; i < polyLine.NumberOfCoordinates - 1; i++)
                {
                    try
                    {
                        XYZ start = InstanceBuilder._DwgTrans.OfPoint(polyLine.GetCoordinate(i));
                        XYZ end = InstanceBuilder._DwgTrans.OfPoint(polyLine.GetCoordinate(i + 1));
                        Line line = Line.CreateBound(start, end);
                        IntersectionResult intersectionResult = line.Project(hitPoint);
                        if (intersectionResult != null && MathCalcFunc.CompareValue(intersectionResult.Distance, 0.01, 0.01) <= 0)
                        {
                            return line;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return null;
        }
    }
}
