// Stand-in for an Eto platform (no Eto platform package is served): drawing. Graphics accepts every
// drawing call and draws nothing; it keeps its transform and clip. Fonts keep their family, size and
// style and measure text with plausible fixed metrics.
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

namespace Eto.Headless.Handlers
{
  /// <summary>
  /// Graphics, paths and fonts here hold no pixels or shapes, only what later queries read back:
  /// transforms, bounding boxes, and sizes worked out from fixed ratios rather than by a renderer.
  /// </summary>
  public class GraphicsHandler : HeadlessHandler
  {
    private readonly Stack<IMatrix> saved = new Stack<IMatrix>();
    private IMatrix transform;
    private Bitmap image;
    private RectangleF? clip;

    private IMatrix Transform => transform ?? (transform = Matrix.Create());

    public void CreateFromImage(Bitmap image) => this.image = image;

    public SizeF MeasureString(Font font, string text) => FontHandler.Measure(font, text);

    public void TranslateTransform(float offsetX, float offsetY) => Transform.Translate(offsetX, offsetY);

    public void RotateTransform(float angle) => Transform.Rotate(angle);

    public void ScaleTransform(float scaleX, float scaleY) => Transform.Scale(scaleX, scaleY);

    public void MultiplyTransform(IMatrix matrix) => Transform.Prepend(matrix);

    public void SaveTransform() => saved.Push(Transform.Clone());

    public void RestoreTransform()
    {
      if (saved.Count > 0)
        transform = saved.Pop();
    }

    public IMatrix CurrentTransform => Transform.Clone();

    /// <summary>
    /// With no clip and no image the bounds are a fixed 1920 by 1080, not the size of any real
    /// surface.
    /// </summary>
    public RectangleF ClipBounds => clip ?? (image != null ? new RectangleF(0, 0, image.Width, image.Height) : new RectangleF(0, 0, 1920, 1080));

    public void SetClip(RectangleF rectangle) => clip = rectangle;

    public void SetClip(IGraphicsPath path) => clip = path?.Bounds;

    public void ResetClip() => clip = null;
  }

  public class MatrixHandler : HeadlessHandler
  {
    private float xx = 1, yx, xy, yy = 1, x0, y0;

    public void Create()
    {
      xx = yy = 1;
      yx = xy = x0 = y0 = 0;
    }

    public void Create(float xx, float yx, float xy, float yy, float x0, float y0)
    {
      this.xx = xx;
      this.yx = yx;
      this.xy = xy;
      this.yy = yy;
      this.x0 = x0;
      this.y0 = y0;
    }

    public float[] Elements => new[] { xx, yx, xy, yy, x0, y0 };

    public float Xx { get => xx; set => xx = value; }

    public float Yx { get => yx; set => yx = value; }

    public float Xy { get => xy; set => xy = value; }

    public float Yy { get => yy; set => yy = value; }

    public float X0 { get => x0; set => x0 = value; }

    public float Y0 { get => y0; set => y0 = value; }

    public void Rotate(float angle)
    {
      var radians = angle * Math.PI / 180;
      var cos = (float)Math.Cos(radians);
      var sin = (float)Math.Sin(radians);
      Prepend(cos, sin, -sin, cos, 0, 0);
    }

    public void RotateAt(float angle, float centerX, float centerY)
    {
      Translate(centerX, centerY);
      Rotate(angle);
      Translate(-centerX, -centerY);
    }

    public void Translate(float offsetX, float offsetY) => Prepend(1, 0, 0, 1, offsetX, offsetY);

    public void Scale(float scaleX, float scaleY) => Prepend(scaleX, 0, 0, scaleY, 0, 0);

    public void ScaleAt(float scaleX, float scaleY, float centerX, float centerY)
    {
      Translate(centerX, centerY);
      Scale(scaleX, scaleY);
      Translate(-centerX, -centerY);
    }

    public void Skew(float skewX, float skewY) => Prepend(1, (float)Math.Tan(skewY * Math.PI / 180), (float)Math.Tan(skewX * Math.PI / 180), 1, 0, 0);

    // Append: this first, then the other. Prepend: the other first, then this.
    public void Append(IMatrix matrix) => Compose(matrix.Xx, matrix.Yx, matrix.Xy, matrix.Yy, matrix.X0, matrix.Y0, xx, yx, xy, yy, x0, y0);

    public void Prepend(IMatrix matrix) => Prepend(matrix.Xx, matrix.Yx, matrix.Xy, matrix.Yy, matrix.X0, matrix.Y0);

    private void Prepend(float bxx, float byx, float bxy, float byy, float bx0, float by0) => Compose(xx, yx, xy, yy, x0, y0, bxx, byx, bxy, byy, bx0, by0);

    // this = A after B
    private void Compose(float axx, float ayx, float axy, float ayy, float ax0, float ay0, float bxx, float byx, float bxy, float byy, float bx0, float by0)
    {
      xx = axx * bxx + axy * byx;
      yx = ayx * bxx + ayy * byx;
      xy = axx * bxy + axy * byy;
      yy = ayx * bxy + ayy * byy;
      x0 = axx * bx0 + axy * by0 + ax0;
      y0 = ayx * bx0 + ayy * by0 + ay0;
    }

