// Stand-in for PresentationCore's System.Windows.Media.Imaging.BitmapSource.
namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
    }
}
