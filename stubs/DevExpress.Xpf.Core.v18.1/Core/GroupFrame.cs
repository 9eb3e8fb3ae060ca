// Stand-in for DevExpress.Xpf.Core: DevExpress.Xpf.Core.GroupFrame, a headed frame around its content.
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    public class GroupFrame : GroupBox
    {
    }
}
