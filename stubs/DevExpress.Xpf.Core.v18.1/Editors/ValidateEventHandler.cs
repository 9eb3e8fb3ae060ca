// Stand-in for DevExpress.Xpf.Editors: DevExpress.Xpf.Editors.ValidateEventHandler, the handler of an
// editor's Validate event.
namespace DevExpress.Xpf.Editors
{
    public delegate void ValidateEventHandler(object sender, ValidationEventArgs e);
}
