/*
 * Loads WPF bitmaps for the add-in's UI from three kinds of source. Icons come by name from a
 * pack-application icon folder, images come by name from a relative image folder, and files come
 * by full path. Public methods turn a name into a Uri, or take a path, and pass it to private
 * loaders. Each loader returns null instead of throwing when the input is empty or loading fails,
 * so callers must check for null. Loaders that take a width set DecodePixelWidth to decode at that
 * pixel width, and a width of 0 keeps the natural size.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Sollanix.ModBIM.MEPModel.AppAddin.Const;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Helper
{
    public class UiImageLoader
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BitmapFrame GetBitmapIcon(string iconName)
        {
            // A null or empty name gives a null Uri, which the Uri overload returns as a null
            // frame.
            Uri uri = GetUriIcon(iconName);
            return GetBitmapIcon(uri);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BitmapImage GetBitmapImage(string imageName)
        {
            Uri uri = GetUriImage(imageName);
            return GetBitmapImage(uri);
        }

        /// <summary>
        /// Follows the same path as GetInitBitmapImage: the name is resolved under the image folder
        /// and decoded at the given width.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BitmapImage GetBitmapImageFromImageName(string imageName, int width)
        {
            Uri uri = GetUriImage(imageName);
            return GetBitmapImage(uri, width);
        }

        // 通过名称获取本地image
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Image GetImage(string imageName, int width)
        {
            // Returns null rather than an empty Image control when no bitmap was produced.
            // Otherwise the control's Width equals the decode width.
            Image result = null;
            BitmapImage bitmap = GetInitBitmapImage(imageName, width);
            if (bitmap != null)
            {
                result = new Image()
                {
                    Width = width,
                    Source = bitmap
                };
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BitmapImage GetInitBitmapImage(string imageName, int width)
        {
            Uri uri = GetUriImage(imageName);
            return GetBitmapImage(uri, width);
        }

        // 通过full path获取image
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BitmapImage GetLocalBitmapImage(string imagePath)
        {
            // A width of 0 leaves DecodePixelWidth at its default, so the file is decoded at full
            // size.
            return GetBitmapImage(imagePath, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static BitmapFrame GetBitmapIcon(Uri uriIcon)
        {
            BitmapFrame ico = null;
            if (uriIcon != null)
            {
                try
                {
                    // Any exception from BitmapFrame.Create is swallowed, and the caller gets
                    // null.
                    ico = BitmapFrame.Create(uriIcon);
                }
                catch
                {
                    ico = null;
                }
            }

            return ico;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static BitmapImage GetBitmapImage(Uri uriImage)
        {
            BitmapImage _bitmapImage = null;
            if (uriImage != null)
            {
                try
                {
                    // Any exception thrown by the BitmapImage constructor becomes a null result.
                    _bitmapImage = new BitmapImage(uriImage);
                }
                catch
                {
                    _bitmapImage = null;
                }
            }

            return _bitmapImage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static BitmapImage GetBitmapImage(string imagePath, int width)
        {
            BitmapImage _bitmapImage = null;
            if (!string.IsNullOrEmpty(imagePath))
            {
                try
                {
                    // The stream closes when the using block ends. CacheOption OnLoad makes
                    // EndInit read all pixels while the stream is still open. Freeze then makes
                    // the bitmap unmodifiable and usable from other threads. A missing or
                    // unreadable file throws inside the try and yields null.
                    using (var stream = new FileStream(imagePath, FileMode.Open, FileAccess.Read))
                    {
                        _bitmapImage = new BitmapImage();
                        _bitmapImage.BeginInit();
                        _bitmapImage.StreamSource = stream;
                        _bitmapImage.DecodePixelWidth = width;
                        _bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        _bitmapImage.EndInit();
                        _bitmapImage.Freeze();
                    }
                }
                catch
                {
                    _bitmapImage = null;
                }
            }

            return _bitmapImage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static BitmapImage GetBitmapImage(Uri uriImage, int width)
        {
            BitmapImage _bitmapImage = null;
            if (uriImage != null)
            {
                try
                {
                    // Unlike the file-stream loader, this bitmap is loaded from its Uri without
                    // the OnLoad cache option and is not frozen.
                    _bitmapImage = new BitmapImage();
                    _bitmapImage.BeginInit();
                    _bitmapImage.UriSource = uriImage; //图片文件路径写入  
                    _bitmapImage.DecodePixelWidth = width; //对图片像素进行设定  
                    _bitmapImage.EndInit();
                }
                catch
                {
                    _bitmapImage = null;
                }
            }

            return _bitmapImage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetIconSource(string iconName)
        {
            string systemIconPath = null;
            // For an icon name such as a.png, the result is PackApplication followed by
            // ResourceIconFolder followed by a.png. A null or empty name returns null.
            if (!string.IsNullOrEmpty(iconName))
                systemIconPath = ResourcePath.PackApplication + ResourcePath.ResourceIconFolder + iconName;

            return systemIconPath;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetImageSource(string imageName)
        {
            string systemImagePath = null;
            // Image paths get no PackApplication prefix, and GetUriImage wraps them as relative
            // Uris.
            if (!string.IsNullOrEmpty(imageName))
                systemImagePath = ResourcePath.ResourceImageFolder + imageName;

            return systemImagePath;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Uri GetLocalUriImage(string imagePath)
        {
            Uri result = null;
            if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
                result = new Uri(imagePath, UriKind.Absolute);

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Uri GetUriIcon(string iconName)
        {
            Uri uri = null;
            string strIcon = GetIconSource(iconName);
            // RelativeOrAbsolute lets the Uri constructor accept the combined string whether or
            // not the prefix makes it absolute.
            if (!string.IsNullOrEmpty(strIcon))
                uri = new Uri(strIcon, UriKind.RelativeOrAbsolute);

            return uri;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Uri GetUriImage(string imageName)
        {
            Uri uri = null;
            string strIcon = GetImageSource(imageName);
            // The Uri stays null when the name is empty, and the loaders turn that into a null
            // bitmap.
            if (!string.IsNullOrEmpty(strIcon))
                uri = new Uri(strIcon, UriKind.Relative);

            return uri;
        }
    }
}
