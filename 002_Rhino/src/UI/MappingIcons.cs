#pragma warning disable 1591 // disable warnings for missing xml tags

using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI
{
  internal static class MappingIcons
  {
    public static Eto.Drawing.Icon Get(string resourceId, int size) => Resources.Assets.Rhino.Eto.CreateScaledIcon(resourceId, new Eto.Drawing.Size(size, size));

    public static void Draw(Eto.Drawing.Graphics graphics, Eto.Drawing.Image image, Eto.Forms.Control control, Eto.Drawing.PointF location)
    {
      if (null == image)
        return;

      var window = control?.ParentWindow;
      // A missing or disposed parent window falls back to a scale of 1, drawing the image at its
      // raw pixel size.
      float logical_pixel_size = null != window && !window.IsDisposed ? window.LogicalPixelSize : 1.0f;
      graphics.DrawPixelPerfectImage(logical_pixel_size, image, location);

    }

    /// <summary>
    /// On macOS the icons are too small. When we resize them they look awful
    /// so copy them into a 32-bit RGBA bitmap of the same size.
    /// </summary>
    public static Eto.Drawing.Bitmap ToIconFrameBitmap(System.Drawing.Bitmap bitmap)
    {
      var b = bitmap.ToEto();
      // Off macOS, or when conversion yields null, the converted bitmap is returned without
      // copying.
      if (null == b || !HostUtils.RunningOnOSX)
        return b;

      var rgba = new Bitmap(b.Size, PixelFormat.Format32bppRgba);
      using (var g = new Graphics(rgba))
      {
        // No interpolation plus a same-size draw copies pixels one to one into the RGBA bitmap
        // without resampling blur.
        g.ImageInterpolation = ImageInterpolation.None;
        g.PixelOffsetMode = PixelOffsetMode.None;
        g.DrawImage(b, 0, 0, b.Width, b.Height);
      }

      return rgba;
    }
  }
}
