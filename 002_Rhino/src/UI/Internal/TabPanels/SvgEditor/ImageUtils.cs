/*
 * Rasterising helpers: supersample-then-shrink rendering, redrawing a bitmap as enlarged pixel
 * blocks, SVG-to-bitmap conversion with a blank 48 by 48 fallback, and flattening transparency.
 */
using System;

using Eto.Drawing;

using static Rhino.UI.Internal.TabPanels.SvgEditor.SvgStyles;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  static class ImageUtils
  {
    /// <summary>
    /// Renders a supersampled bitmap and downsamples it to the requested size.
    /// </summary>
    /// <param name="scale">The amount to scale the rendering by before it is downsampled.</param>
    internal static Bitmap GetScaledImage(Size fullSize, float scale, Size downsampledSize, Action<Graphics> renderPass)
    {
      // Drawing happens at fullSize under the scale transform; for example, a 96 by 96 fullSize at
      // scale 2 shrunk to 48 by 48.
      var renderedImage = new Bitmap(fullSize, PixelFormat.Format32bppRgba);
      using (var g = new Graphics(renderedImage))
      {
        g.AntiAlias = false;
        g.ImageInterpolation = ImageInterpolation.None;
        g.PixelOffsetMode = PixelOffsetMode.Half;
        g.ScaleTransform(scale);
        renderPass.Invoke(g);
      }

      return new Bitmap(renderedImage, downsampledSize.Width, downsampledSize.Height, ImageInterpolation.None);
    }

    /// <summary>
    /// Each pixel becomes a scale-sized square, so pixel (2, 3) at scale 4 fills (8, 12, 4, 4). A
    /// null graphics or image, or a scale of zero or less, draws nothing.
    /// </summary>
    internal static void RenderImagePixelPerfect(Graphics g, Bitmap image, float scale = 1f)
    {
      if (g == null)
      {
        return;
      }

      if (image == null)
      {
        return;
      }

      if (scale <= 0)
      {
        return;
      }

      for (int x = 0; x < image.Width; x++)
      {
        for (int y = 0; y < image.Height; y++)
        {
          var pixel = image.GetPixel(x, y);
          g.FillRectangle(pixel, x * scale, y * scale, scale, scale);
        }
      }
    }

    internal static Bitmap RenderImage(SvgViewModel model, int size)
    {
      if (model.TryGetSvg(out string svg, false))
      {
        bool isDark = model.Mode == CurrentMode.DarkMode;
        return RenderImage(svg, size, isDark);
      }

      // The fallback is 48 by 48 whatever size was requested.
      return new Bitmap(new Size(48, 48), PixelFormat.Format32bppRgb);
    }

    internal static Bitmap RenderImage(string svg, int size, bool isDark)
    {
      return ImageResources.CreateEtoBitmap(svg, size, size, isDark) ?? new Bitmap(new Size(48, 48), PixelFormat.Format32bppRgb);
    }

    /// <summary>
    /// Every pixel is rewritten opaque. In dark mode each channel is multiplied by alpha, so
    /// channel 200 at alpha 128 becomes 100. In light mode fully transparent pixels turn white and
    /// the rest keep their channels.
    /// </summary>
    internal static void FillTransparent(this Bitmap bitmap, bool isDarkMode)
    {
      using (var data = bitmap.Lock())
      {
        for (int x = 0; x < bitmap.Width; x++)
        {
          for (int y = 0; y < bitmap.Height; y++)
          {
            var pixel = data.GetPixel(x, y);
            int a = pixel.Ab;

            int r = GetAdjustedColour(pixel.Rb, a, isDarkMode);
            int g = GetAdjustedColour(pixel.Gb, a, isDarkMode);
            int b = GetAdjustedColour(pixel.Bb, a, isDarkMode);

            data.SetPixel(x, y, Color.FromArgb(r, g, b, 255));
          }
        }
      }
    }

    private static int GetAdjustedColour(int colour, int alpha, bool isDarkMode)
    {
      if (isDarkMode)
      {
        return (colour * alpha) / 255;
      }

      return alpha == 0 ? 255 : colour;
    }
  }
}
