// Stand-in for DevExpress.Xpf.Bars: DevExpress.Xpf.Bars.BarButtonItem, a WPF button on a tool bar or menu
// that raises ItemClick when clicked.
using System.Windows.Controls;

namespace DevExpress.Xpf.Bars
{
    public class BarButtonItem : Button
    {
        public event ItemClickEventHandler ItemClick;

        protected override void OnClick()
        {
            base.OnClick();
            ItemClick?.Invoke(this, new ItemClickEventArgs());
        }
    }
}
