// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.BaseGridHeader, whose attached GridColumn property
// names the column a header element belongs to.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public class BaseGridHeader : Control
    {
        public static readonly DependencyProperty GridColumnProperty = DependencyProperty.RegisterAttached(
            "GridColumn", typeof(ColumnBase), typeof(BaseGridHeader));

        public static ColumnBase GetGridColumn(DependencyObject element) => (ColumnBase)element.GetValue(GridColumnProperty);
    }
}
