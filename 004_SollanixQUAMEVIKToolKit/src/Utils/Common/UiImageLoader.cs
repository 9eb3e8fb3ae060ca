/*
 * Loads WPF bitmaps from application resources or from files on disk. Public methods turn a name
 * into a Uri by prefixing ResourcesInfo folder paths, then pass it to private overloads. Icons get
 * the pack application prefix as well. Every loader catches all exceptions and returns null, so
 * callers receive null for an empty name, a bad path or undecodable data. File-based loading reads
 * the whole file up front and freezes the bitmap; Uri-based bitmaps are left unfrozen.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
 {
     public class UiImageLoader
     {
         #region  Methods

         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static BitmapFrame GetBitmapIcon(string iconName)
         {
             // A null or empty name gives a null Uri and therefore a null icon.
             return GetBitmapIcon(GetUriIcon(iconName));
         }

         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static BitmapImage GetBitmapImage(string imageName)
         {
             return GetBitmapImage(GetUriImage(imageName));
         }

         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static BitmapImage GetBitmapImageFromImageName(string imageName, int width)
         {
             // Same path as GetInitBitmapImage: the name is resolved under the image resource
             // folder and decoded at the given pixel width.
             return GetBitmapImage(GetUriImage(imageName), width);
         }

         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static Image GetImage(string imageName, int width)
         {
             Image image = null;

             // The Image is built only when the bitmap loads, so a failed load returns null
             // instead of an empty control; its Width equals the decode width.
             BitmapImage bitmapImage = GetInitBitmapImage(imageName, width);

             if (bitmapImage != null)
             {
                 image = new Image
                 {
                     Width = width,
                     Source = bitmapImage
                 };
             }

             return image;
         }

         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static BitmapImage GetInitBitmapImage(string imageName, int width)
         {
             return GetBitmapImage(GetUriImage(imageName), width);
         }

         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static BitmapImage GetLocalBitmapImage(string imagePath)
         {
             // A width of 0 decodes the file at its natural size.
             return GetBitmapImage(imagePath, 0);
         }

         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         private static BitmapFrame GetBitmapIcon(Uri uriIcon)
         {
             BitmapFrame bimtapIcon = null;

             if (uriIcon != null)
             {
                 try
                 {
                     // BitmapFrame.Create throws for a missing resource or undecodable data; the
                     // catch turns that into null.
                     bimtapIcon = BitmapFrame.Create(uriIcon);
                 }
                 catch
                 {
                     bimtapIcon = null;
                 }
             }

             return bimtapIcon;
         }

         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         private static BitmapImage GetBitmapImage(Uri uriImage)
         {
             BitmapImage bimtapImage = null;

             if (uriImage != null)
             {
                 try
                 {
                     bimtapImage = new BitmapImage(uriImage);
                 }
                 catch
                 {
                     bimtapImage = null;
                 }
             }

             return bimtapImage;
         }

         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         private static BitmapImage GetBitmapImage(string imagePath, int width)
         {
             BitmapImage bimtapImage = null;

             if (!string.IsNullOrEmpty(imagePath))
             {
                 try
                 {
                     // Setting CacheOption to OnLoad makes EndInit read the whole stream, so the
                     // using block can close the file right after without breaking the bitmap.
                     // Freeze then makes the bitmap read-only and usable from other threads.
                     using (FileStream fileStram = new FileStream(imagePath, FileMode.Open, FileAccess.Read))
                     {
                         bimtapImage = new BitmapImage();
                         bimtapImage.BeginInit();
                         bimtapImage.StreamSource = fileStram;
                         bimtapImage.DecodePixelWidth = width;
                         bimtapImage.CacheOption = BitmapCacheOption.OnLoad;
                         bimtapImage.EndInit();
                         bimtapImage.Freeze();
                     }
                 }
                 catch
                 {
                     bimtapImage = null;
                 }
             }

             return bimtapImage;
         }

         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         private static BitmapImage GetBitmapImage(Uri uriImage, int width)
         {
             BitmapImage bimtapImage = null;

             if (uriImage != null)
             {
                 try
                 {
                     bimtapImage = new BitmapImage();
                     bimtapImage.BeginInit();
                     bimtapImage.UriSource = uriImage;
                     // Only the width is set, so the decoder keeps the aspect ratio. These
                     // properties take effect only between BeginInit and EndInit.
                     bimtapImage.DecodePixelWidth = width;
                     bimtapImage.EndInit();
                 }
                 catch
                 {
                     bimtapImage = null;
                 }
             }

             return bimtapImage;
         }

         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         private static string GetIconSource(string iconName)
         {
             string iconSource = null;

             if (!string.IsNullOrEmpty(iconName))
             {
                 // Unlike image paths, icon paths are also prefixed with
                 // ResourcesInfo.PackApplication.
                 iconSource = ResourcesInfo.PackApplication
                              + ResourcesInfo.ResourceIconFolder + iconName;
             }

             return iconSource;
         }

         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         private static string GetImageSource(string imageName)
         {
             string imageSource = null;

             if (!string.IsNullOrEmpty(imageName))
             {
                 imageSource = ResourcesInfo.ResourceImageFolder + imageName;
             }

             return imageSource;
         }

         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         private static Uri GetLocalUriImage(string imagePath)
         {
             Uri uriImage = null;

             if (!string.IsNullOrEmpty(imagePath)
                 && File.Exists(imagePath))
             {
                 uriImage = new Uri(imagePath, UriKind.Absolute);
             }

             return uriImage;
         }

         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         private static Uri GetUriIcon(string iconName)
         {
             Uri uriIcon = null;
             string iconSource = GetIconSource(iconName);

             if (!String.IsNullOrEmpty(iconSource))
             {
                 // RelativeOrAbsolute accepts the composed string whether or not it carries a
                 // scheme.
                 uriIcon = new Uri(iconSource, UriKind.RelativeOrAbsolute);
             }

             return uriIcon;
         }

         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         private static Uri GetUriImage(string imageName)
         {
             Uri uriImage = null;
             string imageSource = GetImageSource(imageName);

             if (!String.IsNullOrEmpty(imageSource))
             {
                 uriImage = new Uri(imageSource, UriKind.RelativeOrAbsolute);
             }

             return uriImage;
         }

         #endregion
     }
 }
