/*
 * Supplies the sizes, icons and hand-drawn glyphs used by tab panels: a chevron, an add-panel plus
 * sign, a gear and a close mark. The glyph colors come from ContrastColor, which moves the
 * caller's background color toward light or dark by a fixed amount so each glyph stands out from
 * that background. The chevron is rendered into a cached multi-resolution icon that is rebuilt
 * only when its color changes. The other glyphs are drawn directly into the given Graphics,
 * centered in the given rectangle.
 */
using System;
using System.Collections.Generic;
using ResourceIds = Rhino.Resources.ResourceIds;
using Settings = Rhino.UI.ThemeSettings;
using Colors = Eto.Drawing.Colors;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;

namespace Rhino.UI.Internal.TabPanels
{
  static class Drawing
  {
    public static Size TabIconSize => TabPanelSettings.TabIconDrawingSize;

    /// <summary>
    /// True only when running on macOS in dark mode.
    /// </summary>
    public static bool PreviewImageIsDarkMode => HostUtils.RunningOnOSX && HostUtils.RunningInDarkMode;

    public static Size ImageButtonSize { get; } = new Size(16, 16);

    public static Icon LoadImageButtonIcon(string resourceIdString)
    {
      return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(resourceIdString, ImageButtonSize);
    }

    public static Icon LinkIcon => LoadImageButtonIcon(ResourceIds.LinkSvg);

    public static Icon UnLinkIcon => LoadImageButtonIcon(ResourceIds.UnlinkSvg);

    public static Size PreviewImageSize { get; } = new Size(32, 32);

    public static Padding ToolBarItemPadding => new Padding(3);

    /// <summary>
    /// A padding of 3 on every side adds 6 to each dimension of the toolbar image size.
    /// </summary>
    public static Size ToolBarButtonSize => TabPanelSettings.ToolBarImageDrawingSize + ToolBarItemPadding.Size;

    /// <summary>
    /// Returns 1 on macOS. Elsewhere it returns the largest LogicalPixelSize among all screens,
    /// never less than 1, so a 100% monitor next to a 200% monitor gives 2.
    /// </summary>
    public static float RhinoDpiScale
    {
      get
      {
        if (HostUtils.RunningOnOSX)
          return 1f;

        var dpiScale = 1f;
        foreach (var screen in Screen.Screens)
        {
          // Note: LogicalPixelSize can give slightly irregular values (1.0000001 or 0.99999)
          // instead of the clean whole value Rhino expects (1 or 2)
          // So we take the greater value and let Rhino DPI handling take care of it
          if (screen.LogicalPixelSize > dpiScale)
            dpiScale = screen.LogicalPixelSize;
        }

        return dpiScale;
      }
    }

    public static void DrawChevron(Graphics g, RectangleF r)
    {
      DrawChevron(g, r, false, TabPanelColors.FrameBackgroundColor);
    }

    /// <summary>
    /// A hot chevron uses the stronger gear hot contrast. The image is centered along each axis
    /// where the rectangle is larger than the image, and pinned to the left or top edge otherwise.
    /// </summary>
    public static void DrawChevron(Graphics g, RectangleF r, bool isHot, Color background)
    {
      var chevron = GetChevronIcon(isHot ? GearHotColor(background) : ChevronNormalColor(background));
      var x = r.Width > chevron.Width ? r.Left + (r.Width - chevron.Width) / 2f : r.Left;
      var y = r.Height > chevron.Height ? r.Top + (r.Height - chevron.Height) / 2f : r.Top;
      g.DrawImage(chevron, x, y);
    }

    public static Size ChevronButtonSize { get; } = new Size(16, 13);

    static Color ChevronNormalColor(Color background)
    {
      return GearNormalColor(background);
    }

    public static Icon ChevronIcon => GetChevronIcon(ChevronNormalColor(TabPanelColors.FrameBackgroundColor));

    static Icon _chevronIcon;
    /// <summary>
    /// This value is only compared while an icon is cached, so its starting value never affects the
    /// result.
    /// </summary>
    static Color _chevronColor = Colors.BlanchedAlmond;


