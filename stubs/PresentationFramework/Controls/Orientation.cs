// Stand-in for PresentationFramework's System.Windows.Controls.Orientation.
namespace System.Windows.Controls
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }
}
