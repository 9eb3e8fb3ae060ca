// Stand-in for PresentationFramework's System.Windows.Controls.ContentControl, at test time only: the type of the
// content area a window class holds (the recognition result window), so that the class loads under Mono. Nothing is shown.
namespace System.Windows.Controls
{
    public class ContentControl
    {
    }
}