    public void Invert()
    {
      var det = xx * yy - xy * yx;
      if (det == 0)
        throw new InvalidOperationException("The matrix cannot be inverted");
      Create(yy / det, -yx / det, -xy / det, xx / det, (xy * y0 - yy * x0) / det, (yx * x0 - xx * y0) / det);
    }

    public PointF TransformPoint(Point point) => TransformPoint((PointF)point);

    public PointF TransformPoint(PointF point) => new PointF(xx * point.X + xy * point.Y + x0, yx * point.X + yy * point.Y + y0);

    public IMatrix Clone() => Matrix.Create(xx, yx, xy, yy, x0, y0);
  }

  /// <summary>
  /// Keeps only a bounding box and the current point, not the figures, so bounds and hit tests are
  /// those of the box.
  /// </summary>
  public class GraphicsPathHandler : HeadlessHandler
  {
    private bool empty = true;
    private float left, top, right, bottom;
    private PointF current;

    private void Include(float x, float y)
    {
      if (empty)
      {
        left = right = x;
        top = bottom = y;
        empty = false;
        return;
      }
      left = Math.Min(left, x);
      right = Math.Max(right, x);
      top = Math.Min(top, y);
      bottom = Math.Max(bottom, y);
    }

    private void Include(float x, float y, float width, float height)
    {
      Include(x, y);
      Include(x + width, y + height);
    }

    public RectangleF Bounds => empty ? RectangleF.Empty : RectangleF.FromSides(left, top, right, bottom);

    public bool IsEmpty => empty;

    public PointF CurrentPoint => current;

    public void AddLine(float startX, float startY, float endX, float endY)
    {
      Include(startX, startY);
      Include(endX, endY);
      current = new PointF(endX, endY);
    }

    public void AddLines(IEnumerable<PointF> points)
    {
      foreach (var p in points)
      {
        Include(p.X, p.Y);
        current = p;
      }
    }

    public void LineTo(float x, float y) => AddLine(current.X, current.Y, x, y);

    public void MoveTo(float x, float y) => current = new PointF(x, y);

    /// <summary>
    /// Angles are ignored: an arc adds the bounds of its whole ellipse.
    /// </summary>
    public void AddArc(float x, float y, float width, float height, float startAngle, float sweepAngle) => Include(x, y, width, height);

    /// <summary>
    /// Control points count as points of the path, so the box can be larger than the curve itself.
    /// </summary>
    public void AddBezier(PointF start, PointF control1, PointF control2, PointF end) => AddLines(new[] { start, control1, control2, end });

    public void AddCurve(IEnumerable<PointF> points, float tension) => AddLines(points);

    public void AddEllipse(float x, float y, float width, float height) => Include(x, y, width, height);

    public void AddRectangle(float x, float y, float width, float height) => Include(x, y, width, height);

    public void AddPath(IGraphicsPath path, bool connect)
    {
      if (path == null || path.IsEmpty)
        return;
      var bounds = path.Bounds;
      Include(bounds.X, bounds.Y, bounds.Width, bounds.Height);
    }

    public void Transform(IMatrix matrix)
    {
      if (empty)
        return;
      var corners = new[] { new PointF(left, top), new PointF(right, top), new PointF(left, bottom), new PointF(right, bottom) }
        .Select(matrix.TransformPoint).ToList();
      empty = true;
      foreach (var p in corners)
        Include(p.X, p.Y);
      current = matrix.TransformPoint(current);
    }

    public IGraphicsPath Clone()
    {
      var copy = GraphicsPath.Create();
      if (copy is GraphicsPathHandler handler)
      {
        handler.empty = empty;
        handler.left = left;
        handler.top = top;
        handler.right = right;
        handler.bottom = bottom;
        handler.current = current;
        handler.SetValue("FillMode", Get<FillMode>("FillMode"), false);
      }
      return copy;
    }

    /// <summary>
    /// Any point inside the bounding box counts as inside, and StrokeContains ignores the pen.
    /// </summary>
    public bool FillContains(PointF point) => !empty && Bounds.Contains(point);

    public bool StrokeContains(Pen pen, PointF point) => FillContains(point);
  }

  public class FontHandler : HeadlessHandler
  {
    /// <summary>Size in points of the platform's default font.</summary>
    public const float DefaultSize = 9f;

    private FontFamily family;

    public void Create(FontFamily family, float size, FontStyle style, FontDecoration decoration)
    {
      this.family = family;
      Size = size;
      FontStyle = style;
      FontDecoration = decoration;
    }

    public void Create(SystemFont systemFont, float? size, FontDecoration decoration)
    {
      family = new FontFamily(FontFamilies.SansFamilyName);
      Size = size ?? (systemFont == SystemFont.ToolTip || systemFont == SystemFont.StatusBar ? DefaultSize - 1 : DefaultSize);
      FontStyle = systemFont == SystemFont.Bold || systemFont == SystemFont.TitleBar ? FontStyle.Bold : FontStyle.None;
      FontDecoration = decoration;
    }

