// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.ColumnBase, a grid column bound to a field of the
// rows. Its VisibleIndex is its place among the visible columns of its grid; setting it moves the column there.
using System.Linq;
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public abstract class ColumnBase : FrameworkContentElement
    {
        internal GridColumnCollection Owner { get; set; }

        public string FieldName { get; set; }
        public object Header { get; set; }
        public bool ReadOnly { get; set; }
        public bool Visible { get; set; } = true;
        public DataTemplate CellTemplate { get; set; }
        public ColumnSortMode SortMode { get; set; }
        public ColumnSortOrder SortOrder { get; set; }

        public int VisibleIndex
        {
            get
            {
                if (Owner == null || !Visible)
                    return -1;
                int index = 0;
                foreach (GridColumn column in Owner)
                {
                    if (ReferenceEquals(column, this))
                        return index;
                    if (column.Visible)
                        index++;
                }
                return -1;
            }
            set
            {
                if (Owner == null || value < 0)
                    return;
                var others = Owner.Where(c => c.Visible && !ReferenceEquals(c, this)).ToList();
                int oldIndex = Owner.IndexOf((GridColumn)this);
                int newIndex = value >= others.Count ? Owner.Count : Owner.IndexOf(others[value]);
                if (newIndex > oldIndex)
                    newIndex--;
                Owner.Move(oldIndex, newIndex);
            }
        }
    }
}
