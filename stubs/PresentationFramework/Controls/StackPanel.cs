// Stand-in for PresentationFramework's System.Windows.Controls.StackPanel, at test time only: the type of a panel a
// window class holds (the toolkit's progress window), so that the class loads under Mono. Nothing is laid out.
namespace System.Windows.Controls
{
    public class StackPanel
    {
    }
}
