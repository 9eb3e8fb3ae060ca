// Stand-in for DevExpress.Xpf.Editors: DevExpress.Xpf.Editors.SearchControl, a box for the text a grid
// view searches its rows for.
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class SearchControl : TextBox
    {
    }
}
