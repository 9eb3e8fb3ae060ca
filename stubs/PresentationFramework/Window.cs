// Stand-in for PresentationFramework's System.Windows.Window, at test time only: the base that a window class names,
// so that the code beneath the windows that holds such a window (the toolkit's progress helper, which the modeling
// loops call to let the bars repaint) loads under Mono. No window is shown.
namespace System.Windows
{
    public class Window
    {
    }
}
