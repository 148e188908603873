// Stand-in for the CAD host's drawing helpers.
namespace Rhino.UI
{
  public static class DrawingUtilities
  {
    /// <summary>Preview polylines of a linetype along a curve: kind 0 fills, 1 bands, 2 shapes (no geometry kernel here: none).</summary>
    public static System.Collections.Generic.List<System.Drawing.PointF[]> CreateLinetypePreviewGeometryEx(Rhino.Geometry.Curve curve, Rhino.DocObjects.Linetype linetype, int width, int height, double lengthScale, int kind) => new System.Collections.Generic.List<System.Drawing.PointF[]>();
    /// <summary>A blank bitmap of the asked size (the stand-in renders no SVG); null for an empty svg.</summary>
    public static System.Drawing.Bitmap BitmapFromSvg(string svg, int width, int height, bool adjustForDarkMode) => string.IsNullOrEmpty(svg) ? null : new System.Drawing.Bitmap(width, height);
    public static System.Drawing.Bitmap BitmapFromSvg(string svg, int width, int height) => BitmapFromSvg(svg, width, height, false);
    /// <summary>Inverts the pixel's lightness, as the host does for dark mode icons.</summary>
    public static void DarkModeConvertPixel(ref byte red, ref byte green, ref byte blue)
    {
      red = (byte)(255 - red);
      green = (byte)(255 - green);
      blue = (byte)(255 - blue);
    }
    /// <summary>The icon in the assembly's manifest resource, or null when there is none.</summary>
    public static System.Drawing.Icon IconFromResource(string resourceName, System.Drawing.Size size, System.Reflection.Assembly assembly)
    {
      using (var stream = assembly?.GetManifestResourceStream(resourceName ?? string.Empty))
        return stream == null ? null : new System.Drawing.Icon(stream, size);
    }
    public static System.Drawing.Icon IconFromResource(string resourceName, System.Reflection.Assembly assembly) { using (var stream = assembly?.GetManifestResourceStream(resourceName ?? string.Empty)) return stream == null ? null : new System.Drawing.Icon(stream); }
    public static System.Drawing.Image ImageFromResource(string resourceName, System.Reflection.Assembly assembly) { using (var stream = assembly?.GetManifestResourceStream(resourceName ?? string.Empty)) return stream == null ? null : new System.Drawing.Bitmap(System.Drawing.Image.FromStream(stream)); }
    public static System.Drawing.Bitmap LoadBitmapWithScaleDown(string resourceName, int width, System.Reflection.Assembly assembly) { var image = ImageFromResource(resourceName, assembly); if (image == null) return null; var height = image.Width > 0 ? image.Height * width / image.Width : width; return new System.Drawing.Bitmap(image, new System.Drawing.Size(width, System.Math.Max(1, height))); }
    public static System.Drawing.Bitmap BitmapFromIconResource(string resourceName, System.Reflection.Assembly assembly) => IconFromResource(resourceName, assembly)?.ToBitmap();
    public static System.Drawing.Bitmap BitmapFromIconResource(string resourceName, System.Drawing.Size size, System.Reflection.Assembly assembly) => IconFromResource(resourceName, size, assembly)?.ToBitmap();
    /// <summary>The host renders SVG natively; no renderer here: an SVG gives a blank (transparent) RGBA buffer of the asked size; no SVG or no size gives null.</summary>
    public static byte[] PixelsFromSvg(string svg, int width, int height, bool adjustForDarkMode, System.Drawing.Color backgroundColor)
      => string.IsNullOrEmpty(svg) || width < 1 || height < 1 ? null : new byte[width * height * 4];
    public static byte[] PixelsFromSvg(string svg, int width, int height, bool flag, System.Drawing.Color backgroundColor, bool adjustForDarkMode)
      => PixelsFromSvg(svg, width, height, adjustForDarkMode, backgroundColor);
    public static int MakeArgb(byte a, byte r, byte g, byte b) => (a << 24) | (r << 16) | (g << 8) | b;
    /// <summary>The largest extent of the linetype's shapes (no geometry kernel here: 0).</summary>
    public static double LinetypeMaxShapeExtent(Rhino.DocObjects.Linetype linetype) => 0;
  }
}
