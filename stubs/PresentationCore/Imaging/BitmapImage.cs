// Stand-in for PresentationCore's System.Windows.Media.Imaging.BitmapImage: keeps the address of
// the image it is made from; nothing is decoded.
namespace System.Windows.Media.Imaging
{
    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}
