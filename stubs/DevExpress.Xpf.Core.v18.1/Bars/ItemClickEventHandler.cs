// Stand-in for DevExpress.Xpf.Bars: DevExpress.Xpf.Bars.ItemClickEventHandler, the handler of ItemClick.
namespace DevExpress.Xpf.Bars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);
}
