/*
 * Transparent drawable that paints a rounded rectangle with per-corner radii, a fill, an outline
 * and an optional filled band along the top, taking default colours and radius from the shared
 * toolbar style. Outline paths are built once per combination of radii and bounds and kept in a
 * static cache shared by all panels. Each panel remembers the keys it last painted with and
 * releases those entries when its size or radii change or when it is disposed.
 */
namespace Rhino.UI.Internal
{
  using System.Collections.Generic;

  using Eto.Drawing;
  using Eto.Forms;

  using Rhino.UI.Internal.TabPanels;

  internal class RoundedPanel : Drawable
  {
    public Color FillColor { get => PrivateFillColor ?? ToolbarSettings.Instance.Style.Overlay; set => PrivateFillColor = value; }

    public Color BorderColor { get => PrivateBorderColor ?? ToolbarSettings.Instance.Style.Border; set => PrivateBorderColor = value; }

    public float TopLeftRadius { get; set; }

    public float TopRightRadius { get; set; }

    public float BottomRightRadius { get; set; }

    public float BottomLeftRadius { get; set; }

    private Color? PrivateFillColor { get; set; } = ToolbarSettings.Instance.Style.Overlay;

    private Color? PrivateBorderColor { get; set; } = ToolbarSettings.Instance.Style.Border;

    /// <summary>
    /// When true, OnPaint fills a band across the top in BorderColor with only the top corners
    /// rounded. The band is Padding.Top minus Padding.Bottom high.
    /// </summary>
    public bool TopHandle{ get; set; } = false;

    public RoundedPanel()
      : this(ToolbarSettings.Instance.Style.Radius, ToolbarSettings.Instance.Style.Radius, ToolbarSettings.Instance.Style.Radius, ToolbarSettings.Instance.Style.Radius)
    {
      this.Padding = ToolbarSettings.Instance.Style.Radius;
    }

    /// <summary>
    /// Radii come from the argument, but Padding is set from the style radius because the parameter
    /// is reassigned before it is used.
    /// </summary>
    public RoundedPanel(int radius = 4)
      : this(radius, radius, radius, radius)
    {
      radius = ToolbarSettings.Instance.Style.Radius;
      this.Padding = radius;
    }

    public RoundedPanel(int topLeft, int topRight, int bottomRight, int bottomLeft)
    {
      this.TopLeftRadius = topLeft;
      this.TopRightRadius = topRight;
      this.BottomRightRadius = bottomRight;
      this.BottomLeftRadius = bottomLeft;
      // Transparent background, so only the painted shape is visible and the area outside the
      // rounded corners shows through.
      this.BackgroundColor = Colors.Transparent;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      if (this.ClientSize.IsEmpty)
      {
        return;
      }

      if (this.IsDisposed)
      {
        return;
      }

      // Nothing is drawn when both colours are fully transparent.
      if (this.FillColor.A <= 0 && this.BorderColor.A <= 0)
      {
        return;
      }

      var rect = new Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height);
      // Shrinks the rectangle by 2 pixels on every side, so a 100×50 panel draws in (2, 2, 96,
      // 46).
      rect.Inset(2);

      var pathKey = KeyOf(this.TopLeftRadius, this.TopRightRadius, this.BottomRightRadius, this.BottomLeftRadius, rect);
      PathKey? handleKey = this.TopHandle
        ? KeyOf(this.TopLeftRadius, this.TopRightRadius, 0, 0, new Rectangle(rect.X, rect.Y, rect.Width, this.Padding.Top - this.Padding.Bottom))
        : (PathKey?)null;
      // The previous entry is released before Get adds the new one, so resizing replaces cache
      // entries rather than accumulating them.
      if (this.LastPathKey != pathKey)
      {
        Release(this.LastPathKey);
        this.LastPathKey = pathKey;
      }

      if (this.LastHandleKey != handleKey)
      {
        Release(this.LastHandleKey);
        this.LastHandleKey = handleKey;
      }

      // Fetched after the key bookkeeping, so a changed size or radius creates and caches a fresh
      // path here.
      var path = Get(this.TopLeftRadius, this.TopRightRadius, this.BottomRightRadius, this.BottomLeftRadius, rect);

      if (this.FillColor.Ab > 0)
      {
        e.Graphics.FillPath(this.FillColor, path);
      }

      // The band is painted after the fill and before the outline, so the outline stays on top.
      if (this.TopHandle)
      {
        var r = new Rectangle(rect.X, rect.Y, rect.Width, this.Padding.Top - this.Padding.Bottom);
        var p = Get(TopLeftRadius, TopRightRadius, 0, 0, r);
        e.Graphics.FillPath(this.BorderColor, p);
      }

