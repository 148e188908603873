/*
 * Holds a raster image and places it, centred and scaled to fit with its aspect ratio kept, either
 * in the world area for SVG export or in the drawable viewport on screen. The image is embedded in
 * the SVG as base64 PNG data. The element applies no dynamic transform and draws no selection
 * highlight.
 */
using Eto.Drawing;
using Rhino.Geometry;
using System;
using System.Linq;
using System.Text;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  class SvgImageElement : SvgElement
  {
    public SvgImageElement(Bitmap image)
      : base(Colors.Transparent, 0.0f, Colors.Transparent, Colors.Transparent, Colors.Transparent)
    {
      _bitmap = image;
    }

    Bitmap? _bitmap;

    public override bool IsValid => _bitmap is not null;

    public override SvgElement CloneWithAppliedTransform()
    {
      if (null == _bitmap)
      {
        return null;
      }
      // The clone copies the bitmap and ignores any dynamic transform.
      Bitmap image = _bitmap.Clone();
      return new SvgImageElement(image);
    }

    public override string ComposeSvgString(SSE_SvgViewModel8 vm)
    {
      if (null == _bitmap)
        return null;

      float w = _bitmap.Width;
      float h = _bitmap.Height;
      RectangleF rect = new Rectangle(0, 0, vm.WorldSize.Width, vm.WorldSize.Height);
      // The larger of the two size ratios decides the fit. Example: a 200 by 100 image in a 100 by
      // 100 world gives 2 > 1, so the height becomes 100/200*100 = 50 and the top 50 - 25 = 25.
      if (w / rect.Width > h / rect.Height)
      {
        float adjust_height = h / w * rect.Width;
        rect.Top = rect.Center.Y - adjust_height * 0.5f;
        rect.Height = adjust_height;
      }
      else
      {
        float adjust_width = w / h * rect.Height;
        rect.Left = rect.Center.X - adjust_width * 0.5f;
        rect.Width = adjust_width;
      }

      StringBuilder sb = new StringBuilder();
      sb.Append("  <image href=\"data:image/png;charset=utf-8;base64,");

      // The PNG bytes are encoded inline, so the export needs no external file.
      string base_64_string = Convert.ToBase64String(_bitmap.ToByteArray(ImageFormat.Png));
      sb.Append(base_64_string);
      sb.Append('\"');

      sb.Append(FormatAttributeString(" x", rect.Left));
      sb.Append(FormatAttributeString(" y", rect.Top));
      sb.Append(FormatAttributeString(" width", rect.Width));
      sb.Append(FormatAttributeString(" height", rect.Height));
      sb.Append("/>");

      return sb.ToString();
    }

    public override void Draw(Graphics g, SSE_SvgViewModel8 vm)
    {
      if (vm.CreatingSelectionBuffer)
        return;
      // Empty or zero-sized bitmaps are skipped before the ratios below divide by width and
      // height.
      if (_bitmap is null || _bitmap.Width < 1 || _bitmap.Height < 1)
        return;
      float w = _bitmap.Width;
      float h = _bitmap.Height;
      RectangleF rect = vm.DrawableViewportRect;
      if (w / rect.Width > h / rect.Height)
      {
        float adjust_height = h / w * rect.Width;
        rect.Top = rect.Center.Y - adjust_height * 0.5f;
        rect.Height = adjust_height;
      }
      else
      {
        float adjust_width = w / h * rect.Height;
        rect.Left = rect.Center.X - adjust_width * 0.5f;
        rect.Width = adjust_width;
      }
      g.DrawImage(_bitmap, rect.Left, rect.Top, rect.Width, rect.Height);
    }
  }
}
