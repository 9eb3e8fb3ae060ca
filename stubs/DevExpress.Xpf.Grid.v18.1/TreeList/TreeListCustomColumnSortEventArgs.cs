// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.TreeList.TreeListCustomColumnSortEventArgs, two
// values of a column to order; the handler sets Result (below, at or above zero) and Handled.
using System;

namespace DevExpress.Xpf.Grid.TreeList
{
    public class TreeListCustomColumnSortEventArgs : EventArgs
    {
        public TreeListCustomColumnSortEventArgs(object value1, object value2)
        {
            Value1 = value1;
            Value2 = value2;
        }

        public object Value1 { get; }
        public object Value2 { get; }
        public int Result { get; set; }
        public bool Handled { get; set; }
    }
}
