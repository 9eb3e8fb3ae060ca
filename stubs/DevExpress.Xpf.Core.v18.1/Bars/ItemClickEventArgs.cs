// Stand-in for DevExpress.Xpf.Bars: DevExpress.Xpf.Bars.ItemClickEventArgs, naming the bar item clicked.
using System;

namespace DevExpress.Xpf.Bars
{
    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarButtonItem item)
        {
            Item = item;
        }

        public BarButtonItem Item { get; }
    }
}
