// Stand-in for DevExpress.Xpf.Editors: DevExpress.Xpf.Editors.ButtonInfo, a button of a ButtonEdit.
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class ButtonInfo : Button
    {
        public GlyphKind GlyphKind { get; set; }
    }
}
