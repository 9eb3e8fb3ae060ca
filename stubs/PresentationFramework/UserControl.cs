// Stand-in for PresentationFramework's System.Windows.Controls.UserControl: the base of a control whose static
// members hold data (003's DataControl), so that class loads under Mono; no control is ever shown.
namespace System.Windows.Controls
{
    public class UserControl
    {
    }
}
