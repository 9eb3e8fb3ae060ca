/*
 * Validates a table of column data read from a CAD drawing and turns it into structural column
 * family types in Revit. Grid columns are mapped to three titles: member name, elevation range and
 * section size. Per-column checks, per-cell checks and the whole-table checks in CheckOthers
 * normalize and validate the shared _table before the model changes. Finish does not touch the
 * model itself: it raises an ExternalEvent created in the constructor, and Revit later calls
 * Execute on this same object. Execute groups rows by name and size, merges their elevation
 * ranges, and sets width, height and elevation on one family type per group inside a single
 * transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections.Generic;
using System.Data;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    /// <summary>
    /// Acts both as the sheet view model and as the handler of its own external event, so Execute
    /// reads the same _table and document that the checks validated.
    /// </summary>
    public class CadColumnSheetDistinguishViewModel : CADSheetDistinguishViewBase, IExternalEventHandler
    {
        /// <summary>
        /// Created once per instance; each call to Finish raises it again, and each raise queues
        /// one later call to Execute.
        /// </summary>
        Autodesk.Revit.UI.ExternalEvent externalEvent;
        public CadColumnSheetDistinguishViewModel(UIApplication uiApp) : base(uiApp)
        {
            externalEvent = Autodesk.Revit.UI.ExternalEvent.Create(this);
        }

        /// <summary>
        /// Runs when a grid column is given a new title. The base check runs first, and a failure
        /// there skips the title-specific checks. errRowIndexList receives the indices of failing
        /// rows.
        /// </summary>
        public override bool CheckCurColumn(int colIndex, string oldTitle, string newTitle, ref List<int> errRowIndexList, bool showMsg = true)
        {
            bool checkOk = base.CheckCurColumn(colIndex, oldTitle, newTitle, ref errRowIndexList, showMsg);
            if (!checkOk) return false;

            if (newTitle.Equals("标高范围"))//标高范围
            {
                //检查列标高
                if (!CheckElevationColumn(colIndex, ref errRowIndexList))
                {
                    return false;
                }
            }
            else if (newTitle.Equals("截面尺寸(bxh)"))
            {
                if (!CheckSizeColumn(colIndex, ref errRowIndexList))
                {
                    return false;
                }
            }
            else if (newTitle.Equals("构件名称"))
            {
                // Names have no format rule here; empty names are caught only over the whole table
                // by CheckNameColumnNoEmpty.
                return true;
            }

            return checkOk;
        }

        /// <summary>
        /// Fails when two rows share both member name and elevation range text. It finds both
        /// columns by caption, ignoring case, then compares every pair of rows (i before j) and
        /// stops at the first duplicate, so errMessage names only that pair. A table of zero or one
        /// row passes.
        /// </summary>
        public bool CheckNameAndEvaluationNoRepeat(ref string errMessage)
        {
            bool checkOk = true;
            int indexOfName = -1;
            int indexOfES = -1;
            string clingName = string.Empty;
            string name;
            string clingES = string.Empty;
            string es;

            foreach (DataColumn dc in _table.Columns)
            {
                if ("构件名称".Equals(dc.Caption, StringComparison.OrdinalIgnoreCase))
                {
                    indexOfName = dc.Ordinal;
                }
                else if ("标高范围".Equals(dc.Caption, StringComparison.OrdinalIgnoreCase))
                {
                    indexOfES = dc.Ordinal;
                }
            }


            for (int i = 0; i <= _table.Rows.Count - 2; i++)
            {
                DataRow dataRow1 = _table.Rows[i];
                clingName = (dataRow1[indexOfName]).ToString();
                clingES = (dataRow1[indexOfES]).ToString();

                for (int j = i + 1; j <= _table.Rows.Count - 1; j++)
                {
                    DataRow dataRow2 = _table.Rows[j];

                    name = (dataRow2[indexOfName]).ToString();
                    es = (dataRow2[indexOfES]).ToString();

                    // Exact, case-sensitive text comparison, so ranges written differently count
                    // as different.
                    if (clingName.Equals(name) && clingES.Equals(es))
                    {
                        checkOk = false;
                        break;
                    }
                }
                if (!checkOk)
                {
                    break;
                }
            }


            if (!checkOk)
            {
                errMessage = "名称为" + clingName + "，标高范围为" + clingES + "在表格中有多项记录！";
            }

            return checkOk;
        }
        /// <summary>
        /// Fails on the first row whose name cell is empty; a DBNull cell also yields empty text
        /// through ToString.
        /// </summary>
        public bool CheckNameColumnNoEmpty(ref string errMessage)
        {
            bool allFilled = true;
            int indexOfName = -1;
            foreach (DataColumn dataColumn in _table.Columns)
            {
                if ("构件名称".Equals(dataColumn.Caption, StringComparison.OrdinalIgnoreCase))
                {
                    indexOfName = dataColumn.Ordinal;
                    break;
                }
            }


            for (int i = 0; i <= _table.Rows.Count - 1; i++)
            {
                if (string.IsNullOrEmpty(_table.Rows[i][indexOfName].ToString()))
                {
                    allFilled = false;
                    break;
                }
            }

            if (allFilled == false)
            {
                errMessage = "同标高范围、同截面的情况下，构件名称不能为空";
            }

            return allFilled;

        }

        /// <summary>
        /// Same scan for the section size column; it is needed because CheckSize accepts an empty
        /// cell.
        /// </summary>
        public bool CheckSizeColumnNoEmpty(ref string errMessage)
        {
            bool allFilled = true;
            int indexOfSize = -1;
            foreach (DataColumn dataColumn in _table.Columns)
            {
                if ("截面尺寸(bxh)".Equals(dataColumn.Caption, StringComparison.OrdinalIgnoreCase))
                {
                    indexOfSize = dataColumn.Ordinal;
                    break;
                }
            }


            for (int i = 0; i <= _table.Rows.Count - 1; i++)
            {
                if (string.IsNullOrEmpty(_table.Rows[i][indexOfSize].ToString()))
                {
                    allFilled = false;
                    break;
                }
            }

            if (allFilled == false)
            {
                errMessage = "同标高范围、同构件名称的情况下，截面尺寸的值不能为空";
            }

            return allFilled;
        }

        /// <summary>
        /// The checks are joined with &amp;&amp;, so the first failure stops the rest and its
        /// message is the one left in errMessage.
        /// </summary>
        public override bool CheckOthers(ref string errMessage)
        {
            return CheckNameColumnNoEmpty(ref errMessage)
                && CheckNameAndEvaluationNoRepeat(ref errMessage)
                && CheckSizeColumnNoEmpty(ref errMessage);
        }

        /// <summary>
        /// Normalizes and validates one "width x height" size. For example, "400*600" becomes
        /// "400x600", which gives width 400 and height 600 and passes. An empty value passes here.
        /// </summary>
        public bool CheckSize(ref string strValue, ref string errMsg, int rowIndex = -1, string columnsName = "")
        {
            if (string.IsNullOrEmpty(strValue))
                return true;

            string Str_value = strValue;
            // When the normalized text differs and both a row and a column are given, the new text
            // is written back, because Execute later splits sizes on 'x'.
            strValue = strValue.Replace('*', 'x').Replace('X', 'x');
            if (rowIndex != -1 && !columnsName.Equals("") && !Str_value.Equals(strValue))
            {
                _table.Rows[rowIndex][columnsName] = strValue;
            }

            int indexofX = strValue.IndexOf('x');
            // At least one character must come before the first 'x', so "x400" and "400" both
            // fail.
            if (indexofX > 0)
            {

                string strWidth = strValue.Substring(0, indexofX);
                string strHeight = strValue.Substring(indexofX + 1);

                int width, height;
                // Everything after the first 'x' must parse as an integer, so "400x600x700" fails;
                // each side must lie between 100 and 50000 inclusive.
                if (!int.TryParse(strWidth, out width) || !int.TryParse(strHeight, out height))
                {
                    errMsg = "截面尺寸格式不符合要求";
                    return false;
                }
                else if (width < 100 || height < 100 || width > 50000 || height > 50000)
                {
                    errMsg = "截面尺寸格式不符合要求";
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Revit calls this when it processes the event raised in Finish. If LoadTemplateFamily
        /// returns false, the transaction commits with no types changed.
        /// </summary>
        public void Execute(UIApplication app)
        {
            Transaction trans = new Transaction(document, "按构件绘制梁");
            FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();
            failOpt.SetFailuresPreprocessor(new MyFailuresPreprocessor());
            trans.SetFailureHandlingOptions(failOpt);
            try
            {
                trans.Start();
                //加载结构柱
                if (FamilyTool.LoadTemplateFamily(document, "结构柱", "HY_结构柱"))
                {
                    int indexOfName = GetColumnIndexByTitle("构件名称");
                    int indexOfSize = GetColumnIndexByTitle("截面尺寸(bxh)");
                    int indexOfES = GetColumnIndexByTitle("标高范围");
                    // Keyed by "name_size". For example, rows ("KZ1", "400x600", "0~3") and
                    // ("KZ1", "400x600", "3~6") give the key "KZ1_400x600" with the list ["0~3",
                    // "3~6"].
                    Dictionary<string, List<string>> typeDic = new Dictionary<string, List<string>>();

                    for (int i = 0; i < _table.Rows.Count; i++)
                    {
                        DataRow dr = _table.Rows[i];
                        if (dr != null)
                        {
                            string name = dr[indexOfName].ToString();
                            string size = dr[indexOfSize].ToString();
                            string es = dr[indexOfES].ToString();
                            string typeKey = name + "_" + size;
                            if (!typeDic.ContainsKey(typeKey))
                            {
                                typeDic[typeKey] = new List<string>() { es };
                            }
                            else
                            {
                                typeDic[typeKey].Add(es);
                            }
                        }
                    }
                    // Collapses each key's list to a single range, so typeDic[key][0] below is the
                    // merged range.
                    GetElevationScope(typeDic);

                    foreach (string key in typeDic.Keys)
                    {
                        // Width is the text before 'x' in the size part of the key, and height the
                        // text after it; both are parsed as double and passed through mmToRevit.
                        string width = key.Split('_')[1].Split('x')[0];
                        string height = key.Split('_')[1].Split('x')[1];
                        // The type name is the key itself, such as "KZ1_400x600", so rows with the
                        // same name and size share one type.
                        FamilySymbol familySymbol = FamilyTool.GetFamilySymbol(document, "结构柱", "HY_结构柱", key, true);
                        RevitParameterOperator.SetElementParameterValue(familySymbol, "柱宽", MathTool.mmToRevit(double.Parse(width)));
                        RevitParameterOperator.SetElementParameterValue(familySymbol, "柱高", MathTool.mmToRevit(double.Parse(height)));
                        RevitParameterOperator.SetElementParameterValue(familySymbol, "标高范围", typeDic[key][0]);

                    }

                }
                trans.Commit();
            }
            catch (Exception ex)
            {
                // Any error, including a bad size or elevation string, discards all types created
                // so far; the exception message is shown to the user.
                if (trans.GetStatus() == TransactionStatus.Started)
                {
                    trans.RollBack();
                }
                TaskDialog.Show(GetTitle(), ex.Message);
            }
        }

        /// <summary>
        /// Replaces each key's list with one "min~max" range holding the smallest start and largest
        /// end, compared with a 0.001 tolerance. For example, ["3~6", "-1~2"] becomes "-1~6". Gaps
        /// are not kept: ["0~3", "6~9"] becomes "0~9". Text that fails to parse throws, and Execute
        /// catches it and rolls back. Only the list contents change, never the dictionary's keys,
        /// so iterating Keys stays valid.
        /// </summary>
        private void GetElevationScope(Dictionary<string, List<string>> typeDic)
        {
            foreach (string key in typeDic.Keys)
            {
                List<string> valueLst = typeDic[key];
                double minElevation = double.Parse(valueLst[0].Split('~')[0]);
                double maxElevation = double.Parse(valueLst[0].Split('~')[1]);
                for (int i = 1; i < valueLst.Count; i++)
                {
                    double tMinElevation = double.Parse(valueLst[i].Split('~')[0]);
                    double tMaxElevation = double.Parse(valueLst[i].Split('~')[1]);
                    minElevation = MathCalcFunc.CompareValue(minElevation, tMinElevation, 0.001) > 0 ? tMinElevation : minElevation;
                    maxElevation = MathCalcFunc.CompareValue(maxElevation, tMaxElevation, 0.001) > 0 ? maxElevation : tMaxElevation;
                }
                typeDic[key].Clear();
                typeDic[key].Add(minElevation + "~" + maxElevation);
            }
        }

        /// <summary>
        /// Returns true once the event is queued. Execute runs later, and its outcome is shown only
        /// by its own dialog. When the document is null, the event is not raised.
        /// </summary>
        public override bool Finish()
        {
            if (document == null)
                return false;
            externalEvent.Raise();
            return true;
        }

        /// <summary>
        /// Name reported to Revit for this external event handler.
        /// </summary>
        public string GetName()
        {
            return nameof(CadColumnSheetDistinguishViewModel);
        }

        public override string GetTitle()
        {
            return "构造柱表格识别";
        }

        /// <summary>
        /// Adds the three titles the user can assign to grid columns, after the base entries.
        /// </summary>
        public override void InitViewData()
        {
            base.InitViewData();
            _dropDownList.Add("构件名称");
            _dropDownList.Add("标高范围");
            _dropDownList.Add("截面尺寸(bxh)");
        }

        /// <summary>
        /// Per-cell check. The base check runs first, then cells under a blank or "无效列" title are
        /// accepted. Because valueStr is passed by ref, the caller receives the normalized text.
        /// The errMsg values are dropped; only pass or fail is returned.
        /// </summary>
        protected override bool CheckCellMain(string title, ref string valueStr, int rowIndex = -1, bool nowShow = true, string columnsName = "")
        {
            bool checkResult = base.CheckCellMain(title, ref valueStr, rowIndex, nowShow, columnsName);

            if (checkResult)
            {

                if (string.IsNullOrEmpty(title) || title.Equals("无效列"))
                {
                    checkResult = true;
                }
                else if (title.Equals("标高范围"))
                {
                    string errMsg = null;
                    checkResult = CheckElevation(ref valueStr, ref errMsg);
                }
                else if (title.Equals("截面尺寸(bxh)"))
                {
                    string errMsg = null;
                    checkResult = CheckSize(ref valueStr, ref errMsg, rowIndex, columnsName);
                }
            }
            return checkResult;
        }

        /// <summary>
        /// Maps each target title to header texts that may appear in the sheet for that column. Its
        /// keys match GetNecessaryTitles.
        /// </summary>
        protected override Dictionary<string, List<string>> GetLabelSamples()
        {
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
            List<string> columnNameSampleList = new List<string>();
            columnNameSampleList.Add("构件名称");
            dic.Add("构件名称", columnNameSampleList);
            List<string> elevationSampleList = new List<string>();
            elevationSampleList.Add("柱号");
            elevationSampleList.Add("标高范围");
            elevationSampleList.Add("标高(m)");
            dic.Add("标高范围", elevationSampleList);
            List<string> sizeSampleList = new List<string>();
            sizeSampleList.Add("柱编号");
            sizeSampleList.Add("类型编号");
            sizeSampleList.Add("截面尺寸(bxh)");
            sizeSampleList.Add("截面尺寸");
            dic.Add("截面尺寸(bxh)", sizeSampleList);
            return dic;
        }

        /// <summary>
        /// Returns the first and last rows as text. A one-row table gives one list, and an empty
        /// table gives an empty list.
        /// </summary>
        protected override List<List<string>> GetMatchingRows()
        {
            List<List<string>> lst = new List<List<string>>();

            DataRow row;
            int i, length;
            List<string> values;
            if (_table.Rows.Count > 0)
            {
                row = _table.Rows[0];
                values = new List<string>();
                length = row.ItemArray.Length;
                for (i = 0; i < length; i++)
                {
                    values.Add(row[i].ToString());
                }
                lst.Add(values);

                if (_table.Rows.Count > 1)
                {
                    row = _table.Rows[_table.Rows.Count - 1];
                    values = new List<string>();
                    length = row.ItemArray.Length;
                    for (i = 0; i < length; i++)
                    {
                        values.Add(row[i].ToString());
                    }
                    lst.Add(values);
                }
            }

            return lst;
        }

        protected override List<string> GetNecessaryTitles()
        {
            return new List<string>() { "构件名称", "标高范围", "截面尺寸(bxh)" };
        }

        /// <summary>
        /// Validates a "start~end" elevation range split at the first '~', which may be neither the
        /// first nor the last character. Both parts must parse as double. After RoundTo, start must
        /// be below end, end may not exceed 500, and start may not fall below -100, all compared
        /// with a 0.001 tolerance. Text such as "1~2~3" fails because "2~3" does not parse.
        /// </summary>
        private bool CheckElevation(ref string strValue, ref string errMsg)
        {
            if (string.IsNullOrEmpty(strValue))
            {
                errMsg = "标高范围不能为空";
                return false;
            }

            int indesOfSquiggle = strValue.IndexOf('~');

            if (indesOfSquiggle <= 0 || indesOfSquiggle == strValue.Length - 1)
            {
                errMsg = "标高范围格式不符合要求";
                return false;
            }

            string strStart = strValue.Substring(0, indesOfSquiggle);
            string strEnd = strValue.Substring(indesOfSquiggle + 1);
            double startD, endD;

            if (!double.TryParse(strStart, out startD))
            {
                errMsg = "标高范围起始值格式不符合要求";
                return false;
            }
            if (!double.TryParse(strEnd, out endD))
            {
                errMsg = "标高范围终止值格式不符合要求";
                return false;
            }
            startD = MathCalcFunc.RoundTo(startD, -3);
            endD = MathCalcFunc.RoundTo(endD, -3);
            if (MathCalcFunc.CompareValue(startD, endD, 0.001) >= 0)
            {
                errMsg = "标高范围起始值应小于终止值";
                return false;
            }

            if (MathCalcFunc.CompareValue(endD, 500, 0.001) > 0)
            {
                errMsg = "标高范围结束值不能大于500";
                return false;
            }
            if (MathCalcFunc.CompareValue(startD, -100, 0.001) < 0)
            {
                errMsg = "标高范围起始值不能小于-100";
                return false;
            }
            // Rebuilds the text from the numbers using default double formatting, so trailing
            // zeros from input such as "3.600" are not kept.
            strValue = startD + "~" + endD;
            return true;
        }
        /// <summary>
        /// Checks every row of one column and collects the failing indices. Cells are read with "as
        /// string", so a non-string cell becomes null and fails as empty. The normalized text is
        /// not written back here; only pass or fail is used.
        /// </summary>
        private bool CheckElevationColumn(int colIndex, ref List<int> errRowIndexList)
        {
            string errMsg = string.Empty;
            errRowIndexList.Clear();
            for (int i = 0; i <= _table.Rows.Count - 1; i++)
            {
                string valueStr = (_table.Rows[i][colIndex]) as string;
                if (!CheckElevation(ref valueStr, ref errMsg))
                {
                    errRowIndexList.Add(i);
                }
            }
            return errRowIndexList.Count == 0;
        }

        /// <summary>
        /// Replaces the full-width "ｘ" and the "×" sign with 'x' and writes the result back.
        /// CheckSize then gets the row and column name, so its '*' and 'X' replacements are stored
        /// too.
        /// </summary>
        private bool CheckSizeColumn(int colIndex, ref List<int> errRowIndexList)
        {
            string errMsg = string.Empty;
            errRowIndexList.Clear();
            for (int i = 0; i <= _table.Rows.Count - 1; i++)
            {
                DataRow dataRow = _table.Rows[i];
                string valueStr = (dataRow[colIndex]) as string;

                //全角x替换为半角x
                valueStr = valueStr.Replace("ｘ", "x");
                valueStr = valueStr.Replace("×", "x");
                // Written back for every row, including rows that go on to fail CheckSize.
                dataRow[colIndex] = valueStr;

                if (!CheckSize(ref valueStr, ref errMsg, i, _table.Columns[colIndex].ColumnName))
                {
                    errRowIndexList.Add(i);
                }
            }

            return errRowIndexList.Count == 0;
        }
    }

}
