// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.HeaderContentControl, the content of a column header.
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public class HeaderContentControl : ContentControl
    {
    }
}
