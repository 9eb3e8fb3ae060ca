/*
 * Lets the user review and correct a table recognized from a CAD sheet before it is accepted. The
 * constructor hands the recognizer view model to InitCADTableForm, which binds the grid to its
 * DataView, and a header combo box on each column picks that column's caption. Column, row, title
 * and replace actions act on the view model first, then copy its ColumnHeaderCaptions back onto
 * the grid columns by position. The refreshImmediately flag is shared between AutoMatchTitle and
 * the combo handler so that header syncs made during automatic matching fall inside
 * AutoMatchTitle's own data-update block. OK runs the view model's checks and a per-cell error
 * scan before Finish and Finished.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.AppAddin.Helper;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using Control = System.Windows.Controls.Control;
using MessageBox = System.Windows.MessageBox;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View
{
    /// <summary>
    /// CADSheetJQTableRecognizeForm.xaml 的交互逻辑
    /// </summary>
    public partial class CADSheetTableRecognizeForm : Window
    {
        /// <summary>
        /// 批量替换界面
        /// </summary>
        private BatchReplaceForm batchReplaceForm;

        /// <summary>
        /// 表格控件当前单元格列索引
        /// </summary>
        private int curColIndex;

        /// <summary>
        /// 表格控件当前单元格行索引
        /// </summary>
        private int curRowIndex;

        /// <summary>
        /// 电缆表表格识别器
        /// </summary>
        private CADSheetDistinguishViewBase sheetDistinguishView;

        /// <summary>
        /// 是否立即刷新
        /// </summary>
        private bool refreshImmediately;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ptMessage">识别后的表格数据、错误等信息</param>
        public CADSheetTableRecognizeForm(CADSheetDistinguishViewBase ptMessage)
        {
            // InitializeComponent has to come first because dgTable, used by InitCADTableForm and
            // by BatchReplaceForm, is created by it.
            this.InitializeComponent();
            this.sheetDistinguishView = ptMessage;

            this.InitCADTableForm();

            // One batch replace window is built here, sharing the same grid and view model, and is
            // reused on every replace click.
            this.batchReplaceForm = new BatchReplaceForm(this.dgTable, ptMessage);

            ShareFunctions.InitDialogBehavior(this);

            // Set only after setup; AutoMatchTitle turns it off just while it drives the header
            // combo selections.
            this.refreshImmediately = true;
        }

        /// <summary>
        /// 表头列名下拉列表
        /// </summary>
        public List<string> DropDownList
        {
            get { return this.sheetDistinguishView.DropDownList; }
        }

        /// <summary>
        /// 识别的table信息
        /// </summary>
        public CADSheetDistinguishViewBase SheetDistinguishView
        {
            get { return this.sheetDistinguishView; }
            set { this.sheetDistinguishView = value; }
        }

        /// <summary>
        /// 自动匹配表头
        /// </summary>
        private void AutoMatchTitle()
        {
            // Header combos are paired with matched titles by enumeration order: the n-th combo
            // found gets titles[n], and an empty title selects index 0. For example, titles ["",
            // "A"] give the first combo index 0 and the second the item "A".
            if (this.dgTable != null)
            {
                try
                {
                    // With the flag off, each selection change in the combo handler syncs headers
                    // without opening its own BeginDataUpdate, because the call below already
                    // batches all of them.
                    this.refreshImmediately = false;
                    this.dgTable.BeginDataUpdate();
                    List<string> titles = this.sheetDistinguishView.GetMatchedTitles();
                    if (titles != null)
                    {
                        IEnumerable<ComboBoxEdit> comboBoxEdits = DataGridHelper.FindChildren<ComboBoxEdit>(this.dgTable);
                        int idx = 0;
                        foreach (ComboBoxEdit comboBoxEdit in comboBoxEdits)
                        {
                            string title = titles[idx];
                            idx++;
                            if (string.IsNullOrEmpty(title))
                            {
                                comboBoxEdit.SelectedIndex = 0;
                            }
                            else
                            {
                                comboBoxEdit.SelectedItem = title;
                            }
                        }
                    }
                }
                finally
                {
                    // The finally block ends the data update and restores immediate refresh even
                    // if matching throws partway.
                    this.dgTable.EndDataUpdate();
                    this.refreshImmediately = true;
                }
            }
        }

        private void bbtnClearTitle_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.dgTable != null)
            {
                // Selecting index 0 in each combo raises the selection handler once per column;
                // the view model's error info is cleared afterwards.
                IEnumerable<ComboBoxEdit> comboBoxEdits = DataGridHelper.FindChildren<ComboBoxEdit>(this.dgTable);
                foreach (ComboBoxEdit comboBoxEdit in comboBoxEdits)
                {
                    comboBoxEdit.SelectedIndex = 0;
                }
                this.sheetDistinguishView.ClearErrorInfo();
            }
        }

        private void bbtnDeleteCol_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.sheetDistinguishView != null)
            {
                // Selected cells can cover several rows of one column, so visible indexes are kept
                // once each. For example, cells in columns 2, 2 and 3 give [2, 3] and two grid
                // columns to remove.
                List<int> columnVisIndex = new List<int>();
                List<ColumnBase> deleteBaseColumns = new List<ColumnBase>();
                foreach (GridCell selectedCell in this.TableGridView.GetSelectedCells())
                {
                    if (!columnVisIndex.Contains(selectedCell.Column.VisibleIndex))
                    {
                        columnVisIndex.Add(selectedCell.Column.VisibleIndex);
                        deleteBaseColumns.Add(selectedCell.Column);
                    }
                }
                if (columnVisIndex.Count > 0)
                {
                    MessageBoxResult res = DXMessageBox.Show(this, "确定要删除吗?", "提示", MessageBoxButton.YesNo,
                        MessageBoxImage.Question);
                    if (res == MessageBoxResult.Yes)
                    {
                        // The view model deletes by visible index before the grid columns are
                        // removed; headers are then re-synced by position because the remaining
                        // columns have shifted.
                        this.sheetDistinguishView.DeleteColumns(columnVisIndex);
                        foreach (ColumnBase column in deleteBaseColumns)
                        {
                            this.dgTable.Columns.Remove(column as GridColumn);
                        }

                        this.SynchronizeColumnHeader(this.sheetDistinguishView.ColumnHeaderCaptions);
                        // Resetting focus and the cached indexes keeps BatchReplaceForm from
                        // receiving a position that refers to a deleted column.
                        this.ClearSelectedState();
                    }
                }
            }
        }

        private void bbtnDeleteRow_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.sheetDistinguishView != null)
            {
                // Rows are passed as the distinct row objects from the grid's SelectedItems, not
                // as handles.
                List<object> rowData = new List<object>();
                this.GetSelectedObject(rowData);
                if (rowData.Count > 0)
                {
                    MessageBoxResult res = DXMessageBox.Show(this, "删除行可能会影响引用公式的正确性\r\n确定要删除吗？", "提示",
                        MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (res == MessageBoxResult.Yes)
                    {
                        this.sheetDistinguishView.DeleteRows(rowData);
                        this.ClearSelectedState();
                    }
                }
            }
        }

        private void bbtnInsertCol_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.sheetDistinguishView != null && this.TableGridView != null &&
                this.TableGridView.GetSelectedCells().Count > 0)
            {
                // The insert position is the visible index of the last selected cell's column; no
                // grid column is added here, only the captions are re-synced.
                GridCell selectedCell = this.TableGridView.GetSelectedCells()[this.TableGridView.GetSelectedCells().Count - 1];
                this.sheetDistinguishView.InsertColumn((selectedCell.Column).VisibleIndex);
                this.SynchronizeColumnHeader(this.sheetDistinguishView.ColumnHeaderCaptions);
            }
        }

        private void bbtnInsertRow_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Any negative focused handle, or an exception while reading it, collapses to -1
            // before InsertRow; the handle InsertRow returns is then focused.
            int foucsedRowHandle;
            try
            {
                foucsedRowHandle = this.TableGridView.FocusedRowHandle;
                if (foucsedRowHandle < 0)
                {
                    foucsedRowHandle = -1;
                }
            }
            catch (Exception)
            {
                foucsedRowHandle = -1;
            }

            if (this.sheetDistinguishView != null)
            {
                int newHandle = this.sheetDistinguishView.InsertRow(foucsedRowHandle);
                this.TableGridView.FocusedRowHandle = newHandle;
            }
        }

        private void bbtnMatchTitle_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.AutoMatchTitle();
        }

        private void bbtnReplace_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Pushes a pending cell edit into the data before replacing; an exception is
                // swallowed so the dialog still opens.
                this.TableGridView.CommitEditing();
            }
            catch (Exception)
            {
            }
           
            // The owner is assigned only when it is not already this window.
            if (this.batchReplaceForm.Owner == null || this.batchReplaceForm.Owner != this)
            {
                this.batchReplaceForm.ShowInTaskbar = false;
                this.batchReplaceForm.Owner = this;
            }
            // The indexes come from dgPillarTable_CurrentCellChanged and are -1 after
            // ClearSelectedState.
            this.batchReplaceForm.InitData(this.curRowIndex, this.curColIndex);
            this.batchReplaceForm.ShowDialog();
        }

        private void btcancel_Click(object sender, RoutedEventArgs e)
        {
            this.sheetDistinguishView.Cancel();
            this.Close();
        }

        private void btok_Click(object sender, RoutedEventArgs e)
        {
            string checkMsg = string.Empty;
            // The checks short-circuit in order: required titles, then CheckOthers, which may fill
            // checkMsg, then the cell scan. CheckHasErrorValue shows its own message, so the else
            // branch only shows checkMsg when it is non-empty.
            if (this.sheetDistinguishView != null &&
                this.sheetDistinguishView.CheckNecessaryTitle()
                && this.sheetDistinguishView.CheckOthers(ref checkMsg)
                && !this.CheckHasErrorValue())
            {
                if (this.sheetDistinguishView.Finish())
                {
                    // The window is closed before the view model's Finished is called, and only
                    // when Finish returns true.
                    this.Close();
                    this.sheetDistinguishView.Finished();
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(checkMsg))
                {
                    DXMessageBox.Show(this, checkMsg, "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        private void CADSheetTableRecognizeForm_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Matching runs on Loaded so the header combo boxes inside the grid can be found.
            this.AutoMatchTitle();
        }

        /// <summary>
        /// 检查表格控件是否有错误的单元
        /// </summary>
        /// <returns></returns>
        private bool CheckHasErrorValue()
        {
            // Scans rows 0 to CurDataCount - 1 against every grid column index, reading
            // DataView[row][column] as text and calling CheckCell with false. The first failing
            // cell shows a message and returns true. A cell that throws, such as a null value or
            // an index past the data columns, is skipped rather than reported.
            int rowCount = this.sheetDistinguishView.CurDataCount;
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < this.dgTable.Columns.Count; columnIndex++)
                {
                    try
                    {
                        string text = this.sheetDistinguishView.DataView[rowIndex][columnIndex].ToString();
                        if (!this.sheetDistinguishView.CheckCell(ref text, rowIndex, columnIndex, false))
                        {
                            DXMessageBox.Show(this, "存在错误值,请先处理错误值!", "提示", MessageBoxButton.OK,
                                MessageBoxImage.Information);
                            return true; //有错误单元格
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 清除选中的行
        /// </summary>
        private void ClearSelectedState()
        {
            // Row handle -1 and a null current column leave no focused cell, and both cached
            // indexes are reset to match.
            this.dgTable.CurrentColumn = null;
            this.TableGridView.FocusedRowHandle = -1;
            this.curColIndex = -1;
            this.curRowIndex = -1;
        }

        /// <summary>
        /// 选择项发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBoxEdit_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Commits a pending cell edit before the column caption can change.
            this.TableGridView.CommitEditing();
            if (this.sheetDistinguishView != null)
            {
                ComboBoxEdit combo = sender as ComboBoxEdit;
                if (combo != null)
                {
                    HeaderContentControl columnHeaderContentControl = combo.TemplatedParent as HeaderContentControl;
                    if (columnHeaderContentControl != null)
                    {
                        // An empty or null selection leaves the caption untouched.
                        string curTitle = combo.SelectedItem?.ToString();
                        if (string.IsNullOrEmpty(curTitle))
                        {
                            return;
                        }

                        if (curTitle.Equals(combo.SelectedItemValue)) //没有变化
                        {
                            return;
                        }

                        GridColumn curColumn = this.GetColumnByHeaderContentControl(columnHeaderContentControl);
                        if (curColumn == null)
                        {
                            return;
                        }

                        // CheckColName with true validates the new title for this visible index.
                        // If it fails, the else branch puts back the previous value and reopens
                        // the popup so another title can be picked.
                        if (curColumn.VisibleIndex >= 0 &&
                            this.sheetDistinguishView.CheckColName(curColumn.VisibleIndex, curTitle, true))
                        {
                            //判断是否存在同名而前缀不同的列
                            List<int> sameColumns = new List<int>();
                            string oldCaption = combo.SelectedItemValue == null
                                ? string.Empty
                                : combo.SelectedItemValue.ToString();
                            if (combo.SelectedItemValue != null)
                            {
                                this.sheetDistinguishView.CheckCurColumn(curColumn.VisibleIndex, oldCaption, curTitle,
                                    ref sameColumns, false);
                            }

                            // The caption list is written and headers synced only when the title
                            // actually differs. When refreshImmediately is false, AutoMatchTitle's
                            // outer BeginDataUpdate already covers the sync.
                            if (
                                !this.sheetDistinguishView.ColumnHeaderCaptions[curColumn.VisibleIndex].Equals(
                                    curTitle))
                            {
                                this.sheetDistinguishView.ColumnHeaderCaptions[curColumn.VisibleIndex] = curTitle;
                                if (this.refreshImmediately)
                                {
                                    try
                                    {
                                        this.dgTable.BeginDataUpdate();
                                        this.SynchronizeColumnHeader(this.sheetDistinguishView.ColumnHeaderCaptions);
                                    }
                                    finally
                                    {
                                        this.dgTable.EndDataUpdate();
                                    }
                                }
                                else
                                {
                                    this.SynchronizeColumnHeader(this.sheetDistinguishView.ColumnHeaderCaptions);
                                }
                            }
                        }
                        else
                        {
                            combo.SelectedItem = combo.SelectedItemValue;
                            combo.ShowPopup();
                        }
                    }
                }

                // Read-only states are recomputed for all columns after every selection event,
                // including rejected and unchanged ones.
                this.UpdateColumnAllowEdit();
            }
        }

        /// <summary>
        /// 更新表格列是否可编辑
        /// </summary>
        private void UpdateColumnAllowEdit()
        {
            // Each column's ReadOnly comes from the view model, judged by its current header
            // caption and visible index.
            foreach (GridColumn column in this.dgTable.Columns)
            {
                column.ReadOnly = this.sheetDistinguishView.CheckColumnReadOnly(column.Header as string,
                    column.VisibleIndex);
            }
        }

        private void dgPillarTable_CurrentCellChanged(object sender, EventArgs e)
        {
            // The focused row handle and the current column's visible index are cached for the
            // batch replace dialog; with no current column the column index is -1.
            this.curRowIndex = this.TableGridView.FocusedRowHandle;

            ColumnBase curColumn = this.dgTable.CurrentColumn;

            if (curColumn != null)
            {
                this.curColIndex = curColumn.VisibleIndex;
            }
            else
            {
                this.curColIndex = -1;
            }

        }

        /// <summary>
        /// 获取指定单元格单元容器
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        private CellContentPresenter GetCell(int rowIndex, int colIndex)
        {
            // Returns null when either index is negative, the row index is not below
            // VisibleRowCount, or the column index is not below the column count; otherwise the
            // row index is used directly as the row handle.
            if (this.TableGridView == null || this.dgTable == null || rowIndex < 0 || colIndex < 0 ||
                rowIndex > this.dgTable.VisibleRowCount - 1 || colIndex > this.dgTable.Columns.Count - 1)
            {
                return null;
            }
            return this.TableGridView?.GetCellElementByRowHandleAndColumn(rowIndex, this.dgTable.Columns[colIndex]) as
                CellContentPresenter;
        }

        /// <summary>
        /// 通过表头脚本获取所属列
        /// </summary>
        /// <param name="headerControl"></param>
        /// <returns></returns>
        private GridColumn GetColumnByHeaderContentControl(HeaderContentControl headerControl)
        {
            // Three lookups are tried in turn: the grid column attached to the templated parent of
            // the header's parent, then the header's DataContext, then a column named by the
            // header's Content. Any exception, such as Content not being a string, yields null.
            GridColumn curColumn = null;
            try
            {
                if (headerControl != null)
                {
                    DependencyObject grdHeaderDb = (headerControl.Parent as FrameworkElement)?.TemplatedParent;
                    curColumn = grdHeaderDb == null ? null : BaseGridHeader.GetGridColumn(grdHeaderDb) as GridColumn;
                    //DataTemplate里面没有BaseGridHeader
                    if (curColumn == null)
                    {
                        curColumn = headerControl.DataContext as GridColumn;
                    }
                    //绑定了模板
                    if (curColumn == null)
                    {
                        curColumn = this.dgTable.Columns[(string)headerControl.Content];
                    }
                }
            }
            catch (Exception)
            {
                curColumn = null;
            }

            return curColumn;
        }

        /// <summary>
        /// 获取选中的行
        /// </summary>
        /// <param name="sectList"></param>
        private void GetSelectedObject(List<object> sectList)
        {
            // Appends only items not already in the caller's list, so repeated selections are
            // passed once.
            foreach (object selectedItem in this.dgTable.SelectedItems)
            {
                if (!sectList.Contains(selectedItem))
                {
                    sectList.Add(selectedItem);
                }
            }
        }

        /// <summary>
        /// 初始化表格识别窗体
        /// </summary>
        private void InitCADTableForm()
        {
            if (this.sheetDistinguishView != null)
            {
                // The view model initializes its data before DataView is bound, so the grid sees
                // the prepared rows; DataContext lets the XAML bindings resolve against the view
                // model.
                this.sheetDistinguishView.InitViewData();
                this.DataContext = this.sheetDistinguishView;
                this.dgTable.ItemsSource = this.sheetDistinguishView.DataView;
                this.Title = this.sheetDistinguishView.GetTitle();
            }
        }

        /// <summary>
        /// 同步列头信息
        /// </summary>
        /// <param name="columnHeaderContents"> List(string) columnHeaderContents 列头集合</param>
        private void SynchronizeColumnHeader(Collection<string> columnHeaderContents)
        {
            // Captions are copied by index onto the grid columns. Extra captions beyond the column
            // count are ignored, and columns beyond the caption count keep their headers. For
            // example, three captions and two columns update both columns and drop the third
            // caption.
            if (columnHeaderContents == null)
            {
                return;
            }
            for (int i = 0; i < columnHeaderContents.Count; i++)
            {
                string caption = columnHeaderContents[i];
                if (this.dgTable.Columns.Count > i)
                {
                    GridColumn column = this.dgTable.Columns[i];
                    if (column != null)
                    {
                        column.Header = caption;
                    }
                }
            }
        }

        private void TableGridViewCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // After every cell value change the grid re-reads its data and lays out again, so the
            // change shows at once in the grid.
            this.dgTable.RefreshData();
            this.dgTable.UpdateLayout();
        }
    }
}
