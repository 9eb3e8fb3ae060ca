// Stand-in for DevExpress.Xpf.Core: DevExpress.Xpf.Core.SimpleButton, a WPF button.
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    public class SimpleButton : Button
    {
    }
}
