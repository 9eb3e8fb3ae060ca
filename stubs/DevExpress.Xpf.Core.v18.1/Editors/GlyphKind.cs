// Stand-in for DevExpress.Xpf.Editors: DevExpress.Xpf.Editors.GlyphKind, the picture on an editor button.
namespace DevExpress.Xpf.Editors
{
    public enum GlyphKind
    {
        None,
        User,
        Search
    }
}
