/*
 * Loads embedded images from one assembly as Eto icons and bitmaps, through two ResourceCache
 * subclasses that share that assembly. The base cache chooses which resource name to load and
 * calls TryLoadImage once per cache key. It then calls ResizeImage for other sizes, and these
 * subclasses supply that loading and scaling. SVG resources are rasterized at the requested pixel
 * size, or at the panel icon size when none is given; other formats are decoded at their stored
 * size and scaled afterwards. Icons built from SVG carry one frame per distinct screen pixel
 * scale.
 */
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.Display;
using System.Runtime.Caching;
using static Rhino.Resources.Internal;

namespace Rhino.Resources
{
  /// <summary>
  /// Provides access to images and icons embedded in an assembly as Eto images.
  /// </summary>
  /// <seealso cref="SystemDrawingAssets"/>
  public class EtoAssets
  {
    class IconCache : ResourceCache<Icon, Size>
    {
      internal IconCache(Assembly assembly) : base(assembly)
      {
      }

      /// <summary>
      /// The out width and height are the icon's size as loaded, before any resize, and both are -1
      /// when loading throws. A requested width or height below 1 means "as stored", so no resize
      /// is done.
      /// </summary>
      protected override Icon TryLoadImage(string fullPathToResource, Size size, bool autoConvertWhenInDarkMode, out int width, out int height)
      {
        try
        {
          var icon = IconFromResource(fullPathToResource, autoConvertWhenInDarkMode, size);

          width = icon?.Width ?? 0;
          height = icon?.Height ?? 0;

          if (size.Width < 1 || size.Height < 1)
            return icon;

          // The loaded icon is disposed once WithSize has been called, so only the sized result is
          // returned and cached; a null icon gives null.
          var resized = icon?.WithSize(size);
          icon?.Dispose();
          return resized;
        }
        catch
        {
          width = height = -1;
          return null;
        }
      }

      private Icon IconFromResource(string fullPathToResource, bool autoConvertWhenInDarkMode, Size size)
      {
        // Raster names load at their stored size and ignore the size argument; only SVG names use
        // it.
        if (!IsSvgResourceName(fullPathToResource))
        {
          return Icon.FromResource(fullPathToResource, Assembly);
        }

        // SVG icons need the target size because they are rasterized rather than decoded at a
        // fixed size; without one they get the default icon size.
        return FromSvg(fullPathToResource, size.Width < 1 || size.Height < 1 ? new Size(Panels.IconSizeInPixels.Width, Panels.IconSizeInPixels.Height) : size);
      }

      /// <summary>
      /// Builds a multi-frame icon. The scale-1 frame is the requested size, and each screen scale
      /// not seen yet adds a frame whose sides are rounded to an even number. For example 20 × 1.25
      /// = 25, and 25 / 2 = 12.5, which Math.Round takes to 12 (midpoint to even), so that frame is
      /// 24 wide. A frame that fails to load is left out, but a failed scale-1 frame returns null.
      /// </summary>
      Icon FromSvg(string fullPathToResource, Size size)
      {
        var bitmap = BitmapCache.BitmapFromResource(fullPathToResource, size, Assembly);
        if (bitmap == null)
          return null;
        var frames = new List<IconFrame>();
        frames.Add(new IconFrame(1f, bitmap));
        var iconSizes = new List<float>();
        iconSizes.Add(1f);
        foreach (var screen in Screen.Screens)
        {
          var pixelScale = screen.LogicalPixelSize;
          if (iconSizes.Contains(pixelScale))
            continue;
          
          var width = (int)Math.Round((size.Width * pixelScale) / 2d) * 2;
          var height = (int)Math.Round((size.Height * pixelScale) / 2d) * 2;
          iconSizes.Add(pixelScale);
          bitmap = BitmapCache.BitmapFromResource(fullPathToResource, new Size(width, height), Assembly);
          if (bitmap != null)
            frames.Add(new IconFrame(pixelScale, bitmap));
        }
        // The 2x frame is built from double the requested size and is added only when no attached
        // screen already reported a scale of 2.
        if (HostUtils.RunningOnOSX && !iconSizes.Contains(2f))
        {
          // for mac retina icons
          bitmap = BitmapCache.BitmapFromResource(fullPathToResource, size * 2, Assembly);
          if (bitmap != null)
            frames.Add(new IconFrame(2f, bitmap));
        }
        return new Icon(frames.ToArray());
      }

      /// <summary>
      /// An icon loaded with a size below 1 is returned as is. SVG icons are rasterized again at
      /// the target size, and they fall back to WithSize only when that yields null.
      /// </summary>
      protected override Icon ResizeImage(string fullPathToResource, Icon image, Size size)
      {
        if (image.Width < 1 || image.Height < 1)
          return image;

        // For SVG icons, reload from the SVG source at the target size for high-resolution multi-frame output
        if (IsSvgResourceName(fullPathToResource))
        {
          var iconFromSvg = FromSvg(fullPathToResource, size);
          if (iconFromSvg != null)
            return iconFromSvg;
        }

        // Create a scaled version for non-SVG resources
        return image?.WithSize(size);
      }

      protected override void ParseSize(Size size, out int width, out int height)
      {
        width = size.Width;
        height = size.Height;
      }

      protected override void ParseSize(Icon image, out int width, out int height)
      {
        width = image?.Width ?? 0;
        height = image?.Height ?? 0;
      }