      if (this.BorderColor.Ab > 0)
      {
        e.Graphics.DrawPath(this.BorderColor, path);
      }
    }

    /// <summary>
    /// Paths are cached per radii and bounds; a panel releases its previous entries when its size
    /// or radii change, and when it is disposed.
    /// </summary>
    private static Dictionary<PathKey, GraphicsPath> Paths { get; } = new Dictionary<PathKey, GraphicsPath>();

    private PathKey? LastPathKey { get; set; }

    private PathKey? LastHandleKey { get; set; }

    /// <summary>
    /// Radii are truncated to int. Get builds its key the same way, so the keys tracked here match
    /// the cache entries.
    /// </summary>
    private static PathKey KeyOf(float topLeft, float topRight, float bottomRight, float bottomLeft, Rectangle bounds) =>
      new((int)topLeft, (int)topRight, (int)bottomRight, (int)bottomLeft, bounds);

    /// <summary>
    /// Removes and disposes the cached path. A null key, or a key that was already removed, does
    /// nothing.
    /// </summary>
    private static void Release(PathKey? key)
    {
      if (key is PathKey k && Paths.TryGetValue(k, out GraphicsPath old))
      {
        Paths.Remove(k);
        old.Dispose();
      }
    }

    /// <summary>
    /// Drops this panel's cache entries before base disposal so they do not stay in the static
    /// dictionary.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      Release(this.LastPathKey);
      Release(this.LastHandleKey);
      this.LastPathKey = null;
      this.LastHandleKey = null;
      base.Dispose(disposing);
    }

    /// <summary>
    /// Looks up the cache with a key built like KeyOf. On a miss it builds the path from the float
    /// radii and stores it.
    /// </summary>
    private static GraphicsPath Get(float topLeft, float topRight, float bottomRight, float bottomLeft, Rectangle bounds)
    {
      PathKey key = new(
          (int)topLeft,
          (int)topRight,
          (int)bottomRight,
          (int)bottomLeft,
          bounds
      );

      if (!Paths.TryGetValue(key, out GraphicsPath path))
      {
        Paths[key] = path = CreateRoundedRectanglePath(bounds,
            topLeft,
            topRight,
            bottomRight,
            bottomLeft);
      }

      return path;
    }

    /// <summary>
    /// Traces the outline clockwise from the top-left corner. Arcs sit in boxes twice the radius
    /// wide, start at 180°, 270°, 0° and 90°, and each sweeps 90°, joined by straight edges. For
    /// (2, 2, 96, 46) with radius 4, the top-left arc box is (2, 2, 8, 8) and the top edge runs to
    /// x 94. A radius of 0 gives a square corner.
    /// </summary>
    private static GraphicsPath CreateRoundedRectanglePath(
        RectangleF rect,
        float topLeftRadius,
        float topRightRadius,
        float bottomRightRadius,
        float bottomLeftRadius)
    {
      GraphicsPath path = new GraphicsPath();

      float x = rect.X;
      float y = rect.Y;
      float w = rect.Width;
      float h = rect.Height;

      // Top-left corner (either rounded or square)
      if (topLeftRadius > 0)
      {
        path.AddArc(x, y, topLeftRadius * 2, topLeftRadius * 2, 180, 90);
      }
      else
      {
        path.MoveTo(x, y);  // implicit single-point line
      }

      // Top edge to top-right corner (either rounded or square)
      path.LineTo(x + w - topRightRadius, y);
      if (topRightRadius > 0)
      {
        path.AddArc(x + w - topRightRadius * 2, y, topRightRadius * 2, topRightRadius * 2, 270, 90);
      }
      // else the line ends at (x+w, y), ready to draw down

      // Right edge to bottom-right corner (either rounded or square)
      path.LineTo(x + w, y + h - bottomRightRadius);
      if (bottomRightRadius > 0)
      {
        path.AddArc(x + w - bottomRightRadius * 2, y + h - bottomRightRadius * 2,
                    bottomRightRadius * 2, bottomRightRadius * 2, 0, 90);
      }

      // Bottom edge to bottom-left corner (either rounded or square)
      path.LineTo(x + bottomLeftRadius, y + h);
      if (bottomLeftRadius > 0)
      {
        path.AddArc(x, y + h - bottomLeftRadius * 2, bottomLeftRadius * 2, bottomLeftRadius * 2, 90, 90);
      }

      // Close back to the starting point
      path.CloseFigure();

      return path;
    }

    /// <summary>
    /// Value equality over the radii and bounds lets it serve as the dictionary key.
    /// </summary>
    private record struct PathKey(int TopLeft, int TopRight, int BottomRight, int BottomLeft, Rectangle Bounds);
  }
}
