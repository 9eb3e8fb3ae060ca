// Stand-in for DevExpress.Xpf.Bars: DevExpress.Xpf.Bars.ItemClickEventArgs, the event of a bar item clicked.
using System;

namespace DevExpress.Xpf.Bars
{
    public class ItemClickEventArgs : EventArgs
    {
    }
}
