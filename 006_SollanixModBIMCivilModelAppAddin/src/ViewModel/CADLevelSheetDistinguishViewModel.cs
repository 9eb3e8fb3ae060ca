/*
 * Turns a table of level rows read from a CAD sheet into Revit levels. The constructor subscribes
 * to the table's column-change and row-deletion events, so the read-only "本层高(mm)" column is
 * recomputed from the "标高" column whenever elevations change. Cell checks require names to be
 * non-empty and unique, and require elevations to be numbers within ±1000 that are rounded to
 * three decimals and unique. Finish raises a Revit external event, and Revit later calls Execute,
 * which first renames table rows whose names clash with existing levels. In one transaction,
 * Execute then creates a level and two plan views for each named row whose elevation matches no
 * existing level.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using DevExpress.Xpf.Editors.Helpers;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using DevExpress.Xpf.Core;
using System.Windows;
using Sollanix.ModBIM.CivilModel.Utils;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    /// <summary>
    /// Acts both as the dialog's view model and as the handler Revit calls back through the
    /// external event.
    /// </summary>
    public class CADLevelSheetDistinguishViewModel : CADSheetDistinguishViewBase, IExternalEventHandler
    {
        /// <summary>
        /// Bound to this instance; raising it makes Revit call Execute in a context where the
        /// document may be modified.
        /// </summary>
        private Autodesk.Revit.UI.ExternalEvent externalEvent;

        public CADLevelSheetDistinguishViewModel(UIApplication uiApp) : base(uiApp)
        {
            // Elevation edits are normalised and trigger a storey-height refresh; deleting a row
            // changes neighbours, so it refreshes too.
            _table.ColumnChanged += ColumnChanged;
            _table.RowDeleted += RowChanged;
            externalEvent = Autodesk.Revit.UI.ExternalEvent.Create(this);
        }

        /// <summary>
        /// Returns false without raising when there is no document; true only means the work was
        /// queued, since Execute runs later and reports its own failure.
        /// </summary>
        public override bool Finish()
        {
            if (document == null)
            {
                return false;
            }
            externalEvent.Raise();
            return true;
        }

        public override string GetTitle()
        {
            return "添加标高";
        }

        public override void InitViewData()
        {
            base.InitViewData();

            // Adds these column titles to the choices built by the base class.
            _dropDownList.Add("标高名称");
            _dropDownList.Add("标高");
            _dropDownList.Add("本层高" + "(mm)");
        }

        /// <summary>
        /// After the base check passes, the remark column needs no validation and the storey-height
        /// column is computed, so it only triggers a refresh. For other titles, every cell is
        /// checked and its normalised value written back. Failing rows are collected rather than
        /// stopping the loop, and the method returns false if any row fails.
        /// </summary>
        public override bool CheckCurColumn(int colIndex, string oldTitle, string newTitle, ref List<int> errRowIndexList, bool showMsg = true)
        {
            bool ret = base.CheckCurColumn(colIndex, oldTitle, newTitle, ref errRowIndexList, showMsg);
            if (!ret)
            {
                return ret;
            }

            if (newTitle.Equals("备注"))
            {
                return true;
            }
            else if (newTitle.Equals("本层高" + "(mm)"))
            {
                RefreshFloorHeight();
                return true;
            }

            for (int j = 0; j < _table.Rows.Count; j++)
            {
                string valueStr = _table.Rows[j][colIndex].ToString();
                bool check = CheckCellMain(newTitle, ref valueStr, j, showMsg);
                if (check)
                {
                    _table.Rows[j][colIndex] = valueStr;
                }
                else
                {
                    ret = false;
                    errRowIndexList.Add(j);
                }
            }
            // Runs after the loop so the refresh sees the rounded elevation strings already
            // written into the cells.
            if (newTitle.Equals("标高"))
            {
                RefreshFloorHeight();
            }
            return ret;
        }

        /// <summary>
        /// The storey-height column is filled by RefreshFloorHeight, so user edits to it would be
        /// overwritten.
        /// </summary>
        public override bool CheckColumnReadOnly(string title, int colIndex)
        {
            if (string.IsNullOrEmpty(title))
            {
                title = GetColumnTitle(colIndex);
            }
            return title == "本层高" + "(mm)";
        }

        /// <summary>
        /// When a proposed elevation parses but is not in three-decimal form, the rounded text is
        /// written back, which raises this event again. For example, "3.5" becomes "3.500", and the
        /// second event finds the text unchanged and refreshes. Returning early avoids refreshing
        /// twice. Values that do not parse go straight to the refresh.
        /// </summary>
        protected void ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            if (e.Column.Caption.Equals("标高"))
            {
                double angle;
                if (double.TryParse((string)e.ProposedValue, out angle))
                {
                    int index = GetColumnIndexByTitle("标高");
                    if (index >= 0)
                    {
                        string angleStr = MathCalcFunc.RoundTo(angle, -3).ToString("F3");
                        if (angleStr != (string)e.ProposedValue)
                        {
                            e.Row[index] = angleStr;
                            return;
                        }
                    }
                }
                RefreshFloorHeight();
            }
        }

        protected void RowChanged(object sender, DataRowChangeEventArgs e)
        {
            RefreshFloorHeight();
        }

        /// <summary>
        /// Runs the base check first. An empty title or the remark column always passes. A name
        /// must be non-empty and unique in its column. An elevation must parse and lie in [-1000,
        /// 1000]; it is then rounded before its uniqueness check.
        /// </summary>
        protected override bool CheckCellMain(string title, ref string valueStr, int rowIndex = -1, bool nowShow = true,
            string columnsName = "")
        {
            bool check = base.CheckCellMain(title, ref valueStr, rowIndex, nowShow);
            if (check)
            {
                if (string.IsNullOrEmpty(title) || title.Equals("备注"))
                {
                    check = true;
                }
                else if (title.Equals("标高名称"))
                {
                    if (string.IsNullOrEmpty(valueStr))
                    {
                        check = false;
                    }
                    else
                    {
                        // Uniqueness is judged by CheckColumnValueUnique on this row's column and
                        // value.
                        check = CheckColumnValueUnique(rowIndex, GetColumnIndexByTitle(title), nowShow, valueStr);                    }
                }
                else if (title.Equals("标高"))
                {
                    double value;
                    if (!double.TryParse(valueStr, out value) || value > 1000 || value < -1000) // 标高不能大于1000 不能小于 -1000米
                    {
                        check = false;
                    }
                    if (!check)
                    {
                        if (nowShow)
                        {
                            DXMessageBox.Show("请输入符合要求的数字", "错误", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                        return check;
                    }
                    // Rounding before the uniqueness check makes "3.5" and "3.500" count as the
                    // same elevation.
                    valueStr = MathCalcFunc.RoundTo(value, -3).ToString("F3");
                    check = CheckColumnValueUnique(rowIndex, GetColumnIndexByTitle(title), nowShow, valueStr);
                }
            }
            return check;        }

        /// <summary>
        /// Both columns must be assigned before the table can be used.
        /// </summary>
        protected override List<string> GetNecessaryTitles()
        {
            return new List<string> { "标高名称", "标高" };
        }

        /// <summary>
        /// Maps each column title to a list of sample header texts; the lists contain repeated
        /// entries.
        /// </summary>
        protected override Dictionary<string, List<string>> GetLabelSamples()
        {
            Dictionary<string, List<string>> samples = new Dictionary<string, List<string>>();

            List<string> levelNameSamples = new List<string>();
            levelNameSamples.Add("标高名称");
            levelNameSamples.Add("首层");
            levelNameSamples.Add("L1");
            samples.Add("标高名称", levelNameSamples);

            List<string> elevationSamples = new List<string>();
            elevationSamples.Add("标高");
            elevationSamples.Add("标高");
            elevationSamples.Add("标高");
            elevationSamples.Add("建筑标高");
            samples.Add("标高", elevationSamples);

            List<string> storeyHeightSamples = new List<string>();
            storeyHeightSamples.Add("本层高");
            storeyHeightSamples.Add("本层高" + "(mm)");
            samples.Add("本层高" + "(mm)", storeyHeightSamples);

            List<string> remarkSamples = new List<string>();
            remarkSamples.Add("备注");
            remarkSamples.Add("备注");
            samples.Add("备注", remarkSamples);
            return samples;
        }

        /// <summary>
        /// Returns the first row and, when there are two or more rows, the last row, each as
        /// strings. An empty table gives an empty list, and a single row gives one entry.
        /// </summary>
        protected override List<List<string>> GetMatchingRows()
        {
            List<List<string>> list = new List<List<string>>();
            if (_table.Rows.Count > 0)
            {
                DataRow row = _table.Rows[0];
                List<string> templist = new List<string>();
                for (int i = 0; i < row.ItemArray.Length; i++)
                {
                    templist.Add(row[i].ToString());
                }
                list.Add(templist);
                if (_table.Rows.Count > 1)
                {
                    row = _table.Rows[_table.Rows.Count - 1];
                    templist = new List<string>();
                    for (int i = 0; i < row.ItemArray.Length; i++)
                    {
                        templist.Add(row[i].ToString());
                    }
                    list.Add(templist);
                }
            }
            return list;
        }


        /// <summary>
        /// 检测当前行是否有效
        /// </summary>
        /// <param name="row">行</param>
        /// <returns>true 有标高数据 返回true false 没有标高数据</returns>
        private bool CheckRowValid(DataRow row)
        {
            // If there is no elevation column, every row counts as valid. A non-string cell
            // becomes null through the "as" cast, so it fails the parse.
            int levelHeightIndex = GetColumnIndexByTitle("标高");
            if (levelHeightIndex >= 0)
            {
                if (!double.TryParse(row[levelHeightIndex] as string, out _))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Scans upward and returns the nearest row above with a parseable elevation. It returns
        /// null for the first row or when none is found.
        /// </summary>
        private DataRow GetPreValidRow(int curIndex)
        {
            if (curIndex > 0)
            {
                for (int i = curIndex - 1; i >= 0; i--)
                {
                    DataRow row = _table.Rows[i];
                    if (CheckRowValid(row))
                    {
                        return row;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the nearest row below with a parseable elevation, or null for the last row or
        /// when none is found.
        /// </summary>
        private DataRow GetNextValidRow(int curIndex)
        {
            if (curIndex < _table.Rows.Count - 1)
            {
                for (int i = curIndex + 1; i < _table.Rows.Count; i++)
                {
                    DataRow row = _table.Rows[i];
                    if (CheckRowValid(row))
                    {
                        return row;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 计算本层高度
        /// </summary>
        private void RefreshFloorHeight()
        {
            // Each valid row gets the height in mm to the nearest valid row above if that row is
            // higher; otherwise it gets the height to the nearest valid row below if that one is
            // higher. For example, rows 10.000, 6.500, 3.000 give 0, 3500, 3500, and rows 0.000,
            // 3.500 give 3500, 0, so the topmost level keeps 0 in either order.
            int colorIndex = GetColumnIndexByTitle("本层高" + "(mm)");
            int levelHeightIndex = GetColumnIndexByTitle("标高");
            if (colorIndex >= 0 && levelHeightIndex >= 0)
            {
                for (int i = 0; i < _table.Rows.Count; i++)
                {
                    // Resetting first leaves 0 in invalid rows and in rows with no higher valid
                    // neighbour.
                    _table.Rows[i][colorIndex] = 0;
                }
                if (levelHeightIndex >= 0)
                {
                    for (int i = 0; i < _table.Rows.Count; i++)
                    {
                        DataRow row = _table.Rows[i];
                        if (CheckRowValid(row))
                        {
                            double levelheight = row[levelHeightIndex].TryConvertToDouble();

                            DataRow preRow = GetPreValidRow(i);
                            if (preRow != null)
                            {
                                double last = preRow[levelHeightIndex].TryConvertToDouble();
                                if (last > levelheight) // 上一层比这层高 
                                {
                                    row[colorIndex] = MathCalcFunc.RoundTo((last - levelheight) * 1000, 0);
                                    // Skips the downward check once the row above has given a
                                    // height.
                                    continue;
                                }
                            }

                            DataRow nextRow = GetNextValidRow(i);
                            if (nextRow != null)
                            {
                                double next = nextRow[levelHeightIndex].TryConvertToDouble();
                                if (next > levelheight) // 下一层比这层高 
                                {
                                    row[colorIndex] = MathCalcFunc.RoundTo((next - levelheight) * 1000, 0);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Collects names in row order, including empty ones.
        /// </summary>
        private List<string> GetLevelNames()
        {
            int nameIndex = GetColumnIndexByTitle("标高名称");
            List<string> levelNames = new List<string>();
            for (int i = 0; i < _table.Rows.Count; i++)
            {
                DataRow row = _table.Rows[i];
                levelNames.Add(row[nameIndex].ToString());
            }
            return levelNames;
        }

        /// <summary>
        /// Renames table rows whose names are already taken by document levels, using
        /// GetUniqueName. Every final name is added to the taken list, so later rows also avoid
        /// names used by earlier rows in the table. The table cells themselves are changed.
        /// </summary>
        private void Rename(List<Level> docLevelList)
        {
            List<string> docLevelNames = new List<string>();
            foreach (Level p in docLevelList)
            {
                docLevelNames.Add(p.Name);
            }

            int nameIndex = GetColumnIndexByTitle("标高名称");
            for (int i = 0; i < _table.Rows.Count; i++)
            {
                DataRow row = _table.Rows[i];
                string name = row[nameIndex] as string;
                if (docLevelNames.IndexOf(name) >= 0)
                {
                    name = GetUniqueName(name, docLevelNames, "标高");
                    _table.Rows[i][nameIndex] = name;
                }
                docLevelNames.Add(name);
            }
        }

        /// <summary>
        /// Deletes every document level whose name appears in the table or whose elevation equals
        /// some table elevation within 0.0001.
        /// </summary>
        private void RemoveUnvalidLevel(List<Level> docLevelList)
        {
            int levelHeightIndex = GetColumnIndexByTitle("标高");
            List<double> levelHeightList = new List<double>();
            foreach (DataRow row in _table.Rows)
            {
                levelHeightList.Add(row[levelHeightIndex].TryConvertToDouble());
            }

            List<ElementId> delete = new List<ElementId>();
            var levelNames = GetLevelNames();
            foreach (var level in docLevelList)
            {
                if (levelNames.IndexOf(level.Name) >= 0)
                {
                    delete.Add(level.Id);
                }
                else
                {
                    foreach (double lv in levelHeightList)
                    {
                        if (MathCalcFunc.CompareValue(lv, level.Elevation, 0.0001) == 0)
                        {
                            delete.Add(level.Id);
                            break;
                        }
                    }
                }
            }
            if (delete.Count > 0)
            {
                document.Delete(delete);
            }
        }

        /// <summary>
        /// Called by Revit after the event is raised. MyFailuresPreprocessor is attached to the
        /// transaction before it starts, so it handles any failures posted during the changes.
        /// </summary>
        public void Execute(UIApplication app)
        {
            Transaction trans = new Transaction(document, "新建标高");
            FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();
            failOpt.SetFailuresPreprocessor(new MyFailuresPreprocessor());
            trans.SetFailureHandlingOptions(failOpt);
            try
            {
                trans.Start();
                // Read once, so levels created in the loop below are not in docLevelList and are
                // not matched by later rows.
                List<LevelType> docLevelTypeList = LevelTool.GetAllLevelTypes(document);
                List<Level> docLevelList = LevelTool.GetAllLevels(document);

                // 重命名与已有标高同名的标高
                Rename(docLevelList);

                // 新增表中标高
                int levelNameIndex = GetColumnIndexByTitle("标高名称");
                // The remark text is used as a level type name. levelTypeId stays null unless a
                // type has exactly that name.
                int levelTypeIndex = GetColumnIndexByTitle("备注");
                int levelHeightIndex = GetColumnIndexByTitle("标高");
                for (int i = 0; i < _table.Rows.Count; i++)
                {
                    DataRow row = _table.Rows[i];
                    if (row != null)
                    {
                        string levelName = row[levelNameIndex].ToString();
                        string levelTypeName = string.Empty;
                        if (levelTypeIndex >= 0)
                        {
                            levelTypeName = row[levelTypeIndex].ToString();
                        }
                        // Table elevations are in metres. For example, 3.5 becomes 3500 mm, which
                        // MathTool.mmToRevit converts to the units that the comparison with
                        // Level.Elevation uses.
                        double levelHeight = MathTool.mmToRevit((row[levelHeightIndex]).TryConvertToDouble() * 1000);
                        ElementId levelTypeId = null;
                        // Rows with empty names create nothing.
                        if (!string.IsNullOrEmpty(levelName))
                        {
                            // 查找匹配的标高类型
                            foreach (LevelType p in docLevelTypeList)
                            {
                                if (p.Name.Equals(levelTypeName))
                                {
                                    levelTypeId = p.Id;
                                    break;
                                }
                            }

                            // 查找匹配的标高
                            Level oneFind = null;
                            foreach (Level p in docLevelList)
                            {
                                // An existing level at the same elevation within 0.0001 is reused
                                // as it is: no level or views are created, and its name is left
                                // unchanged.
                                if (MathCalcFunc.CompareValue(p.Elevation, levelHeight, 0.0001) == 0)
                                {
                                    oneFind = p;
                                    break;
                                }
                            }
                            // 不存在就新建
                            if (oneFind == null)
                            {
                                // The two plan views are created only when CreateLevel returns a
                                // level.
                                oneFind = LevelTool.CreateLevel(document, levelName, levelHeight, levelTypeId);
                                if (oneFind != null)
                                {
                                    // 平面图
                                    ViewPlanTool.CreateEngineeringViewPlan(document, oneFind.Id, levelName);
                                    // 楼层平面
                                    ViewPlanTool.CreateFloorViewPlan(document, oneFind.Id, levelName);
                                }
                            }
                        }
                    }
                }
                // All renames, levels and views are applied together here; an exception before
                // this point leaves none of them applied.
                trans.Commit();
            }
            catch (Exception)
            {
                // The user is told that no levels were created. The rollback only runs if the
                // transaction actually started.
                if (trans.GetStatus() == TransactionStatus.Started)
                {
                    // A transaction that never started has nothing to roll back.
                    trans.RollBack();
                }
                DXMessageBox.Show("新建标高失败", "错误", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Name reported to Revit for this external event handler.
        /// </summary>
        public string GetName()
        {
            return "CADLevelSheetDistinguishViewModel";
        }
    }
}
