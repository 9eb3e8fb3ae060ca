/*
 * A find-and-replace dialog for a DevExpress grid. It asks the view object to find and replace
 * text, then selects and scrolls to each match in the grid. A search position (row, column) is
 * kept between clicks: FindNext advances it through the view and selects the matching cell, and
 * Replace and Find Next both move on from it. The texts typed for find and replace are saved into
 * static lists that every instance uses as its dropdown items. Closing only hides the window, so
 * the instance and its position can be shown again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View
{
    /// <summary>
    ///     Interaction logic for BatchReplaceForm.xaml
    /// </summary>
    public partial class BatchReplaceForm
    {
        /// <summary>
        /// Callers get the row and column of the cell that a single Replace just changed.
        /// </summary>
        public  delegate void AfterReplaceEvent(int rowIndex,int colIndex);
        CADSheetDistinguishViewBase _cadSheetDistinguishView=null;
        /// <summary>
        /// -1 means the search starts before the first column of _rowIndex, so (0, -1) is the top
        /// of the grid.
        /// </summary>
        private int _colIndex=-1;
        /// <summary>
        /// Set only when the matched cell has a realized element in the grid; Replace checks it to
        /// decide whether there is a current match.
        /// </summary>
        private GridCellContentPresenter _curFindedGridCell=null;
        private GridControl _dgGrid=null;
        int _rowIndex=0;
        /// <summary>
        /// Raised only by the single Replace button, not by Replace All.
        /// </summary>
        public event AfterReplaceEvent AfterReplace;
        public BatchReplaceForm(GridControl dgGrid,CADSheetDistinguishViewBase view)
        {
            _dgGrid = dgGrid;
            _cadSheetDistinguishView = view;
            InitializeComponent();
            // Both dropdowns bind to the shared static history lists, so texts typed in one
            // instance appear in all of them.
            comboBoxFind.ItemsSource = CADSheetDistinguishViewBase.FindCollection;
            if (comboBoxFind.Items.Count>0)
            {
                comboBoxFind.SelectedIndex = 0;
            }
            comboBoxReplace.ItemsSource = CADSheetDistinguishViewBase.ReplaceCollection;
            if (comboBoxReplace.Items.Count>0)
            {
                comboBoxReplace.SelectedIndex = 0;
            }
        }
        #region Public methods

        /// <summary>
        /// Sets the cell after which the next search starts.
        /// </summary>
        public void InitData(int rowIndex,int colIndex)
        {
            _rowIndex = rowIndex;
            _colIndex = colIndex;
        }

        #endregion

        #region UI Event hanlders

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// If nothing is found after the current position, the search wraps to (0, -1) and tries
        /// once more. Example: the position is (5, 2) with no later match, so it resets and
        /// searches from the top. The message shows only when that second pass also fails, or when
        /// the search already started at the top.
        /// </summary>
        private void btnFindNext_Click(object sender, RoutedEventArgs e)
        {
            UpdateComboBoxHistory();
            if (!FindNext())
            {

                if (_colIndex != -1 || _rowIndex != 0)
                {
                    _colIndex = -1;
                    _rowIndex = 0;
                    if (!FindNext())
                    {
                        DevExpress.Xpf.Core.DXMessageBox.Show("找不到\"" + comboBoxFind.Text + "\"", "提示",
                            MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
                else
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show("找不到\"" + comboBoxFind.Text + "\"", "提示",
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk);
                }
            }
        }

        /// <summary>
        /// With no current match, the column is stepped back by one so FindNext can land on the
        /// cell at the current position. The replacement then goes to the found position, and the
        /// search moves on to the next match.
        /// </summary>
        private void btnReplace_Click(object sender, RoutedEventArgs e)
        {
            UpdateComboBoxHistory();
            if (_curFindedGridCell==null)
            {
                _colIndex--;
                FindNext();
            }
            if (_curFindedGridCell != null)
            {
                // Uses the row and column that FindNext wrote back, not the grid's selection.
                _cadSheetDistinguishView.Replace(comboBoxFind.Text, comboBoxReplace.Text,_rowIndex,_colIndex);
                if (AfterReplace != null)
                    AfterReplace(_rowIndex,_colIndex);
                _dgGrid.UpdateLayout();
                // Reuses the Find Next handler, including its wrap-around, so the next match is
                // selected at once.
                btnFindNext_Click(btnFindNext, e);
            }
            else
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("找不到替换内容", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        private void btnReplaceAll_Click(object sender, RoutedEventArgs e)
        {
            UpdateComboBoxHistory();
            // An empty find text does nothing and shows no message. A result of 0 from ReplaceAll
            // is treated as no match.
            if (_cadSheetDistinguishView != null && !String.IsNullOrEmpty(comboBoxFind.Text))
            {
                if (_cadSheetDistinguishView.ReplaceAll(comboBoxFind.Text, comboBoxReplace.Text)==0)
                    DevExpress.Xpf.Core.DXMessageBox.Show("找不到替换内容", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                _dgGrid.UpdateLayout();
            }
        }

        private void comboBoxFind_KeyDown(object sender, KeyEventArgs e)
        {
        }

        #endregion

        #region Private methods

       

        /// <summary>
        /// The view's FindNext moves _rowIndex and _colIndex by ref to the match. Whatever it
        /// returns is passed back even when the grid cell cannot be selected.
        /// </summary>
        private bool FindNext()
        {
            // The column is clamped to -1, before the first cell, because the replace path can
            // step it below that.
            if (_colIndex < -1) _colIndex = -1;
            if (_rowIndex < 0) _rowIndex = 0;
            var findResult = _cadSheetDistinguishView.FindNext(comboBoxFind.Text,ref _rowIndex,ref _colIndex);
            if (findResult)
            {
                //invoke slect
                TableView tableView =_dgGrid.View as TableView;
                if (tableView != null)
                {
                    //放弃选中单元格，否则无法高亮显示
                    var cells=tableView.GetSelectedCells();
                    for (int i=0;i<cells.Count;i++)
                    {
                        GridCell cell = cells[i];
                        tableView.UnselectCell(cell.RowHandle, cell.Column);
                    }
                    // _rowIndex is used directly as the row handle. If the cell has no content
                    // presenter, the selection and scroll below are skipped.
                    _curFindedGridCell = tableView.GetCellElementByRowHandleAndColumn(_rowIndex, _dgGrid.Columns[_colIndex] as DevExpress.Xpf.Grid.ColumnBase) as GridCellContentPresenter;
                    if (_curFindedGridCell!=null)
                    {
                        _dgGrid.BeginSelection();
                        tableView.DataControl.UnselectAll();
                        tableView.SelectCell(_rowIndex, tableView.VisibleColumns[_colIndex]);
                        _dgGrid.EndSelection();
                        tableView.ScrollIntoView(_rowIndex);
                        _dgGrid.UpdateLayout();
                    }
                }
            }
            return findResult;
        }

        /// <summary>
        /// Adds each non-empty text to its history list only if the list does not already hold it,
        /// so repeated searches add no duplicates.
        /// </summary>
        private void UpdateComboBoxHistory()
        {
            if (!String.IsNullOrEmpty(comboBoxFind.Text))
            {
                if (CADSheetDistinguishViewBase.FindCollection.IndexOf(comboBoxFind.Text)<0)
                    CADSheetDistinguishViewBase.FindCollection.Add(comboBoxFind.Text);
            }
            if (!String.IsNullOrEmpty(comboBoxReplace.Text))
            {
                if (CADSheetDistinguishViewBase.ReplaceCollection.IndexOf(comboBoxReplace.Text) < 0)
                    CADSheetDistinguishViewBase.ReplaceCollection.Add(comboBoxReplace.Text);
            }
        }

        #endregion

        private void Window_Activated(object sender, EventArgs e)
        {
            comboBoxFind.Focus();
        }

        /// <summary>
        /// Cancelling the close and hiding the window keeps this instance, its search position and
        /// its AfterReplace subscribers for the next time it is shown.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
        /// <summary>
        /// Enter moves focus to the next control instead of acting as a key press. Marking the
        /// event handled stops it from going on to other handlers.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                if (keyboardFocus != null)
                    keyboardFocus.MoveFocus(tRequest);
                e.Handled = true;
            }
        }
    }

}
