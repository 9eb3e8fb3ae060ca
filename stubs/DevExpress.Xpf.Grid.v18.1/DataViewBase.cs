// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.DataViewBase, the view of a grid: which row has
// the focus (a row handle, -1 for none, kept in step with the grid's CurrentItem), the visible columns,
// the search box, the row menu items.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;

namespace DevExpress.Xpf.Grid
{
    public abstract class DataViewBase : Control
    {
        public static readonly DependencyProperty SearchControlProperty = DependencyProperty.Register(
            nameof(SearchControl), typeof(SearchControl), typeof(DataViewBase));

        private int focusedRowHandle = -1;

        public DataControlBase DataControl { get; internal set; }

        public SearchControl SearchControl
        {
            get => (SearchControl)GetValue(SearchControlProperty);
            set => SetValue(SearchControlProperty, value);
        }

        public ObservableCollection<object> RowCellMenuCustomizations { get; } = new ObservableCollection<object>();

        public Style ColumnHeaderContentStyle { get; set; }
        public bool AllowEditing { get; set; } = true;
        public bool AllowSorting { get; set; } = true;
        public bool AllowColumnFiltering { get; set; } = true;
        public GridViewNavigationStyle NavigationStyle { get; set; }
        public bool HasValidationError { get; protected set; }

        public int FocusedRowHandle
        {
            get => focusedRowHandle;
            // This stub turns any handle out of range into -1 and treats -1 as no row;
            // DevExpress's grid gives group rows negative handles, so there -1 is a row.
            set
            {
                focusedRowHandle = DataControl == null || value < 0 || value >= DataControl.VisibleRowCount ? -1 : value;
                if (DataControl != null && !ReferenceEquals(DataControl.CurrentItem, DataControl.GetRow(focusedRowHandle)))
                    DataControl.CurrentItem = DataControl.GetRow(focusedRowHandle);
            }
        }

        public ReadOnlyCollection<GridColumn> VisibleColumns
            => ((DataControl as GridControl)?.Columns.Where(c => c.Visible).ToList() ?? new System.Collections.Generic.List<GridColumn>()).AsReadOnly();

        /// <summary>
        /// Empty in this stub, while DevExpress's view posts the active editor's value to the row.
        /// </summary>
        public void CommitEditing() { }

        public void ScrollIntoView(int rowHandle) { }
    }
}
