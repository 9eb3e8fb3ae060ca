using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollanix.ModBIM.CivilModel.AutoCreation
{
    /// <summary>
    /// 构造柱自动布置：按构造柱配置在砌体墙的端部、交接处、长墙中部和大洞口两侧布置构造柱
    /// </summary>
    public class ConstructionalColumnCreator
    {
        /// <summary>
        /// 未能生成构造柱的墙
        /// </summary>
        public List<Element> errorElementList = new List<Element>();

        private readonly UIApplication uiapp;
        private readonly Document document;
        private readonly List<Element> wallList;

        public ConstructionalColumnCreator(UIApplication uiapp, List<Element> walls)
        {
            this.uiapp = uiapp;
            // The document is fixed at construction. The walls passed in must belong to it.
            this.document = uiapp.ActiveUIDocument.Document;
            this.wallList = walls;
        }

        /// <summary>
        /// 生成构造柱
        /// </summary>
        /// <returns>生成的构造柱数量</returns>
        public int CreateConstructColumn()
        {
            CColumnConfigData config = CColumnConfigData.Instance();
            // Only walls that pass these filters get columns. They are also the only walls that
            // can form a joint with another wall.
            List<Wall> walls = wallList.OfType<Wall>().Where(wall => IsLayoutWall(wall, config)).ToList();
            List<ConstructionalColumnItem> items = new List<ConstructionalColumnItem>();
            // Layout points are gathered before any transaction opens. When a wall fails, it is
            // listed as an error, but points already added for it stay in items.
            foreach (Wall wall in walls)
            {
                try
                {
                    AddWallLayoutPoints(wall, walls, config, items);
                }
                catch (Exception)
                {
                    errorElementList.Add(wall);
                }
            }
            int num = 0;
            using (Transaction transaction = new Transaction(document, GlobalConsts.op_ConstructionalColumn_Create_Start))
            {
                // The preprocessor handles failures raised on commit. SetClearAfterRollback(true)
                // clears the failure messages if the transaction rolls back.
                FailureHandlingOptions options = transaction.GetFailureHandlingOptions();
                options.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                options.SetClearAfterRollback(true);
                transaction.SetFailureHandlingOptions(options);
                transaction.Start();
                // Loading the family changes the document, so it must happen inside the
                // transaction and before any symbol lookup.
                FamilyTool.LoadTemplateFamily(document, GlobalConsts.Category_FamilyInstance, GlobalConsts.FamilyName_ConstructionalColumn);
                foreach (ConstructionalColumnItem item in items)
                {
                    // A failure is charged to the first wall of the point only, even when several
                    // walls share that point.
                    Wall wall = item.BlongWalls[0];
                    try
                    {
                        item.ConstructionalColumn = CreateColumn(item, config);
                        // A null result counts as a failure, just like an exception. This covers a
                        // column already standing at the point and a symbol that was not found.
                        if (item.ConstructionalColumn == null)
                        {
                            throw new InvalidOperationException();
                        }
                        num++;
                    }
                    catch (Exception)
                    {
                        if (!errorElementList.Contains(wall))
                        {
                            errorElementList.Add(wall);
                        }
                    }
                }
                // The transaction is committed even when some columns failed, so the columns that
                // were created are kept.
                transaction.Commit();
            }
            return num;
        }

        /// <summary>
        /// 选中未能生成构造柱的墙并提示
        /// </summary>
        public void ShowError()
        {
            if (errorElementList.Count == 0)
            {
                return;
            }
            // This replaces the current selection with the failed walls.
            uiapp.ActiveUIDocument.Selection.SetElementIds(errorElementList.Select(item => item.Id).ToList());
            // The count comes before the tip text. For example, 3 gives "3道墙未能生成构造柱，已选中这些墙。".
            DXMessageBox.Show(errorElementList.Count + GlobalConsts.Tip_ConstructionalColumnError, GlobalConsts.Tip_Title);
        }

        /// <summary>
        /// 只布置砌体墙时跳过结构墙；过滤墙厚时跳过薄于设定值的墙
        /// </summary>
        private static bool IsLayoutWall(Wall wall, CColumnConfigData config)
        {
            if (!(wall.Location is LocationCurve))
            {
                return false;
            }
            // A structural wall has 1 here. A wall without the parameter counts as non-structural.
            Parameter structural = wall.get_Parameter(BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT);
            if (config._bOnlyJZQ && structural != null && structural.AsInteger() == 1)
            {
                return false;
            }
            // The half millimetre absorbs rounding in the unit conversion. For example, a 199.6 mm
            // wall passes a 200 mm limit, because 199.6 + 0.5 ≥ 200.
            return !config.FilderWallWidth || MathTool.RevitTomm(wall.Width) + 0.5 >= config.WallCoreWidth;
        }


        /// <summary>
        /// 计算一道墙上的布置点：端部或交接处、长墙中部、大洞口两侧
        /// </summary>
        private void AddWallLayoutPoints(Wall wall, List<Wall> walls, CColumnConfigData config, List<ConstructionalColumnItem> items)
        {
            Curve curve = (wall.Location as LocationCurve).Curve;
            double length = curve.Length;
            double bottom = ElementGeometryTool.GetWallRealBottomZval(wall);
            double wallHeight = ElementGeometryTool.GetWallRealTopZval(wall) - bottom;
            List<double> stations = new List<double>();
            // end is 0 for the start point and 1 for the end point, so end * length gives a
            // station of 0 or the full length.
            for (int end = 0; end < 2; end++)
            {
                // An end counts as a joint when it lies within another layout wall's thickness.
                // Walls filtered out above never create joints.
                bool isJoint = walls.Any(other => other.Id != wall.Id && IsOnWall(curve.GetEndPoint(end), other));
                if (isJoint ? config.CreateAtInter : config.CreateAtEnd)
                {
                    stations.Add(end * length);
                }
            }
            // The longest span allowed without a column: the set length, or a multiple of the
            // wall height, whichever is shorter.
            double maxSpan = double.MaxValue;
            if (config.CreateWhenLongMoreThan5m)
            {
                // MaxLength is in metres, so 5 gives 5000 mm.
                maxSpan = MathTool.mmToRevit(config.MaxLength * 1000);
            }
            if (config.CreateWhenLongMoreThanDbLevelHeight)
            {
                // For example, Mutil 2 on a 3 m high wall allows spans of up to 6 m.
                maxSpan = Math.Min(maxSpan, config.Mutil * wallHeight);
            }
            // With neither option set, maxSpan stays at MaxValue and no middle points are added.
            if (maxSpan < length)
            {
                // The middle points split the wall into equal spans, ends excluded. For example, 3
                // spans on a 12 m wall put points at 4 m and 8 m.
                int spans = WallTool.GetNumSpil(maxSpan, length);
                for (int i = 1; i < spans; i++)
                {
                    stations.Add(length * i / spans);
                }
            }
            foreach (double station in stations)
            {
                AddItem(items, wall, curve, station, bottom, wallHeight, false);
            }
            if (!config.CreateWhenWindoorLongMoreThan2m)
            {
                return;
            }
            // WindoorWidth is in metres, like MaxLength.
            double minHoleWidth = MathTool.mmToRevit(config.WindoorWidth * 1000);
            // The column centre is set half a column length outside each opening edge, so the
            // column face meets the edge. For example, with an opening from 1000 to 3000 mm and a
            // 240 mm column, the centres fall at 880 and 3120 mm.
            double halfLength = GetColumnSize(config.GzzLength, wall) / 2;
            foreach (Element hole in ElementGeometryTool.GetWallInserts(wall))
            {
                // An opening gets no columns if its edges cannot be found, or if it is no wider
                // than the minimum width.
                if (!WallTool.GetHoleLeftAndRightPtOnWallLoc(curve, hole, out XYZ left, out XYZ right) || left.DistanceTo(right) <= minHoleWidth)
                {
                    continue;
                }
                // The column runs the full wall height unless DoorWindow mode stops it at the
                // opening top, measured from the wall bottom.
                double top = wallHeight;
                if (config.HoleHeightType == CColumnConfigData.HoleHeightStructuralColumnType.DoorWindow)
                {
                    WallTool.GetHoleHeight(hole, out double holeMinZ, out double holeMaxZ);
                    top = holeMaxZ - bottom;
                }
                double a = GetStation(curve, left);
                double b = GetStation(curve, right);
                // Stations are clamped to the range 0 to length, so a column beside an opening
                // near an end stays on the wall line.
                AddItem(items, wall, curve, Math.Max(Math.Min(a, b) - halfLength, 0), bottom, top, true);
                AddItem(items, wall, curve, Math.Min(Math.Max(a, b) + halfLength, length), bottom, top, true);
            }
        }

        /// <summary>
        /// 点落在另一道墙的墙身内（平面上距其中线不超过半个墙厚）
        /// </summary>
        private static bool IsOnWall(XYZ point, Wall other)
        {
            Curve curve = AutoCreateFloor.Get2DCurve((other.Location as LocationCurve).Curve);
            IntersectionResult result = curve.Project(AutoCreateFloor.Get2DPoint(point));
            // A point within half the other wall's width plus 1 mm of that wall's centreline
            // counts as on the wall. A failed projection counts as not on the wall.
            return result != null && result.Distance <= other.Width / 2 + MathTool.mmToRevit(1);
        }

        /// <summary>
        /// 点在墙线上距起点的长度
        /// </summary>
        private static double GetStation(Curve curve, XYZ point)
        {
            double start = curve.GetEndParameter(0);
            double end = curve.GetEndParameter(1);
            // This assumes the curve parameter grows in proportion to length, as it does for lines
            // and arcs. For example, parameters 0 to 10 on an 8 m curve map parameter 2.5 to a
            // station of 2 m.
            return (curve.Project(point).Parameter - start) / (end - start) * curve.Length;
        }

        /// <summary>
        /// 在墙线上距起点station处加一个布置点；与已有布置点重合的（如两墙的交接点）并入已有点
        /// </summary>
        private void AddItem(List<ConstructionalColumnItem> items, Wall wall, Curve curve, double station, double bottom, double height, bool besideHole)
        {
            // A value between 0 and 1; Evaluate with true reads it as a normalized parameter.
            double normalized = station / curve.Length;
            XYZ point = curve.Evaluate(normalized, true);
            // Z is set to the wall bottom so that merging compares points at the same height.
            point = new XYZ(point.X, point.Y, bottom);
            // Points within 10 mm are merged. The wall that added a point first decides its type
            // size and level.
            ConstructionalColumnItem same = items.FirstOrDefault(item => XYZTool.SamePoint(item.LayoutPoint, point, MathTool.mmToRevit(10)));
            if (same != null)
            {
                same.BlongWalls.Add(wall);
                return;
            }
            // Clamping t to 0.999 keeps t + 0.001 on the curve at the far end.
            double t = Math.Min(normalized, 0.999);
            // A short chord approximates the wall tangent. Only its plan part is kept.
            XYZ direction = curve.Evaluate(t + 0.001, true) - curve.Evaluate(t, true);
            items.Add(new ConstructionalColumnItem
            {
                LayoutPoint = point,
                BlongWalls = new List<Wall> { wall },
                Direction = new XYZ(direction.X, direction.Y, 0).Normalize(),
                Height = height,
                IsBesideHole = besideHole,
            });
        }

        /// <summary>
        /// 构造柱尺寸：随墙宽或给定毫米数
        /// </summary>
        private static double GetColumnSize(string setting, Wall wall)
        {
            // Any setting other than SFollowWallWidth must parse as millimetres in the current
            // culture. double.Parse throws otherwise.
            return CColumnConfigData.SFollowWallWidth.Equals(setting) ? wall.Width : MathTool.mmToRevit(double.Parse(setting));
        }

        /// <summary>
        /// 已有构造柱的位置不再生成
        /// </summary>
        private bool IsHave(XYZ point)
        {
            // This compares plan positions within 10 mm against every instance of the column
            // family, including those created earlier in the same transaction.
            return new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Any(item => item.Symbol.FamilyName == GlobalConsts.FamilyName_ConstructionalColumn
                    && item.Location is LocationPoint location
                    && XYZTool.SamePoint(AutoCreateFloor.Get2DPoint(location.Point), AutoCreateFloor.Get2DPoint(point), MathTool.mmToRevit(10)));
        }

        private FamilyInstance CreateColumn(ConstructionalColumnItem item, CColumnConfigData config)
        {
            if (IsHave(item.LayoutPoint))
            {
                return null;
            }
            Wall wall = item.BlongWalls[0];
            double length = GetColumnSize(config.GzzLength, wall);
            double width = GetColumnSize(config.GzzWidth, wall);
            // For example, 240, 240 and 2800 mm give the prefix followed by "240x240x2800".
            string name = GlobalConsts.Prefix_FamilyInstance_ConstructionalColumn + Math.Round(MathTool.RevitTomm(length)) + "x" + Math.Round(MathTool.RevitTomm(width)) + "x" + Math.Round(MathTool.RevitTomm(item.Height));
            FamilySymbol symbol = FamilyTool.FindFamilySymbol(document, GlobalConsts.Category_FamilyInstance, GlobalConsts.FamilyName_ConstructionalColumn, name, true);
            if (symbol == null)
            {
                return null;
            }
            // These parameters are set on the shared type, so they change every column of that
            // type. The name carries all three sizes, so those columns already have the same
            // sizes.
            RevitParameterOperator.SetElementParameterValue(symbol, GlobalConsts.Param_ColumnLength, length);
            RevitParameterOperator.SetElementParameterValue(symbol, GlobalConsts.Param_ColumnWidth, width);
            RevitParameterOperator.SetElementParameterValue(symbol, GlobalConsts.Param_ColumnHeight, item.Height);
            // The level comes from the first wall only.
            Level level = document.GetElement(wall.LevelId) as Level;
            FamilyInstance column = document.Create.NewFamilyInstance(item.LayoutPoint, symbol, level, StructuralType.NonStructural);
            // The angle runs counterclockwise about Z, from X to the wall direction, in the range
            // 0 to 2π. Near-zero angles skip the rotation.
            double angle = XYZ.BasisX.AngleOnPlaneTo(item.Direction, XYZ.BasisZ);
            if (Math.Abs(angle) > 1e-6)
            {
                column.Location.Rotate(Line.CreateBound(item.LayoutPoint, item.LayoutPoint + XYZ.BasisZ), angle);
            }
            // Toothing is left off the columns beside openings when so set.
            if (config.IsCreateMyc && !(config.NoMYCOnWindoorSide && item.IsBesideHole))
            {
                RevitParameterOperator.SetElementParameterValue(column, GlobalConsts.Param_MycThick, MathTool.mmToRevit(config.MycThick));
                RevitParameterOperator.SetElementParameterValue(column, GlobalConsts.Param_MycHeight, MathTool.mmToRevit(config.MycHeight));
            }
            return column;
        }
    }
}