    /// <summary>
    /// All callers share one cached icon. Asking for a different color disposes the cached icon and
    /// builds a new one, so an icon returned earlier should not be kept past a call with another
    /// color. The frames for scales 1, 2 and 3 use bitmaps of 8x5, 16x10 and 24x15.
    /// </summary>
    static Icon GetChevronIcon(Color color)
    {
      if (_chevronIcon != null && _chevronColor != color)
      {
        _chevronIcon.Dispose();
        _chevronIcon = null;
      }
      if (_chevronIcon == null)
      {
        _chevronColor = color;
        _chevronIcon = new Icon(new IconFrame(1f, CreateChevronBitmap(8, 5, color)), new IconFrame(2f, CreateChevronBitmap(16, 10, color)), new IconFrame(3f, CreateChevronBitmap(24, 15, color)));
      }
      return _chevronIcon;
    }

    /// <summary>
    /// Draws two strokes per row, each 2 px wide and width/2 apart. The offset moves right one
    /// pixel per row up to the middle row and then back, which forms a double chevron pointing
    /// right. For height 5 the offsets are 0, 1, 2, 1, 0.
    /// </summary>
    static Bitmap CreateChevronBitmap(int width, int height, Color color)
    {
      var bitmap = new Bitmap(width, height, PixelFormat.Format32bppRgba);
      using (var g = new Graphics(bitmap))
      {
        g.Clear(Colors.Transparent);
        using (var brush = new SolidBrush(color))
        {
          var count = height;
          var x = width / 2;
          var offset = 0;
          for (var y = 0; y < count; y++)
          {
            g.FillRectangle(brush, offset, y, 2, 1);
            g.FillRectangle(brush, offset + x, y, 2, 1);
            offset += y < count / 2 ? 1 : -1;
          }
        }
      }
      return bitmap;
    }

    public static Size AddPanelButtonSize { get; } = new Size(16, 24);

    public static int ButtonOuterPad { get; } = 8;

    public static int ButtonInnerPad { get; } = 2;

    public static void DrawAddPanel(Graphics g, RectangleF r, bool isHot)
    {
      var color = isHot ? Settings.Frame.Tab.EnabledHover.Text : Settings.Frame.Tab.Unchecked.Text;
      // Takes half the shorter side and clears the low bit to make it even. A 16 by 24 rectangle
      // gives 8, and lineWidth then becomes max(0.5, 8/24) = 0.5.
      var size = (int)(Math.Min(r.Width, r.Height) * 0.5f) & ~1;
      var rCenterX = (float)Math.Round(r.Left + r.Width / 2f);
      var rCenterY = (float)Math.Round(r.Top + r.Height / 2f) - (HostUtils.RunningOnOSX ? 1f : 0f);
      var lineWidth = Math.Max(0.5f, size / 24f);
      var center = size / 2f;
      using (var brush = new SolidBrush(color))
      {
        // The horizontal bar spans the full size, and the two vertical pieces stop at the bar's
        // edges, so the plus sign is made of three rectangles that do not overlap.
        g.FillRectangle(brush, new RectangleF(rCenterX - center, rCenterY - lineWidth, size, lineWidth * 2f));
        g.FillRectangle(brush, new RectangleF(rCenterX - lineWidth, rCenterY - center, lineWidth * 2f, center - lineWidth));
        g.FillRectangle(brush, new RectangleF(rCenterX - lineWidth, rCenterY + lineWidth, lineWidth * 2f, center - lineWidth));
      }
    }

    public static Size GearButtonSize => AddPanelButtonSize;

