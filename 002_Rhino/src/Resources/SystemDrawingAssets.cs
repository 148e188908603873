/*
 * Loads embedded images from one assembly as System.Drawing icons and bitmaps, through two
 * ResourceCache subclasses. The loading path is chosen by file extension: .ico resources use the
 * icon loaders, .svg resources are rasterized into a 32-bit ARGB bitmap, and other formats are
 * decoded as bitmaps. Icons made from bitmaps wrap PNG data in a one-image ICO stream. The
 * requested size is applied while loading, and a failure reports a size of 0.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using Rhino.UI;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.Display;
using System.Drawing.Imaging;

namespace Rhino.Resources
{
  /// <summary>
  /// Provides access to bitmaps and icons embedded in an assembly as System.Drawing images.
  /// </summary>
  /// <seealso cref="EtoAssets"/>
  public class SystemDrawingAssets
  {
    class IconCache : ResourceCache<Icon, Size>
    {
      internal IconCache(Assembly assembly)
        : base(assembly)
      {
      }

      /// <summary>
      /// An empty requested size keeps the stored size for .ico and raster files and uses the panel
      /// icon size for SVG. A sized raster file passes only the requested width to the loader. The
      /// temporary bitmap is disposed once it has been turned into an icon.
      /// </summary>
      protected override Icon TryLoadImage(string fullPathToResource, Size size, bool autoConvertWhenInDarkMode, out int width, out int height)
      {
        try
        {
          Icon icon = null;
          int w, h;
          ParseSize(size, out w, out h);
          var original = w < 1 || h < 1;
          if (fullPathToResource.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
          {
            icon = original ? DrawingUtilities.IconFromResource(fullPathToResource, Assembly) : DrawingUtilities.IconFromResource(fullPathToResource, size, Assembly);
          }
          else
          {
            if (fullPathToResource.EndsWith(".svg", StringComparison.OrdinalIgnoreCase))
            {
              if (original)
              {
                // use our default icon size if no size is specified
                size = Panels.IconSizeInPixels;
              }
              using (var bitmap = BitmapCache.BitmapFromSvgResource(fullPathToResource, size, Assembly))
              {
                if (bitmap != null)
                {
                  icon = BitmapToIcon(bitmap);
                }
              }
            }
            else
            {
              using (var bmp = (original ? DrawingUtilities.ImageFromResource(fullPathToResource, Assembly) as Bitmap : DrawingUtilities.LoadBitmapWithScaleDown(fullPathToResource, w, Assembly)))
              {
                if (bmp != null)
                {
                  icon = BitmapToIcon(bmp);
                }
              }
            }
          }

          width = icon?.Width ?? 0;
          height = icon?.Height ?? 0;
          return icon;
        }
        catch (Exception)
        {
          width = height = 0;
          return null;
        }
      }

      /// <summary>
      /// Wraps the bitmap's PNG encoding in an ICO container. It writes a 6-byte header (reserved
      /// 0, type 1, one image), then a 16-byte directory entry giving width, height, 32 bits per
      /// pixel, the PNG length and the data offset 22 = 6 + 16. The PNG bytes follow.
      /// </summary>
      Icon BitmapToIcon(Bitmap bitmap) {

        using (var ms = new MemoryStream())
        {
          using (var icon = new MemoryStream())
          {
            using (var iconWriter = new BinaryWriter(icon))
            {
              bitmap.Save(ms, ImageFormat.Png);

              iconWriter.Write((byte)0);
              iconWriter.Write((byte)0);
              iconWriter.Write((short)1);
              iconWriter.Write((short)1);
              iconWriter.Write((byte)bitmap.Width);
              iconWriter.Write((byte)bitmap.Height);
              iconWriter.Write((byte)0);
              iconWriter.Write((byte)0);
              iconWriter.Write((short)0);
              iconWriter.Write((short)32);
              iconWriter.Write((int)ms.Length);
              iconWriter.Write(22);
              iconWriter.Write(ms.ToArray());
              iconWriter.Flush();
              // The stream is rewound so the Icon constructor reads from the header.
              icon.Position = 0;
              return new Icon(icon);
            }
          }
        }
      }

      /// <summary>
      /// Icons are never rescaled here. A size that differs from the one first loaded gets that
      /// same icon, which is then also stored under the new size.
      /// </summary>
      protected override Icon ResizeImage(string fullPathToResource, Icon image, Size size)
      {
        return image;
      }

      protected override void ParseSize(Size size, out int width, out int height)
      {
        width = size.Width;
        height = size.Height;
      }

      protected override void ParseSize(Icon image, out int width, out int height)
      {
        width = image.Width;
        height = image.Height;
      }

      protected override Size EmptySize => Size.Empty;
    }

    class BitmapCache : ResourceCache<Bitmap, Size>
    {
      internal BitmapCache(Assembly assembly) : base(assembly)
      {
      }

      /// <summary>
      /// Unlike the icon cache, .ico resources are converted to bitmaps here. SVG rendering falls
      /// back to the panel icon size when no size is given.
      /// </summary>
      protected override Bitmap TryLoadImage(string fullPathToResource, Size size, bool autoConvertWhenInDarkMode, out int width, out int height)
      {
        try
        {
          Bitmap bmp = null;
          int w, h;
          ParseSize(size, out w, out h);
          var original = w < 1 || h < 1;
          if (fullPathToResource.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
          {
            bmp = original ? DrawingUtilities.BitmapFromIconResource(fullPathToResource, Assembly) : DrawingUtilities.BitmapFromIconResource(fullPathToResource, size, Assembly);
          }
          else if (fullPathToResource.EndsWith(".svg", StringComparison.OrdinalIgnoreCase))
          {
            bmp = BitmapFromSvgResource(fullPathToResource, original ? Panels.IconSizeInPixels : size, Assembly);
          }
          else
          {
            bmp = original ? DrawingUtilities.ImageFromResource(fullPathToResource, Assembly) as Bitmap : DrawingUtilities.LoadBitmapWithScaleDown(fullPathToResource, w, Assembly);
          }

          width = bmp?.Width ?? 0;
          height = bmp?.Height ?? 0;
          return bmp;
        }
        catch
        {
          width = height = 0;
          return null;
        }
      }

      /// <summary>
      /// Renders the SVG text into RGBA bytes at the given size, then copies them into a locked
      /// 32bpp ARGB bitmap. The source is read four bytes per pixel with no row padding. An empty
      /// SVG string, null pixel data or any exception gives null.
      /// </summary>
      internal static unsafe Bitmap BitmapFromSvgResource(string fullPathToResource, Size size, Assembly assembly)
      {
        byte[] pixelBytes = Array.Empty<byte>();

        try
        {
          var str = ImageResources.SvgFromResourceId(fullPathToResource, assembly);
          if (string.IsNullOrWhiteSpace(str))
            return null;

          pixelBytes = DrawingUtilities.PixelsFromSvg(str, size.Width, size.Height, false, Color.Empty);
          if (pixelBytes == null)
            return null;

          var bitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
          var bitmapData = bitmap.LockBits(Rectangle.FromLTRB(0, 0, size.Width, size.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
          fixed (byte* ptr = pixelBytes)
          {
            var dst = (byte*)bitmapData.Scan0;
            var src = ptr;
            for (int y = 0; y < size.Height; y++)
            {
              // Each row starts at its own Stride offset, which can exceed width × 4. Pixels are
              // written as 32-bit values that MakeArgb builds from the source's R, G, B, A byte
              // order.
              int* p = (int*)dst;

              for (int x = 0; x < size.Width; x++)
              {
                // note: this assumes alpha is already pre-multiplied in system.drawing correctly which apparently is the default
                var r = *src++;
                var g = *src++;
                var b = *src++;
                var a = *src++;
                // assume bitmap is already pre-multiplied correctly for a = 255
                *p++ = DrawingUtilities.MakeArgb(a, r, g, b);
              }

              dst += bitmapData.Stride;
            }
          }
          bitmap.UnlockBits(bitmapData);

          return bitmap;
        }
        catch
        {
          return null;
        }
      }

      /// <summary>
      /// Draws the source into a new bitmap of the same pixel format using high-quality bicubic
      /// interpolation. SourceCopy writes source pixels, alpha included, without blending them over
      /// the blank target. Any exception gives null.
      /// </summary>
      protected override Bitmap ResizeImage(string fullPathToResource, Bitmap image, Size size)
      {
        try
        {
          if (size.Width < 1 || size.Height < 1)
            return image;
          var bitmap = new Bitmap(size.Width, size.Height, image.PixelFormat);
          using (var gr = Graphics.FromImage(bitmap))
          {
            gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            gr.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
            gr.DrawImage(image, 0, 0, size.Width, size.Height);
            return bitmap;
          }
        }
        catch
        {
          return null;
        }
      }

      protected override void ParseSize(Size size, out int width, out int height)
      {
        width = size.Width;
        height = size.Height;
      }

      protected override void ParseSize(Bitmap image, out int width, out int height)
      {
        width = image.Width;
        height = image.Height;
      }

      protected override Size EmptySize => Size.Empty;
    }

    /// <summary>
    /// Icons and bitmaps are cached apart, so one resource requested both ways is loaded twice.
    /// </summary>
    internal SystemDrawingAssets(Assembly assembly)
    {
      Icons = new IconCache(assembly);
      Bitmaps = new BitmapCache(assembly);
    }

    /// <summary>
    /// Gets the icon cache.
    /// </summary>
    /// <value>The icon cache.</value>
    public ResourceCache<Icon, Size> Icons { get; }

    /// <summary>
    /// Gets the bitmap cache.
    /// </summary>
    public ResourceCache<Bitmap, Size> Bitmaps { get; }
  }
}