    public void Create(FontTypeface typeface, float size, FontDecoration decoration)
    {
      family = typeface?.Family ?? new FontFamily(FontFamilies.SansFamilyName);
      Size = size;
      FontStyle = typeface?.FontStyle ?? FontStyle.None;
      FontDecoration = decoration;
    }

    public float Size { get; private set; }

    public FontStyle FontStyle { get; private set; }

    public FontDecoration FontDecoration { get; private set; }

    public FontFamily Family => family;

    public string FamilyName => family?.Name;

    // pixel metrics at 96 dpi
    private float Em => Size * 96f / 72f;

    public float Ascent => Em * 0.8f;

    public float Descent => Em * 0.2f;

    public float Leading => Em * 0.2f;

    public float LineHeight => Ascent + Descent + Leading;

    public float Baseline => Ascent;

    public float XHeight => Em * 0.5f;

    public float UnderlinePosition => Em * 0.1f;

    public float UnderlineThickness => Math.Max(1f, Em * 0.05f);

    /// <summary>
    /// Widths are fixed per character: at 9 pt, Em is 12 px, a character is 6.6 px (7.2 bold) and a
    /// line is 14.4 px, so "ab\ncde" measures 19.8 by 28.8.
    /// </summary>
    public SizeF MeasureString(string text)
    {
      var lines = (text ?? "").Replace("\r\n", "\n").Split('\n');
      var charWidth = Em * ((FontStyle & FontStyle.Bold) != 0 ? 0.6f : 0.55f);
      return new SizeF(lines.Max(l => l.Length) * charWidth, lines.Length * LineHeight);
    }

    internal static SizeF Measure(Font font, string text)
    {
      var handler = (font ?? SystemFonts.Default()).Handler as FontHandler;
      return handler?.MeasureString(text) ?? SizeF.Empty;
    }
  }

  public class FontFamilyHandler : HeadlessHandler
  {
    public void Create(string familyName)
    {
      // Eto's generic family names, as the desktop platforms name them
      switch (familyName?.ToUpperInvariant())
      {
        case FontFamilies.SansFamilyName:
          Name = "Sans";
          break;
        case FontFamilies.SerifFamilyName:
          Name = "Serif";
          break;
        case FontFamilies.MonospaceFamilyName:
          Name = "Monospace";
          break;
        case FontFamilies.CursiveFamilyName:
          Name = "Cursive";
          break;
        case FontFamilies.FantasyFamilyName:
          Name = "Fantasy";
          break;
        default:
          Name = familyName;
          break;
      }
    }

    /// <summary>
    /// The family name comes from the first file's name, not from the font inside it;
    /// CreateFromStreams reads nothing and always names it Custom.
    /// </summary>
    public void CreateFromFiles(IEnumerable<string> fileNames) => Name = System.IO.Path.GetFileNameWithoutExtension(fileNames?.FirstOrDefault() ?? "");

    public void CreateFromStreams(IEnumerable<System.IO.Stream> streams) => Name = "Custom";

    public string Name { get; private set; }

    public string LocalizedName => Name;
  }

  public class FontsHandler : HeadlessHandler
  {
    /// <summary>
    /// Only the three generic families are listed, not the fonts installed on the machine.
    /// </summary>
    public IEnumerable<FontFamily> AvailableFontFamilies => new[] { FontFamilies.SansFamilyName, FontFamilies.SerifFamilyName, FontFamilies.MonospaceFamilyName }
      .Select(n => new FontFamily(n)).ToList();

    public bool FontFamilyAvailable(string fontFamily) => AvailableFontFamilies.Any(f => string.Equals(f.Name, new FontFamily(fontFamily).Name, StringComparison.OrdinalIgnoreCase));
  }

  public class FormattedTextHandler : HeadlessHandler
  {
    public SizeF Measure()
    {
      var font = Get<Font>("Font");
      var size = FontHandler.Measure(font, Get<string>("Text"));
      var max = Get<SizeF>("MaximumSize");
      // Wrapping goes by width alone, not by words: 200 px of text in an 80 px maximum gives
      // ceil(2.5) - 1 = 2 extra lines.
      if (max.Width > 0 && size.Width > max.Width)
      {
        var lineHeight = (font?.Handler as FontHandler)?.LineHeight ?? 0;
        var extraLines = (float)Math.Ceiling(size.Width / max.Width) - 1;
        size = new SizeF(max.Width, size.Height + extraLines * lineHeight);
      }
      if (max.Height > 0 && size.Height > max.Height)
        size = new SizeF(size.Width, max.Height);
      return size;
    }
  }

  public class SystemColorsHandler : HeadlessHandler
  {
    public Color DisabledText => Color.FromRgb(0x808080);

    public Color ControlText => Colors.Black;

    public Color HighlightText => Colors.White;

    public Color Control => Color.FromRgb(0xF0F0F0);

    public Color ControlBackground => Colors.White;

    public Color Highlight => Color.FromRgb(0x0078D7);

    public Color WindowBackground => Colors.White;

    public Color SelectionText => Colors.White;

    public Color Selection => Color.FromRgb(0x0078D7);

    public Color LinkText => Colors.Blue;
  }
}
