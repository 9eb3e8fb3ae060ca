// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.GridControl. Holds its columns and view over the
// rows of DataControlBase; with AutoGenerateColumns it adds a column for each field of the items (the
// columns of a DataView, else the properties of the item type) when ItemsSource is set. Rows are ordered by
// the first column with a SortOrder; a Custom sort mode asks a TreeListView's CustomColumnSort.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public class GridControl : DataControlBase
    {
        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register(
            nameof(View), typeof(DataViewBase), typeof(GridControl),
            new PropertyMetadata(null, (d, e) => ((GridControl)d).OnViewChanged((DataViewBase)e.OldValue, (DataViewBase)e.NewValue)));

        private int dataUpdateLevel;

        public GridControl()
        {
            View = new TableView();
        }

        public event EventHandler CurrentItemChanged;

        public GridColumnCollection Columns { get; } = new GridColumnCollection();

        public DataViewBase View
        {
            get => (DataViewBase)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }

        public AutoGenerateColumnsMode AutoGenerateColumns { get; set; } = AutoGenerateColumnsMode.AddNew;

        public MultiSelectMode SelectionMode { get; set; }

        public ColumnBase CurrentColumn { get; set; }

        public void BeginDataUpdate() => dataUpdateLevel++;

        public void EndDataUpdate()
        {
            if (dataUpdateLevel > 0 && --dataUpdateLevel == 0)
                RefreshData();
        }

        public override void UnselectAll()
        {
            base.UnselectAll();
            (View as TableView)?.ClearSelectedCells();
        }

        /// <summary>
        /// Only the first column in Columns order with a SortOrder orders the rows, and SortIndex
        /// is not read, whereas DevExpress sorts by every sorted column in SortIndex order.
        /// </summary>
        protected override void SortRows(List<object> rows)
        {
            GridColumn column = Columns.FirstOrDefault(c => c.SortOrder != ColumnSortOrder.None && c.FieldName != null);
            if (column == null)
                return;
            Comparison<object> compare = (a, b) => Comparer.Default.Compare(FieldValue(a, column.FieldName), FieldValue(b, column.FieldName));
            if (column.SortMode == ColumnSortMode.Custom && View is TreeListView treeListView)
            {
                Comparison<object> byValue = compare;
                compare = (a, b) => treeListView.CompareCustom(FieldValue(a, column.FieldName), FieldValue(b, column.FieldName)) ?? byValue(a, b);
            }
            var sorted = rows.Select((row, index) => (row, index)).ToList();
            sorted.Sort((x, y) =>
            {
                int result = compare(x.row, y.row);
                return result != 0 ? (column.SortOrder == ColumnSortOrder.Descending ? -result : result) : x.index.CompareTo(y.index);
            });
            rows.Clear();
            rows.AddRange(sorted.Select(s => s.row));
        }

        private static object FieldValue(object row, string fieldName)
            => TypeDescriptor.GetProperties(row)[fieldName]?.GetValue(row);

        protected override void OnItemsSourceChanged()
        {
            // Columns are generated here only in AddNew mode, whereas DevExpress also generates
            // them in RemoveOld mode after removing the old ones.
            if (AutoGenerateColumns == AutoGenerateColumnsMode.AddNew)
            {
                foreach (string field in FieldNames(ItemsSource))
                    if (Columns[field] == null)
                        Columns.Add(new GridColumn { FieldName = field, Header = field });
            }
            if (dataUpdateLevel == 0)
                RefreshData();
        }

        protected override void OnCurrentItemChanged()
        {
            if (View != null)
                View.FocusedRowHandle = GetRowHandle(CurrentItem);
            // This raises the event with EventArgs.Empty, whereas DevExpress raises
            // CurrentItemChanged with CurrentItemChangedEventArgs carrying the old and new item.
            CurrentItemChanged?.Invoke(this, EventArgs.Empty);
        }

        private static string[] FieldNames(object source)
        {
            if (source is DataView dataView)
                return dataView.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
            if (source is DataTable table)
                return table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
            object first = (source as IEnumerable)?.Cast<object>().FirstOrDefault();
            return first == null ? new string[0]
                : TypeDescriptor.GetProperties(first).Cast<PropertyDescriptor>().Select(p => p.Name).ToArray();
        }

        private void OnViewChanged(DataViewBase oldView, DataViewBase newView)
        {
            if (oldView != null)
            {
                oldView.DataControl = null;
                RemoveLogicalChild(oldView);
            }
            if (newView != null)
            {
                newView.DataControl = this;
                AddLogicalChild(newView);
            }
        }
    }
}