    public static void DrawGear(Graphics g, RectangleF r, bool isHot, Color background)
    {
      const int count = 8;
      var color = isHot ? GearHotColor(background) : GearNormalColor(background);
      var centerX = (float)Math.Round(r.Left + r.Width / 2f);
      var centerY = (float)Math.Round(r.Top + r.Height / 2f) - (HostUtils.RunningOnOSX ? 1f : 0f);
      var outer = Math.Min(r.Width, r.Height) * 0.24f;
      var inner = outer * 0.7f;
      var hole = outer * 0.3f;
      // Each tooth has four points: a base on the inner radius at plus and minus half around the
      // tooth angle, and a tip on the outer radius at the narrower plus and minus offset, which
      // tapers the tooth. Eight teeth 45 degrees apart form one closed outline.
      var half = Math.PI / count * 0.7;
      var offset = half * 0.65;
      var points = new List<PointF>(count * 4);
      for (var i = 0; i < count; i++)
      {
        var theta = i * (Math.PI * 2) / count;
        points.Add(GearToothPoint(centerX, centerY, inner, theta - half));
        points.Add(GearToothPoint(centerX, centerY, outer, theta - offset));
        points.Add(GearToothPoint(centerX, centerY, outer, theta + offset));
        points.Add(GearToothPoint(centerX, centerY, inner, theta + half));
      }
      // Alternate fill mode leaves the center circle unfilled when the path is filled, so the gear
      // shows a hole.
      var path = new GraphicsPath() { FillMode = FillMode.Alternate };
      path.AddLines(points.ToArray());
      path.CloseFigure();
      path.AddEllipse(centerX - hole, centerY - hole, hole * 2, hole * 2);
      // In dark mode the gear is filled; otherwise only its outline is drawn, with a 0.75 pen.
      if (HostUtils.RunningInDarkMode)
      {
        g.FillPath(color, path);
      }
      else
      {
        using (var pen = new Pen(color, 0.75f))
          g.DrawPath(pen, path);
      }
    }

    static PointF GearToothPoint(float cx, float cy, float radius, double angle)
    {
      return new PointF(cx + radius * (float)Math.Cos(angle), cy + radius * (float)Math.Sin(angle));
    }

    internal static Color ContrastColor(Color background, float offset)
    {
      // Channels range from 0 to 1. When the weighted luminance is below 0.5 the color is
      // lightened by offset, otherwise it is darkened; each channel is then clamped and alpha is
      // forced to opaque. For example, a 0.2 gray with offset 0.38 becomes 0.58, and white becomes
      // 0.62.
      var inverse = 0.299f * background.R + 0.587f * background.G + 0.114f * background.B < 0.5f ? 1f : -1f;
      var color = background;
      color.R = Clamp01(background.R + inverse * offset);
      color.G = Clamp01(background.G + inverse * offset);
      color.B = Clamp01(background.B + inverse * offset);
      color.A = 1;
      return color;
    }

    private static float Clamp01(float value) => value < 0 ? 0 : value > 1f ? 1f : value;

    internal static Color CloseMarkNormalColor(Color background)
    {
      return ContrastColor(background, 0.28f);
    }

    static Color GearNormalColor(Color background)
    {
      return ContrastColor(background, 0.38f);
    }

    static Color GearHotColor(Color background)
    {
      return ContrastColor(background, 0.85f);
    }

    public static Size CloseButtonSize => AddPanelButtonSize;

    public static void DrawClose(Graphics g, RectangleF r, bool isHot, Color background)
    {
      var c = r.Center;
      // Shifts the mark's center half a pixel up and to the left; the hot circle still uses the
      // unshifted center.
      c.X -= 0.5f;
      c.Y -= 0.5f;
      var size = (int)Math.Min(r.Width, r.Height);
      // For a 16 px box, (int)3.2 - 1 = 2, so each stroke runs 2 px from the center along both
      // axes; the offset is never below 1.
      var offset = Math.Max(1, (int)(size * 0.2f) - 1);
      Color color;
      if (isHot)
      {
        // In the hot state a firebrick circle 0.7 of the box size across is painted first, and the
        // white mark is drawn over it.
        g.FillEllipse(Colors.Firebrick, RectangleF.FromCenter(new PointF(r.Center.X, r.Center.Y), new SizeF(size * 0.7f, size * 0.7f)));
        color = Colors.White;
        color.A = 1f;
      }
      else
      {
        color = CloseMarkNormalColor(background);
      }
      using (var pen = new Pen(color, 2))
      {
        g.DrawLine(pen, c.X - offset, c.Y - offset, c.X + offset, c.Y + offset);
        g.DrawLine(pen, c.X - offset, c.Y + offset, c.X + offset, c.Y - offset);
      }
    }
  }
}
