/*
 * Holds a grid of strings read from a drawing sheet so it can be reviewed, edited and checked
 * before import. InitFromSheetData copies the row and column counts and stores the cells as one
 * flat row-major list. InitViewData then builds the DataTable behind DataView, with one
 * placeholder-captioned column per sheet column and one row per sheet row. The editing methods
 * insert and delete columns and rows, and the column methods keep columnHeaderCaptions in step
 * with _table.Columns by position. Find and replace walk the table row by row, and ReplaceAll
 * raises AfterReplace for each changed cell. The validation and lookup hooks accept everything or
 * return null here, and derived view models override them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.ModBIM.CivilModel.AppAddin.Interface;
using Sollanix.ModBIM.CivilModel.Utils;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using System.Collections.ObjectModel;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel {
    /// <summary>
    /// 表单识别View基类
    /// </summary>
    public class CADSheetDistinguishViewBase : DevBaseViewModel, ICadSheetDistinguishView {
        #region private字段

        /// <summary>
        /// 查找值集合
        /// </summary>
        private static ObservableCollection<string> _findCollection = new ObservableCollection<string>();

        /// <summary>
        /// 替换值集合
        /// </summary>
        private static ObservableCollection<string> _replaceCollection = new ObservableCollection<string>();

        /// <summary>
        /// InitViewData, InsertColumn and DeleteColumns change this list together with
        /// _table.Columns at the same positions, so entry i is read as the caption of column i.
        /// </summary>
        private ObservableCollection<string> columnHeaderCaptions;

        /// <summary>
        /// 当前列数
        /// </summary>
        private int _colCount;

        /// <summary>
        /// 列序号
        /// </summary>
        protected int _columnIndex;

        /// <summary>
        /// 下拉框的列表
        /// </summary>
        protected List<string> _dropDownList;

        /// <summary>
        /// 数据集
        /// </summary>
        protected DataSet _ds;

        /// <summary>
        /// 表里包含的字符串列表
        /// </summary>
        protected List<string> _sheetTableTextList;

        /// <summary>
        /// 表格
        /// </summary>
        protected DataTable _table;

        /// <summary>
        /// Document
        /// </summary>
        protected Document document;

        /// <summary>
        /// UIApp
        /// </summary>
        protected UIApplication uiApplication;

        /// <summary>
        /// 表格数据行数
        /// </summary>
        private int _rowCount;

        #endregion private字段

        #region 构造函数

        /// <summary>
        /// ActiveUIDocument is dereferenced immediately, so a document must be open in the UI when
        /// this view model is built.
        /// </summary>
        public CADSheetDistinguishViewBase(UIApplication uiApp) {
            uiApplication = uiApp;
            document = uiApp.ActiveUIDocument.Document;
            _sheetTableTextList = new List<string>();
            _ds = new DataSet();
            _table = new DataTable();

            // The table goes into the DataSet so that DataView and InitViewData, which both go
            // through _ds.Tables[0], reach this same _table instance.
            _ds.Tables.Add(_table);
            _dropDownList = new List<string>();

            columnHeaderCaptions = new ObservableCollection<string>();
        }

        #endregion 构造函数

        #region 激发事件

        /// <summary>
        /// 代码替换后事件
        /// </summary>
        public event AfterReplaceEvent AfterReplace;

        /// <summary>
        /// 替换后事件委托
        /// </summary>
        public delegate void AfterReplaceEvent(int rowIndex, int colIndex);

        #endregion 激发事件

        #region 静态的替换查找替换值的集合

        /// <summary>
        /// 查找值集合
        /// </summary>
        public static ObservableCollection<string> FindCollection {
            // The backing field is static, so the find history is shared by every instance of this
            // class and its subclasses for the life of the process.
            get => _findCollection;
            set => _findCollection = value;
        }

        /// <summary>
        /// 替换值集合
        /// </summary>
        public static ObservableCollection<string> ReplaceCollection {
            // Static like the find list, so replace history is also shared across all instances.
            get => _replaceCollection;
            set => _replaceCollection = value;
        }

        #endregion 静态的替换查找替换值的集合

        #region 属性

        /// <summary>
        /// 当前列数
        /// </summary>
        public int ColCount {
            get => _colCount;
            set {
                // Returning early on an equal value stops the grid from receiving a change
                // notification that changes nothing.
                if (_colCount == value) return;

                _colCount = value;
                RaisePropertyChanged(nameof(ColCount));
            }
        }

        /// <summary>
        /// 列标题列表
        /// </summary>
        public ObservableCollection<string> ColumnHeaderCaptions {
            get => columnHeaderCaptions;
            set {
                // This is a reference comparison, so assigning a different collection with the
                // same contents still raises the notification.
                if (columnHeaderCaptions == value) {
                    return;
                }

                columnHeaderCaptions = value;
                RaisePropertyChanged(nameof(ColumnHeaderCaptions));
            }
        }

        /// <summary>
        /// 当前数据节数数量
        /// </summary>
        public int CurDataCount {
            // Counts the rows now in the editable table, including inserted and excluding deleted
            // rows, unlike RowCount, which keeps the size read from the sheet.
            get => _table.Rows.Count;
        }

        /// <summary>
        /// DataView
        /// </summary>
        public DataView DataView {
            // The grid binds to this view, but the other methods index _table.Rows directly, so
            // their row indices follow table order rather than any sort applied in the view.
            get => _ds.Tables[0].DefaultView;
        }

        /// <summary>
        /// 下拉框的列表
        /// </summary>
        public List<string> DropDownList {
            get => _dropDownList;
            set {
                // Reference comparison again: only assigning a different list instance notifies.
                if (_dropDownList == value) return;

                _dropDownList = value;
                RaisePropertyChanged(nameof(DropDownList));
            }
        }

        /// <summary>
        /// 表格行数
        /// </summary>
        public int RowCount {
            get => _rowCount;
            set {
                if (_rowCount == value) return;

                _rowCount = value;
                RaisePropertyChanged(nameof(RowCount));
            }
        }

        /// <summary>
        /// 表格包含的字符串列表
        /// </summary>
        public List<string> SheetTableTextList {
            // Row-major flat list, so cell (r, c) sits at r * ColCount + c, as used by
            // InitViewData and GetItemByIndex.
            get => _sheetTableTextList;
        }

        #endregion 属性

        #region 方法

        /// <summary>
        /// 取消
        /// </summary>
        public virtual void Cancel() {
        }

        /// <summary>
        /// 检查节点值是否符合要求
        /// </summary>
        /// <param name="valueStr"></param>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <param name="nowShow"></param>
        /// <returns></returns>
        public bool CheckCell(ref string valueStr, int rowIndex, int colIndex, bool nowShow = true) {
            // An index outside the table's columns skips validation and counts as valid. Otherwise
            // the caption and the generated column name go to CheckCellMain, which may rewrite
            // valueStr through the ref parameter.
            var valid = true;

            var title = string.Empty;
            var colName = string.Empty;
            // With 3 columns, only indices 0 to 2 are checked; -1 or 3 return true untouched.
            if (colIndex > -1 && colIndex <= _table.Columns.Count - 1) {
                title = _table.Columns[colIndex].Caption;
                colName = _table.Columns[colIndex].ColumnName;
                valid = CheckCellMain(title, ref valueStr, rowIndex, nowShow, colName);
            }

            return valid;
        }

        /// <summary>
        /// 检查列名称
        /// </summary>
        /// <param name="colIndex">列索引</param>
        /// <param name="colTitle">列标题</param>
        /// <param name="setIfValid">如果有效则赋值数据集</param>
        /// <returns>列名有效返回true,否则返回false</returns>
        public bool CheckColName(int colIndex, string colTitle, bool setIfValid = true) {
            // An empty or null title is accepted without changing any caption.
            if (string.IsNullOrEmpty(colTitle))
                return true;
            // The placeholder may repeat across many columns, so it skips the duplicate test. Any
            // other title is compared case-insensitively with every other column's caption, so
            // "Width" is rejected when another column is captioned "WIDTH".
            if (!colTitle.Equals("[空白]")) {
                for (var index = 0; index < _table.Columns.Count; index++) {
                    if (index != colIndex) {
                        var col = _table.Columns[index];
                        if (colTitle.Equals(col.Caption, StringComparison.OrdinalIgnoreCase)) {
                            DXMessageBox.Show(@"标题" + colTitle + @"已经存在,请重新填写!", @"提示",
                                MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            return false;
                        }
                    }
                }
            }
            // Only the DataColumn caption changes here; columnHeaderCaptions is left as it is.
            if (setIfValid && colIndex >= 0 && colIndex < _table.Columns.Count)
                _table.Columns[colIndex].Caption = colTitle;

            return true;
        }

        /// <summary>
        /// 检查当期的列中的信息是否正确
        /// </summary>
        /// <param name="colIndex">当前列索引</param>
        /// <param name="oldTitle">列标题</param>
        /// <param name="newTitle">要修改的列标题（没修改为空或的就等于原标题）</param>
        /// <param name="errRowIndexList">当前列错误的列索引</param>
        /// <param name="showMsg">是否弹出消息框（批量检查时为false）</param>
        /// <returns></returns>
        public virtual bool CheckCurColumn(int colIndex, string oldTitle, string newTitle,
                                           ref List<int> errRowIndexList, bool showMsg = true) {
            // The base accepts every column and leaves errRowIndexList unchanged.
            return true;
        }

        /// <summary>
        /// 检查所必须的列
        /// </summary>
        /// <returns></returns>
        public bool CheckNecessaryTitle() {
            var presetTitles = GetNecessaryTitles();
            //只有当预设标题不为空时才检查
            if (presetTitles != null) {
                var curTitles = new List<string>();
                // Empty captions are skipped. The later Contains test is an exact, case-sensitive
                // match against these captions.
                foreach (DataColumn curColumn in _table.Columns) {
                    if (curColumn != null && !string.IsNullOrEmpty(curColumn.Caption))
                        curTitles.Add(curColumn.Caption);
                }

                foreach (var presetTitle in presetTitles) {
                    if (!curTitles.Contains(presetTitle)) {
                        // The sheet title is upper-cased and stripped of the two suffixes to name
                        // the table. With the base GetTitle, "宽度表" becomes empty, so the message
                        // begins "表缺少必要的列[".
                        var sheetTitle = GetTitle();
                        if (!string.IsNullOrEmpty(sheetTitle)) {
                            sheetTitle = sheetTitle.ToUpper();
                            sheetTitle = sheetTitle.Replace(@"宽度表", string.Empty);
                            sheetTitle = sheetTitle.Replace(@"高度表", string.Empty);
                        }
                        var message = new StringBuilder(sheetTitle + @"表缺少必要的列[");
                        // The message lists every required title, not only the missing one, and
                        // the method stops at the first missing title it finds.
                        for (var i = 0; i < presetTitles.Count; i++) {
                            if (i != 0)
                                message.Append(@",");
                            message.Append(presetTitles[i]);
                        }
                        message.Append("]!");
                        DXMessageBox.Show(message.ToString(),
                                          "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 检查其他内容
        /// </summary>
        /// <param name="errMessage"></param>
        /// <returns></returns>
        public virtual bool CheckOthers(ref string errMessage) {
            // The base has no extra checks and leaves errMessage as passed.
            return true;
        }

        /// <summary>
        /// 当导入图纸信息前清除错误信息
        /// </summary>
        public virtual void ClearErrorInfo() {
        }

        /// <summary>
        /// 删除列
        /// </summary>
        /// <param name="selIndexList"></param>
        public void DeleteColumns(List<int> selIndexList) {
            // Builds an ascending copy of the selected indices by insertion. For example, [2, 0,
            // 5] becomes [2], then [0, 2], then [0, 2, 5].
            var indexList = new List<int>();
            foreach (var index in selIndexList)
                if (indexList.Count == 0){
                    indexList.Add(index);
                } else {
                    for (var i = 0; i < indexList.Count; i++) {
                        if (indexList[i] > index) {
                            indexList.Insert(i, index);
                            break;
                        } else if (indexList[i] < index && i == indexList.Count - 1) {
                            indexList.Add(index);
                            break;
                        }
                    }
                }
            //必须从尾部开始删除
            for (var i = indexList.Count - 1; i > -1; i--)
            {
                // Removing the highest index first keeps the lower indices valid. With [0, 2, 5],
                // removing 0 first would shift the old column 5 to position 4.
                _table.Columns.RemoveAt(indexList[i]);
                // The caption entry is removed at the same position so the list stays aligned with
                // the remaining columns.
                columnHeaderCaptions.RemoveAt(indexList[i]);
            }
        }

        /// <summary>
        /// 删除行
        /// </summary>
        /// <param name="selectedObjects"></param>
        public void DeleteRows(List<object> selectedObjects) {
            // Items that are not DataRowView are ignored. Each matched row is removed from _table
            // itself rather than only from the view.
            foreach (var selectedObject in selectedObjects)
                if (selectedObject is DataRowView rowView)
                    _table.Rows.Remove(rowView.Row);
        }

        /// <summary>
        /// 查找下一个出现值
        /// </summary>
        /// <param name="findStr"></param>
        /// <param name="aRowIndex"></param>
        /// <param name="aColIndex"></param>
        /// <returns></returns>
        public bool FindNext(string findStr, ref int aRowIndex, ref int aColIndex) {
            // Reports the next cell, scanning forward, whose text contains findStr, using the
            // case-sensitive IndexOf overload. On a miss it returns false and leaves both ref
            // indices as passed.
            var hasFinded = false;
            int curPos;
            // The search resumes one column after the last hit on the start row. A negative column
            // index starts that row at column 0.
            if (aColIndex >= 0)
                curPos = aColIndex + 1;

            else
                curPos = 0;

            // A null or empty search string returns false at once.
            if (!string.IsNullOrEmpty(findStr)) {
                // The search does not wrap back to the top. From (2, 3) in a 5-column table it
                // checks row 2 columns 4 only, then every column of rows 3 onward.
                for (var rowInd = aRowIndex; rowInd <= _table.Rows.Count - 1; rowInd++) {
                    var row = _table.Rows[rowInd];
                    for (var colInd = curPos; colInd <= row.ItemArray.Length - 1; colInd++)
                        if (row[colInd].ToString().IndexOf(findStr) > -1) {
                            aRowIndex = rowInd;
                            aColIndex = colInd;
                            hasFinded = true;
                            break;
                        }
                    // Every row after the first is scanned from column 0.
                    curPos = 0;
                    if (hasFinded)
                        break;
                }
            }

            return hasFinded;
        }

        /// <summary>
        /// 完成
        /// </summary>
        /// <returns></returns>
        public virtual bool Finish() {
            // The base always reports a successful finish.
            return true;
        }

        /// <summary>
        /// 完成
        /// </summary>
        public virtual void Finished() {
        }

        /// <summary>
        /// 通过指定名称获取源数组的标题
        /// </summary>
        /// <param name="columnName"></param>
        public string GetColumnHeaderCaptionByColumnName(string columnName) {
            // Looks the column up by its generated ColumnName, such as "Column3", not by caption.
            // An empty or unknown name yields the placeholder.
            var result = "[空白]";

            var dv = DataView;
            var dt = dv?.Table;
            if (!string.IsNullOrEmpty(columnName) && dt != null) {
                var dc = dt.Columns[columnName];
                if (dc != null)
                    result = dc.Caption;
            }

            return result;
        }

        /// <summary>
        /// 获取当前的表头
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<string> GetColumnHeaderCaptions() {
            // Returns the live collection, so changes made by the caller act on this view model's
            // captions.
            return columnHeaderCaptions;
        }

        /// <summary>
        /// 获取指定列的列标题
        /// </summary>
        /// <param name="colIndex">列索引</param>
        /// <returns></returns>
        public string GetColumnTitle(int colIndex) {
            // An out-of-range index gives an empty string, which differs from the placeholder
            // caption of an unnamed column.
            if (colIndex < 0 || colIndex > _table.Columns.Count - 1)
                return string.Empty;

            return _table.Columns[colIndex].Caption;
        }

        /// <summary>
        /// 获取匹配的列标题
        /// </summary>
        /// <returns></returns>
        public List<string> GetMatchedTitles() {
            // Flattens the label-to-samples map into one entry per sample value. For example,
            // {"宽度": ["B", "W"]} yields two entries both labelled "宽度". Each candidate row from
            // GetMatchingRows is then matched in turn.
            List<string> result = null;
            var labelSamples = GetLabelSamples();
            var compareStrings = GetMatchingRows();
            if (labelSamples != null && labelSamples.Count > 0 && compareStrings != null && compareStrings.Count > 0){
                var stringSample = new List<StringSampleData>();
                foreach (var labelSample in labelSamples)
                    foreach (var sampleValue in labelSample.Value){
                        var stringSampleData = new StringSampleData{
                            Label = labelSample.Key,
                            SampleValue = sampleValue
                        };
                        stringSample.Add(stringSampleData);
                    }
                var sampleList = new List<string>();
                for (var i = 0; i < compareStrings.Count; i++){
                    // One buffer is reused, so it is cleared before each candidate row's strings
                    // are copied in.
                    sampleList.Clear();
                    sampleList.AddRange(compareStrings[i]);
                    result = StringMatch.Instance.MatchStrings(sampleList,
                        stringSample);
                    // The first row whose result holds at least one non-empty, non-placeholder
                    // label ends the search. If no row qualifies, the last row's result is
                    // returned, and null is returned when either source is null or empty.
                    var foundFlag = false;
                    if (result != null && result.Count > 0)
                        foreach (var r in result){
                            if (!string.IsNullOrEmpty(r) && !r.Equals(@"[空白]")){
                                foundFlag = true;
                                break;
                            }
                        }
                    if (foundFlag)
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取表单的标题
        /// </summary>
        /// <returns></returns>
        public virtual string GetTitle() {
            // The base title; CheckNecessaryTitle strips this suffix when naming the table.
            return @"宽度表";
        }

        /// <summary>
        /// 初始化某些参数
        /// </summary>
        public void InitFromSheetData(SheetData data) {
            // Null data is ignored and the earlier text list and counts are kept. The setters
            // notify the grid of the new sizes.
            if (data != null) {
                _sheetTableTextList.Clear();
                RowCount = data.RowCount;
                ColCount = data.ColCount;
                // Cells are read in row-major order, so cell (i, j) lands at index i * ColCount +
                // j.
                for (var i = 0; i < data.RowCount; i++)
                    for (var j = 0; j < data.ColCount; j++)
                        _sheetTableTextList.Add(data.GetItemByIndex(i, j));
            }
        }

        /// <summary>
        /// 读取显示数据
        /// </summary>
        public virtual void InitViewData() {
            // Clear removes the rows; existing columns stay, and the loop below appends new ones.
            _ds.Tables[0].Clear();
            if (_sheetTableTextList.Count > 0){
                // One column is made per sheet column, named from the running counter, for example
                // Column0, Column1 and Column2 when it starts at 0. Each gets the placeholder
                // caption until the user assigns a title.
                for (var index = 1; index <= ColCount; index++){
                    var curCol = new DataColumn(GenerateColumnName());
                    curCol.Caption = @"[空白]";
                    _table.Columns.Add(curCol);
                    columnHeaderCaptions.Add(curCol.Caption);
                }
                for (var i = 0; i <= RowCount - 1; i++){
                    // Each row is filled from the flat list. With ColCount 3, cell (1, 2) comes
                    // from index 5.
                    var curRow = _table.NewRow();
                    for (var j = 0; j <= ColCount - 1; j++)
                        curRow[j] = _sheetTableTextList[i * ColCount + j];
                    _table.Rows.Add(curRow);
                }
            }
            // The placeholder is added to the drop-down list even when there was no sheet data.
            // Adding to the list raises no property change.
            DropDownList.Add(@"[空白]");
        }

        /// <summary>
        /// 插入列
        /// </summary>
        /// <returns></returns>
        public string InsertColumn(int index = -1) {
            // The column is first appended, then moved. The name counter only grows here, so a new
            // name does not match a column deleted earlier.
            var columnName = GenerateColumnName();
            var newColumn = _table.Columns.Add(columnName);
            newColumn.Caption = @"[空白]";
            // Count already includes the new column. With 4 columns, InsertColumn(1) adds a fifth
            // column, moves it to position 1 and inserts its caption at index 1. An index of -1 or
            // past the end leaves it last.
            if (index >= 0 && index < _table.Columns.Count) {
                newColumn.SetOrdinal(index);
                // The caption list gets the new entry at the same position. An appended column
                // gets its caption entry at the end.
                columnHeaderCaptions.Insert(index, newColumn.Caption);
            } else {
                columnHeaderCaptions.Add(newColumn.Caption);
            }
            return columnName;
        }

        /// <summary>
        /// 插入行
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public int InsertRow(int index = -1) {
            // Every cell is set to an empty string rather than left as DBNull.
            var newRow = _table.NewRow();

            for (var i = 0; i < _table.Columns.Count; i++)
                newRow[i] = string.Empty;

            // -1 appends the row and returns the new last index. Other values insert at that
            // position and return the index as passed.
            if (index == -1) {
                _table.Rows.Add(newRow);
                return _table.Rows.Count - 1;
            } else {
                _table.Rows.InsertAt(newRow, index);
                return index;
            }
        }

        /// <summary>
        /// 替换
        /// </summary>
        /// <param name="oldStr"></param>
        /// <param name="newStr"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        public void Replace(string oldStr, string newStr, int row, int col) {
            // Cells in read-only columns are skipped silently. String.Replace changes every
            // occurrence in the cell and throws when oldStr is null or empty.
            var colTitle = _table.Columns[col].Caption;
            if (CheckColumnReadOnly(colTitle, col)) return;

            var curRow = _table.Rows[row];
            var newVal = curRow[col].ToString().Replace(oldStr, newStr);
            // The write happens only when the text changed. CheckCell may rewrite newVal first,
            // and the cell is written whatever CheckCell returns. Unlike ReplaceAll, no
            // AfterReplace event is raised here.
            if (!curRow[col].Equals(newVal)){
                CheckCell(ref newVal, row, col, false);
                curRow[col] = newVal;
            }
        }

        /// <summary>
        /// 查找并替换符合要求的替换掉
        /// </summary>
        /// <param name="oldStr"></param>
        /// <param name="newStr"></param>
        public int ReplaceAll(string oldStr, string newStr) {
            // Returns the number of cells changed, not the number of occurrences. Replacing "A" in
            // cells "AA", "B" and "A" gives 2.
            var changed = 0;
            for (var i = 0; i <= _table.Rows.Count - 1; i++){
                var curRow = _table.Rows[i];
                for (var j = 0; j <= curRow.ItemArray.Length - 1; j++){
                    var colTitle = _table.Columns[j].Caption;
                    if (CheckColumnReadOnly(colTitle, j)) continue;
                    var newVal = curRow[j].ToString().Replace(oldStr, newStr);

                    if (!curRow[j].Equals(newVal)) {
                        CheckCell(ref newVal, i, j, false);
                        curRow[j] = newVal;
                        // Subscribers are told about each cell after its new value is stored.
                        if (AfterReplace != null)
                            AfterReplace(i, j);
                        changed++;
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// 检查列是否只读
        /// </summary>
        /// <param name="title"></param>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        public virtual bool CheckColumnReadOnly(string title, int colIndex) {
            // The base treats no column as read-only.
            return false;
        }
        #endregion 方法

        #region 保护方法

        /// <summary>
        /// 检查当期单元格的信息是否正确
        /// </summary>
        /// <param name="title"></param>
        /// <param name="valueStr"></param>
        /// <param name="rowIndex"></param>
        /// <param name="nowShow"></param>
        /// <param name="columnsName"></param>
        /// <returns></returns>
        protected virtual bool CheckCellMain(string title, ref string valueStr, int rowIndex = -1, bool nowShow = true,
                                             string columnsName = "") {
            // The base accepts any value and leaves valueStr unchanged.
            return true;
        }

        /// <summary>
        /// 获取包含匹配字符串的行数据
        /// </summary>
        /// <returns></returns>
        protected virtual List<List<string>> GetMatchingRows() {
            // Null here makes GetMatchedTitles return null.
            return null;
        }

        /// <summary>
        /// 检查当前列的值是否唯一
        /// </summary>
        /// <param name="curRowIndex"></param>
        /// <param name="colIndex"></param>
        /// <param name="nowShow"></param>
        /// <param name="newVal"></param>
        /// <returns></returns>
        protected bool CheckColumnValueUnique(int curRowIndex, int colIndex, bool nowShow = true, string newVal = "") {
            // An out-of-range column counts as not unique. A non-empty newVal is tested in place
            // of the stored cell, and curRowIndex must be a valid row when newVal is empty.
            if (colIndex < 0 || colIndex >= _table.Columns.Count) return false;

            var curVal = string.IsNullOrEmpty(newVal) ? _table.Rows[curRowIndex][colIndex].ToString() : newVal;

            // An empty value counts as unique, and empty cells in other rows are ignored below.
            if (string.IsNullOrEmpty(curVal)) return true;

            for (var i = 0; i < _table.Rows.Count; i++) {
                if (i != curRowIndex) {
                    var newVal1 = _table.Rows[i][colIndex].ToString();
                    // The comparison ignores case, so "ab" clashes with "AB" in another row of the
                    // same column. The current row is skipped.
                    if (!string.IsNullOrEmpty(newVal1) &&
                        curVal.Equals(newVal1, StringComparison.OrdinalIgnoreCase)) {
                        if (nowShow) {
                            DXMessageBox.Show(@"标题" + curVal + @"包含非法字符或者已经存在,请更换!", @"提示",
                                MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 自动生成列名称
        /// </summary>
        /// <returns></returns>
        protected string GenerateColumnName() {
            // Names come from a per-instance counter: Column0, Column1 and so on.
            var colName = "Column" + _columnIndex;
            _columnIndex++;
            return colName;
        }

        /// <summary>
        /// 根据列标题获取列索引
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        protected int GetColumnIndexByTitle(string title) {
            // The caption must match exactly, including case. The first matching column wins, and
            // -1 means none matched or the title was empty.
            if (string.IsNullOrEmpty(title))
                return -1;

            var index = -1;

            for (var j = 0; j < _table.Columns.Count; j++)
                //必须完全一样
                if (_table.Columns[j].Caption.Equals(title)) {
                    index = j;
                    break;
                }

            return index;
        }

        /// <summary>
        /// 通过行列索引获取内容(从0开始)
        /// </summary>
        /// <param name="aRowIndex"></param>
        /// <param name="aColIndex"></param>
        /// <returns></returns>
        protected string GetItemByIndex(int aRowIndex, int aColIndex) {
            // Reads the raw sheet text, not the edited table. With ColCount 4, (2, 1) maps to
            // index 9, and a position outside the list gives an empty string.
            var curVal = string.Empty;
            var pos = aRowIndex * ColCount + aColIndex;
            if (pos >= 0 && pos <= _sheetTableTextList.Count - 1)
                curVal = _sheetTableTextList[pos];

            return curVal;
        }

        /// <summary>
        /// 获取所必须要的列的标题
        /// </summary>
        /// <returns></returns>
        protected virtual List<string> GetNecessaryTitles() {
            // Null here means CheckNecessaryTitle requires no columns.
            return null;
        }

        /// <summary>
        /// 获取列样本值
        /// </summary>
        /// <returns></returns>
        protected virtual Dictionary<string, List<string>> GetLabelSamples() {
            // Null here means GetMatchedTitles has nothing to match against.
            return null;
        }

        /// <summary>
        /// 通过递进压栈的方式获得不重复的数据
        /// </summary>
        /// <param name="oriName"></param>
        /// <param name="nameList"></param>
        /// <param name="linkStr"></param>
        /// <returns></returns>
        protected string GetUniqueName(string oriName, List<string> nameList, string linkStr) {
            // A name absent from the list is returned unchanged. Otherwise the text before the
            // last linkStr becomes the base and numbers are tried from 1.
            if (nameList == null || nameList.Count == 0 || nameList.IndexOf(oriName) < 0)
                return oriName;

            var newName = oriName;
            var basicName = oriName;
            //开头
            var fti = oriName.LastIndexOf(linkStr, StringComparison.Ordinal);
            // A separator at position 0 or missing keeps the whole name as the base, so "Slab" in
            // the list gives "Slab-1" with linkStr "-".
            if (fti > 0)
                basicName = oriName.Substring(0, fti);

            //从增加一开始
            var index = 1;
            if (nameList.Count > 0) {
                var uniqueFlag = false;
                // The loop tries base + linkStr + n for increasing n until no list entry equals it
                // exactly. For example, "Wall-2" with ["Wall-2", "Wall-1"] tries "Wall-1", then
                // "Wall-2", and returns "Wall-3".
                while (!uniqueFlag) {
                    uniqueFlag = true;
                    newName = basicName + linkStr + index;
                    //在样式集合中寻找和当前这个名称重复的，如果没有重复的则结束小循环
                    foreach (var curName in nameList)
                        if (curName.Equals(newName)) {
                            uniqueFlag = false;
                            index++;
                            break;
                        }
                }
            }

            return newName;
        }

        #endregion 保护方法
    }
}
