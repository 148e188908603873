// Stand-in for the CAD host's view capture / print settings: plain values kept in memory.
namespace Rhino.Display
{
  public class ViewCaptureSettings : System.IDisposable
  {
    public enum ColorMode { DisplayColor = 0, PrintColor = 1, BlackAndWhite = 2 }
    public enum ViewArea { Viewport = 0, Extents = 1, Window = 2 }
    public enum AnchorLocation { LowerLeft = 0, UpperLeft = 1, LowerRight = 2, UpperRight = 3, Center = 4 }
    public enum TextLocation { None = 0, TopLeft = 1, TopRight = 2, BottomLeft = 3, BottomRight = 4 }

    double m_left, m_top, m_right, m_bottom;
    public ViewCaptureSettings() { }
    public ViewCaptureSettings(RhinoView view, System.Drawing.Size mediaSize, double dpi)
    {
      Document = view?.Document;
      ViewportId = view?.MainViewport?.Id ?? System.Guid.Empty;
      MediaSize = mediaSize;
      Resolution = dpi;
    }
    public ViewCaptureSettings(ViewCaptureSettings other)
    {
      if (other == null) return;
      MemberwiseCopy(other);
    }
    void MemberwiseCopy(ViewCaptureSettings o)
    {
      Document = o.Document; ViewportId = o.ViewportId; MediaSize = o.MediaSize; Resolution = o.Resolution; OutputColor = o.OutputColor;
      RasterMode = o.RasterMode; ViewAreaMode = o.ViewAreaMode; WindowCorner0 = o.WindowCorner0; WindowCorner1 = o.WindowCorner1;
      ModelScale = o.ModelScale; ScaleToFit = o.ScaleToFit; Centered = o.Centered; OffsetAnchor = o.OffsetAnchor; OffsetX = o.OffsetX; OffsetY = o.OffsetY;
      DrawBackground = o.DrawBackground; DrawBackgroundBitmap = o.DrawBackgroundBitmap; DrawWallpaper = o.DrawWallpaper; DrawLights = o.DrawLights;
      DrawClippingPlanes = o.DrawClippingPlanes; DrawSelectedObjectsOnly = o.DrawSelectedObjectsOnly; DrawLockedObjects = o.DrawLockedObjects;
      DrawGrid = o.DrawGrid; DrawAxis = o.DrawAxis; DrawMargins = o.DrawMargins; LinetypeScaleMatchesDefinition = o.LinetypeScaleMatchesDefinition;
      WireThicknessScale = o.WireThicknessScale; DefaultPrintWidthMillimeters = o.DefaultPrintWidthMillimeters; PointSizeMillimeters = o.PointSizeMillimeters;
      ArrowheadSizeMillimeters = o.ArrowheadSizeMillimeters; TextDotPointSize = o.TextDotPointSize; NotesLocation = o.NotesLocation; FileNameLocation = o.FileNameLocation;
      m_left = o.m_left; m_top = o.m_top; m_right = o.m_right; m_bottom = o.m_bottom;
    }
    public RhinoDoc Document { get; set; }
    public System.Guid ViewportId { get; set; }
    /// <summary>Size of the page in dots.</summary>
    public System.Drawing.Size MediaSize { get; set; }
    public double Resolution { get; set; } = 300;
    public ColorMode OutputColor { get; set; } = ColorMode.PrintColor;
    public bool RasterMode { get; set; }
    public ViewArea ViewAreaMode { get; set; }
    public Rhino.Geometry.Point2d WindowCorner0 { get; set; }
    public Rhino.Geometry.Point2d WindowCorner1 { get; set; }
    /// <summary>Paper length per model length; used when ScaleToFit is off.</summary>
    public double ModelScale { get; set; } = 1;
    public bool ScaleToFit { get; set; } = true;
    public bool Centered { get; set; } = true;
    public AnchorLocation OffsetAnchor { get; set; }
    public double OffsetX { get; set; }
    public double OffsetY { get; set; }
    public bool DrawBackground { get; set; }
    public bool DrawBackgroundBitmap { get; set; }
    public bool DrawWallpaper { get; set; }
    public bool DrawLights { get; set; }
    public bool DrawClippingPlanes { get; set; }
    public bool DrawSelectedObjectsOnly { get; set; }
    public bool DrawLockedObjects { get; set; } = true;
    public bool DrawGrid { get; set; }
    public bool DrawAxis { get; set; }
    public bool DrawMargins { get; set; }
    public bool LinetypeScaleMatchesDefinition { get; set; } = true;
    public double WireThicknessScale { get; set; } = 1;
    public double DefaultPrintWidthMillimeters { get; set; } = 0.18;
    public double PointSizeMillimeters { get; set; } = 0.5;
    public double ArrowheadSizeMillimeters { get; set; } = 2;
    public double TextDotPointSize { get; set; } = 10;
    public TextLocation NotesLocation { get; set; }
    public TextLocation FileNameLocation { get; set; }

    /// <summary>Margins are kept in millimetres.</summary>
    public void SetMargins(UnitSystem lengthUnits, double left, double top, double right, double bottom)
    {
      double s = RhinoMath.UnitScale(lengthUnits, UnitSystem.Millimeters);
      m_left = left * s; m_top = top * s; m_right = right * s; m_bottom = bottom * s;
    }
    public void GetMargins(UnitSystem lengthUnits, out double left, out double top, out double right, out double bottom)
    {
      double s = RhinoMath.UnitScale(UnitSystem.Millimeters, lengthUnits);
      left = m_left * s; top = m_top * s; right = m_right * s; bottom = m_bottom * s;
    }
    /// <summary>The printable area in dots: the media less the margins.</summary>
    public System.Drawing.Rectangle DrawRectangle
    {
      get
      {
        double dots_per_mm = Resolution / 25.4;
        int l = (int)(m_left * dots_per_mm), t = (int)(m_top * dots_per_mm), r = (int)(m_right * dots_per_mm), b = (int)(m_bottom * dots_per_mm);
        return new System.Drawing.Rectangle(l, t, System.Math.Max(0, MediaSize.Width - l - r), System.Math.Max(0, MediaSize.Height - t - b));
      }
    }
    /// <summary>A copy sized to the preview, at the resolution that size implies.</summary>
    public ViewCaptureSettings CreatePreviewSettings(System.Drawing.Size size)
    {
      if (size.Width <= 0 || size.Height <= 0 || MediaSize.Width <= 0) return null;
      var copy = new ViewCaptureSettings(this);
      copy.Resolution = Resolution * size.Width / MediaSize.Width;
      copy.MediaSize = size;
      return copy;
    }
    public bool IsValid => MediaSize.Width > 0 && MediaSize.Height > 0 && Resolution > 0;
    /// <summary>
    /// Releases nothing in this stub; the host's Dispose frees the native capture settings.
    /// </summary>
    public void Dispose() { }
  }
}
