// Stand-in for DevExpress.Xpf.Editors: DevExpress.Xpf.Editors.SpinEdit, a text editor for a number.
namespace DevExpress.Xpf.Editors
{
    public class SpinEdit : TextEdit
    {
    }
}
