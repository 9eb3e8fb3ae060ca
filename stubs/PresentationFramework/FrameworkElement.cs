// Stand-in for PresentationFramework's System.Windows.FrameworkElement, at test time only: the base of the window
// stand-in, holding the data context the code sets on a window and reads back.
namespace System.Windows
{
    public class FrameworkElement
    {
        public object DataContext { get; set; }
    }
}
