// Stand-in for PresentationCore's System.Windows.Media.ImageSource: the base of the image types.
namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }
}
