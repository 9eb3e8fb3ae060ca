// Stand-in for PresentationFramework's System.Windows.Controls.UserControl, at test time only: the base that a
// control class names, so that the static members such a class holds (the data contexts of the business model's
// DataControl) load under Mono. No control is shown.
namespace System.Windows.Controls
{
    public class UserControl
    {
    }
}