      protected override Size EmptySize => Size.Empty;
    }

    /// <summary>
    /// Its static BitmapFromResource is also the rasterizer behind the icon cache's SVG frames.
    /// </summary>
    internal class BitmapCache : ResourceCache<Bitmap, Size>

    {
      public BitmapCache(Assembly assembly)
        : base(assembly)
      {
      }

      /// <summary>
      /// SVG resources are rasterized at the requested size, or at the panel icon size when none is
      /// given, while raster resources load at their stored size. The out width and height describe
      /// the bitmap before ResizeImage. A bitmap that already has the requested size is returned as
      /// loaded.
      /// </summary>
      protected override Bitmap TryLoadImage(string fullPathToResource, Size size, bool autoConvertWhenInDarkMode, out int width, out int height)
      {
        try
        {
          var instance = BitmapFromResource(fullPathToResource, size.Width < 1 || size.Height < 1 ? new Size(Panels.IconSizeInPixels.Width, Panels.IconSizeInPixels.Height) : size, Assembly);

          width = instance?.Width ?? 0;
          height = instance?.Height ?? 0;

          // a size is specified, we need to resize the image
          if (size.Width < 1 || size.Height < 1)
            return instance;

          if (width == size.Width && height == size.Height)
            return instance;

          return ResizeImage(fullPathToResource, instance, size);
        }
        catch
        {
          width = height = -1;
          return null;
        }
      }
      internal static Bitmap BitmapFromResource(string fullPathToResource, Size size, Assembly assembly)
      {
        if (IsSvgResourceName(fullPathToResource))
        {
          return ImageResources.CreateEtoBitmap(fullPathToResource, assembly, size.Width, size.Height, false);
        }
        else
        {
          return Bitmap.FromResource(fullPathToResource, assembly);
        }
      }

      /// <summary>
      /// Raster bitmaps are scaled by drawing them into a new 32-bit RGBA bitmap with a half-pixel
      /// offset. Any exception there gives null, which the base cache returns but does not store.
      /// </summary>
      protected override Bitmap ResizeImage(string fullPathToResource, Bitmap image, Size size)
      {
        if (size.Width < 1 || size.Height < 1)
          return image;

        // For SVG resources, load directly at the target resolution
        if (IsSvgResourceName(fullPathToResource))
        {
          var svgBitmap = ImageResources.CreateEtoBitmap(fullPathToResource, Assembly, size.Width, size.Height, false);
          if (svgBitmap != null)
            return svgBitmap;
        }

        // For non-SVG resources, use graphics scaling
        try
        {
          var bitmap = new Bitmap(size, PixelFormat.Format32bppRgba);
          using (var gr = new Graphics(bitmap))
          {
            gr.PixelOffsetMode = PixelOffsetMode.Half;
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
        width = image?.Width ?? 0;
        height = image?.Height ?? 0;
      }

      protected override Size EmptySize => Size.Empty;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EtoAssets"/> class.
    /// </summary>
    /// <param name="assembly">Assembly with embedded resources.</param>
    internal EtoAssets(Assembly assembly)
    {
      // Both caches read the same assembly but keep separate entries, so a resource requested both
      // as an icon and as a bitmap is loaded once for each.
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
    /// <value>The bitmap cache.</value>
    public ResourceCache<Bitmap, Size> Bitmaps { get; }

    /// <summary>
    /// Whether the resource name indicates an SVG file (by extension, case-insensitive).
    /// </summary>
    internal static bool IsSvgResourceName(string resourcePath) =>
      resourcePath != null && resourcePath.EndsWith(".svg", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Returns 1 followed by each distinct logical pixel scale of the attached screens, in screen
    /// order. For example, screens at 1 and 1.5 give [1, 1.5], and two screens at 2 give [1, 2].
    /// </summary>
    internal static IEnumerable<float> IconFrameScales()
    {
      var frames = new List<float>() { 1f };

      foreach (var screen in Screen.Screens)
      {
        var scale = screen.LogicalPixelSize;
        if (!frames.Contains(scale))
        {
          frames.Add(scale);
        }
      }

      return frames;
    }

    /// <summary>
    /// Non-SVG ids come straight from the icon cache. For SVG ids, the bitmap at the requested size
    /// becomes the scale-1 frame, and every other scale fetches a separately cached bitmap whose
    /// size is truncated: 22 × 1.25 = 27.5 gives 27. Frames that fail to load are dropped, and a
    /// failed base bitmap makes the result null.
    /// </summary>
    internal Icon CreateScaledIcon(string resourceId, Size size)
    {
      if (string.IsNullOrWhiteSpace(resourceId))
        return null;
      
      if (!IsSvgResourceName(resourceId))
      {
        return Icons.TryGet(resourceId, size);
      }
      // check for svg
      var bitmap = Bitmaps.TryGet(resourceId, size);
      if (bitmap == null)
        return null;

      var frames = new List<IconFrame>();

      foreach (var scale in IconFrameScales())
      {
        var scaledBitmap = 1f == scale ? bitmap : Bitmaps.TryGet(resourceId, new Size((int)(size.Width * scale), (int)(size.Height * scale)));  
        if (scaledBitmap != null)
        {
          frames.Add(new IconFrame(scale, scaledBitmap));
        }
      }
      return new Icon(frames.ToArray());
    }
  }
}
