// Stand-in for PresentationFramework's System.Windows.Window, at test time only: the base that a window class names,
// so that the code beneath the windows that holds such a window (the toolkit's progress helper, which the modeling
// loops call to let the bars repaint, the recognition result window the listeners open) loads under Mono. No window is
// shown: what the code sets on it is held, and a dialog is closed without a choice.
namespace System.Windows
{
    public class Window : FrameworkElement
    {
        public bool Topmost { get; set; }
        public bool? ShowDialog() => false;
    }
}
