/*
 * Implements an Eto Graphics handler that turns Eto drawing calls into calls on a Rhino
 * DisplayPipeline, keeping its own Eto-to-device transform, transform stack and device-space clip.
 * Each public drawing call opens a profiler scope, runs a Core method and reports which route drew
 * it. Routes are tried in order: first a native 2d call or a Display2dPath built in Eto space and
 * moved into device space, then device-space clipping of polylines and convex polygons drawn with
 * the pipeline's 2d calls, and last rasterization through the platform's own Eto graphics into a
 * bitmap that is recolored magenta and blitted. Every native route first checks the current clip
 * and transform, and declines when it cannot honor them. Display bitmaps made for crops and blits
 * collect in a transient list that Flush and Dispose release.
 */
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Runtime;
using System;
using System.Collections.Generic;
using System.IO;
using SD = System.Drawing;

namespace Rhino.UI
{
  /// <summary>
  /// An <see cref="Eto.Drawing.Graphics"/> handler that draws into a <see cref="DisplayPipeline"/>.
  /// Vector primitives prefer the direct 2d display helpers, while cases those helpers cannot express
  /// are rasterized with an internal bitmap, magenta-recolored, and blitted through
  /// <c>DisplayPipeline.DrawBitmap</c>.
  /// </summary>
  internal class EtoDisplayPipelineGraphics : Eto.Drawing.Graphics.IHandler, Eto.Widget.IHandler, IDisposable
  {
    /// <summary>
    /// The pipeline that receives every draw call. The handler never changes its target;
    /// CreateFromImage throws instead.
    /// </summary>
    readonly DisplayPipeline _dp;
    /// <summary>
    /// Native pointer of the pipeline, computed once in the constructor and returned by
    /// NativeHandle.
    /// </summary>
    readonly IntPtr _ptrPipeline;
    readonly float _pointsPerPixel;
    /// <summary>
    /// Device size in pixels, each at least 1. Used as the viewport for clip resets, for the
    /// whole-viewport test and for the raster size limit.
    /// </summary>
    readonly int _width;
    readonly int _height;
    /// <summary>
    /// Guards Dispose, so the second and later calls return at once.
    /// </summary>
    bool _disposed;
    /// <summary>
    /// Profiler timestamp taken in the constructor and passed to HandlerFinished when the handler
    /// is disposed.
    /// </summary>
    readonly long _createdTimestamp;
    /// <summary>
    /// Current clip in device pixels, always intersected with the viewport. When _clipPath is set,
    /// this holds the path's bounds rather than the exact clip.
    /// </summary>
    Eto.Drawing.RectangleF _clipRect;
    /// <summary>
    /// Device-space clip path, non-null only for a non-rectangular clip. This handler owns it and
    /// disposes it when the clip is replaced or reset, and on Dispose.
    /// </summary>
    Eto.Drawing.IGraphicsPath _clipPath;
    /// <summary>
    /// Per-instance caches of the technology checks, filled on first use.
    /// </summary>
    bool? _supportsTexturedFill;
    bool? _supportsGradientStroke;
    /// <summary>
    /// Static, so every instance shares it: once one handler has probed the platform ratio, later
    /// ones reuse that result.
    /// </summary>
    static float? _platformPointsPerPixel;
    /// <summary>
    /// Maximum number of entries in a native dash pattern; TryGetPenPattern rejects longer
    /// patterns.
    /// </summary>
    const int DisplayPenPatternLimit = 8;
    /// <summary>
    /// Compared with OpenGLLevel in SupportsGradientStroke.
    /// </summary>
    const uint GL46Level = 46u;
    /// <summary>
    /// Maximum number of color stops a native gradient stroke may carry; TryGetPenGradient rejects
    /// more.
    /// </summary>
    const int DisplayGradientStopLimit = 8;

    public static Eto.Drawing.Graphics CreateGraphics(DisplayPipeline pipeline)
    {
      // The new handler is wrapped in an Eto Graphics, so callers draw and dispose through the Eto
      // API.
      return new Eto.Drawing.Graphics(new EtoDisplayPipelineGraphics(pipeline));
    }

    /// <summary>
    /// Maps Eto coordinates to device pixels. Each transform call multiplies on the right, so the
    /// newest operation acts first on drawn points: after TranslateTransform(10, 0) and then
    /// ScaleTransform(2, 2), the point (1, 0) becomes (2, 0) and then (12, 0).
    /// </summary>
    Transform2d _xform = Transform2d.Identity;
    /// <summary>
    /// SaveTransform pushes and RestoreTransform pops. Only the transform is saved; the clip is not
    /// restored with it.
    /// </summary>
    readonly Stack<Transform2d> _xformStack = new Stack<Transform2d>();
    /// <summary>
    /// Display bitmaps created for crops and raster blits since the last release. ReleaseTransients
    /// disposes them.
    /// </summary>
    readonly List<IDisposable> _transient = new List<IDisposable>();

    /// <summary>
    /// When false, DrawText skips the native text call and always takes the raster fallback.
    /// </summary>
    public bool AllowNativeText { get; set; } = true;

    /// <summary>
    /// Copied onto the temporary Eto graphics of the raster fallback; native routes do not read it.
    /// </summary>
    public bool AntiAlias { get; set; } = true;

    public EtoDisplayPipelineGraphics(DisplayPipeline dp)
    {
      _dp = dp ?? throw new ArgumentNullException(nameof(dp));
      _ptrPipeline = Rhino.Runtime.Interop.NativeNonConstPointer(_dp);
      // Capture the platform's point-to-pixel ratio once and use it to convert Eto font points into pixels.
      _pointsPerPixel = PlatformPointsPerPixel;
      // If the frame reports zero or negative size in either dimension, the viewport size is used
      // instead. Each dimension is then clamped to at least 1, so the viewport rectangle is never
      // empty.
      var size = dp.FrameSize;
      if (size.Width < 1 || size.Height < 1)
        size = dp.Viewport.Size;
      _width = Math.Max(1, size.Width);
      _height = Math.Max(1, size.Height);
      // The clip starts as the whole viewport, so every native route is open until SetClip narrows
      // it.
      _clipRect = new Eto.Drawing.RectangleF(0, 0, _width, _height);
      EtoDisplayPipelineProfiler.HandlerCreated(_dp);
      _createdTimestamp = EtoDisplayPipelineProfiler.Timestamp();
    }

    public DisplayPipeline Pipeline { get { return _dp; } }

    public string ID { get; set; }

    public Eto.Widget Widget { get; set; }

    public IntPtr NativeHandle { get { return _ptrPipeline; } }

    public void Initialize() { }

    public void HandleEvent(string id, bool defaultEvent = false) { }

    public void UnhandleEvent(string id) { }

    /// <summary>The platform's own Eto point-to-pixel conversion, from a throwaway 1x1 probe surface.</summary>
    static float PlatformPointsPerPixel
    {
      get
      {
        // Returns the cached value; the probe below runs only while the static cache is empty.
        if (_platformPointsPerPixel.HasValue)
          return _platformPointsPerPixel.Value;
        // Fallback when the probe fails; a zero ratio would make every derived size go to zero.
        float value = 0.75f;
        try
        {
          // Reads Eto's own ratio from a Graphics on a 1x1 bitmap. Any exception, or a ratio that
          // is not positive, keeps the fallback.
          using (var probe = new Eto.Drawing.Bitmap(1, 1, Eto.Drawing.PixelFormat.Format32bppRgba))
          using (var graphics = new Eto.Drawing.Graphics(probe))
          {
            if (graphics.PointsPerPixel > 0)
              value = graphics.PointsPerPixel;
          }
        }
        catch
        {
          // Keep the fallback above.
        }
        _platformPointsPerPixel = value;
        return value;
      }
    }

    public float PointsPerPixel { get { return _pointsPerPixel; } }

    public Eto.Drawing.PixelOffsetMode PixelOffsetMode { get; set; }

    public Eto.Drawing.ImageInterpolation ImageInterpolation { get; set; }

    public bool IsRetained { get { return true; } }

    /// <summary>
    /// Builds a new Eto matrix from _xform on every read.
    /// </summary>
    public Eto.Drawing.IMatrix CurrentTransform { get { return ToEtoMatrix(_xform); } }

    public Eto.Drawing.RectangleF ClipBounds
    {
      get
      {
        // Gives the clip in Eto space: the device clip rectangle is mapped back through the
        // inverse transform and boxed. With a scale of 2 and a device clip of (0,0,100,50), the
        // result is (0,0,50,25). A singular transform returns the device rectangle unchanged.
        Transform2d inverse;
        if (!TryInvert(_xform, out inverse))
          return _clipRect;
        return TransformBounds(inverse, _clipRect);
      }
    }

    public void CreateFromImage(Eto.Drawing.Bitmap image)
    {
      throw new NotSupportedException("EtoDisplayPipelineGraphics always draws into a DisplayPipeline; it cannot be retargeted at a bitmap.");
    }

    public void TranslateTransform(float offsetX, float offsetY)
    {
      // Multiplying on the right makes the offset act in the current local space: after
      // ScaleTransform(2, 2), TranslateTransform(5, 0) shifts drawing by 10 device pixels.
      _xform = _xform * Transform2d.Translation(offsetX, offsetY);
    }

    public void RotateTransform(float angle)
    {
      // Eto passes degrees; Transform2d.Rotation takes radians. The rotation turns about the local
      // origin.
      _xform = _xform * Transform2d.Rotation(angle * Math.PI / 180.0);
    }

    public void ScaleTransform(float scaleX, float scaleY)
    {
      // Scales about the local origin, so existing translations in _xform are kept.
      _xform = _xform * Transform2d.Scale(Point2d.Origin, scaleX, scaleY);
    }

    public void MultiplyTransform(Eto.Drawing.IMatrix matrix)
    {
      // FromEtoMatrix turns a null matrix into identity, so a null argument leaves the transform
      // unchanged.
      _xform = _xform * FromEtoMatrix(matrix);
    }

    public void SaveTransform()
    {
      _xformStack.Push(_xform);
    }

    public void RestoreTransform()
    {
      // An unbalanced RestoreTransform throws instead of silently resetting to identity.
      if (_xformStack.Count < 1)
        throw new InvalidOperationException("RestoreTransform called without SaveTransform");
      _xform = _xformStack.Pop();
    }

    /// <summary>The full device viewport, independent of clip state; reset-clip and viewport-clear both use it.</summary>
    Eto.Drawing.RectangleF ViewportRect { get { return new Eto.Drawing.RectangleF(0, 0, _width, _height); } }

    public void SetClip(Eto.Drawing.RectangleF rectangle)
    {
      // Each public clip call opens a profiler scope; the Core overloads hold the work.
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.SetClip))
      {
        SetClipCore(rectangle);
      }
    }

    void SetClipCore(Eto.Drawing.RectangleF rectangle)
    {
      // The old path is disposed before it is replaced. The new clip replaces the previous one
      // rather than intersecting with it; only the viewport bounds it.
      if (_clipPath != null)
      {
        _clipPath.Dispose();
      }
      _clipPath = null;
      // Without rotation or shear, a transformed rectangle stays a rectangle, so a plain device
      // rectangle is enough. Example: scale 2 plus translate (10, 0) turns (0,0,50,50) into
      // (10,0,100,100).
      if (IsAxisAligned(_xform))
      {
        var transformed = TransformBounds(_xform, rectangle);
        _clipRect = IntersectRects(transformed, ViewportRect);
      }
      else
      {
        // A rotated or sheared rectangle becomes a device-space path. _clipRect then holds only
        // its bounds, and ClipIsRectangular turns false, which shuts off every route that needs a
        // rectangular clip.
        var path = new Eto.Drawing.GraphicsPath();
        path.AddRectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        path.Transform(ToEtoMatrix(_xform));
        _clipPath = path;
        _clipRect = IntersectRects(path.Bounds, ViewportRect);
      }
    }

    public void SetClip(Eto.Drawing.IGraphicsPath path)
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.SetClip))
      {
        SetClipCore(path);
      }
    }

    void SetClipCore(Eto.Drawing.IGraphicsPath path)
    {
      // A null path is treated as a reset to the full viewport.
      if (path == null)
      {
        ResetClip();
        return;
      }
      var transformed = path.Clone();
      // Transform mutates the path, so the caller's path is cloned first.
      transformed.Transform(ToEtoMatrix(_xform));
      if (_clipPath != null)
      {
        _clipPath.Dispose();
      }
      _clipPath = transformed;
      // The path's bounds, cut to the viewport, size the raster bitmaps and clip device polylines
      // and polygons.
      _clipRect = IntersectRects(transformed.Bounds, ViewportRect);
    }

    public void ResetClip()
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.ResetClip))
      {
        if (_clipPath != null)
        {
          _clipPath.Dispose();
        }
        _clipPath = null;
        // Resets to the full device viewport; the current transform stays in effect.
        _clipRect = ViewportRect;
      }
    }

    /// <summary>Whether the current clip is a plain device rectangle.</summary>
    bool ClipIsRectangular { get { return _clipPath == null; } }

    /// <summary>Whether the current clip is a rectangle covering the whole viewport.</summary>
    bool ClipIsWholeViewport
    {
      get
      {
        // The test compares against _width and _height, so a clip that reaches or passes every
        // viewport edge counts as whole.
        return _clipPath == null && _clipRect.X <= 0 && _clipRect.Y <= 0 && _clipRect.Right >= _width && _clipRect.Bottom >= _height;
      }
    }

    /// <summary>Whether geometry covering <paramref name="etoBounds"/> (in the handler's Eto coordinate space) is guaranteed drawn in full.</summary>
    bool ClipCoversEtoBounds(Eto.Drawing.RectangleF etoBounds)
    {
      if (ClipIsWholeViewport)
        return true;
      if (!ClipIsRectangular)
        return false;
      // The Eto bounds are boxed into device space and tested with 0.01 px slack. With an identity
      // transform and clip (0,0,100,100), bounds (10,10,50,50) pass, but (90,10,20,20) fail
      // because they reach x = 110.
      return ContainsRect(_clipRect, TransformBounds(_xform, etoBounds));
    }

    Eto.Drawing.PointF DeviceFromEto(float x, float y)
    {
      // Maps one Eto point through the current transform into device pixels.
      return TransformPoint(_xform, new Eto.Drawing.PointF(x, y));
    }

    /// <summary>Device pixels per Eto unit, from the determinant of the current transform.</summary>
    float DeviceScale
    {
      get
      {
        // Geometric mean of the two axis scales: scale (2, 2) gives 2, scale (4, 1) also gives 2,
        // and a pure rotation gives 1. Pen thickness and ellipse sampling depend on it.
        return (float)Math.Sqrt(Math.Abs(_xform.Determinant));
      }
    }

    static Eto.Drawing.PointF TransformPoint(Transform2d xf, Eto.Drawing.PointF point)
    {
      var result = xf * new Point2d(point.X, point.Y);
      return new Eto.Drawing.PointF((float)result.X, (float)result.Y);
    }

    /// <summary>Eto matrix element order is (M11, M12, M21, M22, OffsetX, OffsetY).</summary>
    static Eto.Drawing.IMatrix ToEtoMatrix(Transform2d xf)
    {
      // Copies the six affine elements in Eto's order, narrowing each to float.
      xf.GetAffineElements(out var m00, out var m10, out var m01, out var m11, out var tx, out var ty);
      return Eto.Drawing.Matrix.Create((float)m00, (float)m10, (float)m01, (float)m11, (float)tx, (float)ty);
    }

    static Transform2d FromEtoMatrix(Eto.Drawing.IMatrix matrix)
    {
      // A null matrix is treated as identity.
      if (matrix == null)
        return Transform2d.Identity;
      var elements = matrix.Elements;
      return Transform2d.FromAffineElements(elements);
    }

    /// <summary>Inverse of a device transform; fails for a near-singular transform.</summary>
    static bool TryInvert(Transform2d xf, out Transform2d inverse)
    {
      // Determinants below 1e-9 are rejected before the library inversion is tried; on failure the
      // out value is identity.
      if (Math.Abs(xf.Determinant) < 1e-9)
      {
        inverse = Transform2d.Identity;
        return false;
      }
      return xf.TryGetInverse(out inverse);
    }

    static bool IsAxisAligned(Transform2d xf)
    {
      // Only the off-diagonal terms are tested, within 1e-5. Mirroring therefore passes, but a
      // 90-degree rotation, whose off-diagonal terms are ±1, fails.
      return Math.Abs(xf.M10) < 1e-5 && Math.Abs(xf.M01) < 1e-5;
    }

    /// <summary>An axis-aligned transform with possibly negative per-axis scale, for image mirroring.</summary>
    static bool IsAxisAlignedScale(Transform2d xf, out float scaleX, out float scaleY)
    {
      scaleX = 1;
      scaleY = 1;
      if (Math.Abs(xf.M10) > 1e-5 || Math.Abs(xf.M01) > 1e-5)
        return false;
      // A zero diagonal term would collapse the image to a line, so it is rejected as well.
      if (Math.Abs(xf.M00) < 1e-5 || Math.Abs(xf.M11) < 1e-5)
        return false;
      scaleX = (float)xf.M00;
      scaleY = (float)xf.M11;
      return true;
    }

    /// <summary>An axis-aligned, positive uniform scale, for text.</summary>
    static bool IsAxisAlignedUniformScale(Transform2d xf, out float scale)
    {
      scale = 1;
      if (Math.Abs(xf.M10) > 1e-5 || Math.Abs(xf.M01) > 1e-5)
        return false;
      // Negative diagonal terms mean mirroring, which the native text call cannot draw.
      if (xf.M00 <= 0 || xf.M11 <= 0)
        return false;
      // Both axes must match within 1e-4: terms 2 and 2.00005 pass, while 2 and 2.001 fail.
      if (Math.Abs(xf.M00 - xf.M11) > 1e-4)
        return false;
      scale = (float)xf.M00;
      return true;
    }

    /// <summary>
    /// Returns the axis-aligned box around all four transformed corners. Under a 45-degree
    /// rotation, a 10 by 10 square becomes a box about 14.14 on each side.
    /// </summary>
    static Eto.Drawing.RectangleF TransformBounds(Transform2d xf, Eto.Drawing.RectangleF rect)
    {
      var a = TransformPoint(xf, new Eto.Drawing.PointF(rect.Left, rect.Top));
      var b = TransformPoint(xf, new Eto.Drawing.PointF(rect.Right, rect.Top));
      var c = TransformPoint(xf, new Eto.Drawing.PointF(rect.Right, rect.Bottom));
      var d = TransformPoint(xf, new Eto.Drawing.PointF(rect.Left, rect.Bottom));
      var minX = Math.Min(Math.Min(a.X, b.X), Math.Min(c.X, d.X));
      var maxX = Math.Max(Math.Max(a.X, b.X), Math.Max(c.X, d.X));
      var minY = Math.Min(Math.Min(a.Y, b.Y), Math.Min(c.Y, d.Y));
      var maxY = Math.Max(Math.Max(a.Y, b.Y), Math.Max(c.Y, d.Y));
      return new Eto.Drawing.RectangleF(minX, minY, maxX - minX, maxY - minY);
    }

    static bool ContainsRect(Eto.Drawing.RectangleF outer, Eto.Drawing.RectangleF inner)
    {
      // Allows 0.01 px of slack, so float round-off on a shared edge still counts as inside.
      const float tolerance = 0.01f;
      return inner.Left >= outer.Left - tolerance
        && inner.Top >= outer.Top - tolerance
        && inner.Right <= outer.Right + tolerance
        && inner.Bottom <= outer.Bottom + tolerance;
    }

    static Eto.Drawing.RectangleF IntersectRects(Eto.Drawing.RectangleF a, Eto.Drawing.RectangleF b)
    {
      float left = Math.Max(a.Left, b.Left);
      float top = Math.Max(a.Top, b.Top);
      float right = Math.Min(a.Right, b.Right);
      float bottom = Math.Min(a.Bottom, b.Bottom);
      // Disjoint or merely touching inputs give a zero-size rectangle at (left, top): (0,0,10,10)
      // with (20,0,10,10) yields (20,0,0,0). Callers then test for a width or height below 1, or
      // at most 0.
      if (right <= left || bottom <= top)
      {
        return new Eto.Drawing.RectangleF(left, top, 0, 0);
      }
      return new Eto.Drawing.RectangleF(left, top, right - left, bottom - top);
    }

    static bool TryGetSolidColor(Eto.Drawing.Brush brush, out SD.Color color)
    {
      // Only a SolidBrush qualifies. Gradient and texture brushes return false with Color.Empty.
      if (brush is Eto.Drawing.SolidBrush solid)
      {
        color = solid.Color.ToSystemDrawing();
        return true;
      }
      color = SD.Color.Empty;
      return false;
    }

    bool CanStrokeNatively(Eto.Drawing.Pen pen)
    {
      // Gates the device polyline route: the brush must be solid, the clip must not be a path, and
      // TryBuildNativePen must accept the pen without a gradient. Unlike TryGetNativePen, a
      // partial rectangular clip is allowed here, because StrokeDevicePolyline clips the points
      // itself.
      if (pen == null || !(pen.Brush is Eto.Drawing.SolidBrush) || !ClipIsRectangular)
        return false;
      // The pen must also translate to a solid display pen, or the polyline route draws nothing.
      if (!TryBuildNativePen(pen, out var nativePen) || nativePen.IsGradient)
        return false;
      return true;
    }

    bool CanFillNatively(Eto.Drawing.Brush brush, out SD.Color color)
    {
      // Gates the device fill route: the color must be solid and the clip rectangular. A fully
      // transparent color passes here even though TryGetNativeFill rejects it.
      if (!TryGetSolidColor(brush, out color) || !ClipIsRectangular)
        return false;
      return true;
    }

    /// <summary>Textured fills are used only on DirectX 11 and Metal pipelines.</summary>
    bool SupportsTexturedFill
    {
      get
      {
        if (_supportsTexturedFill.HasValue)
          return _supportsTexturedFill.Value;
        // Asked once per handler; the result is cached in _supportsTexturedFill.
        var technology = _dp.Technology;
        bool supported = DisplayTechnology.DirectX11 == technology
          || DisplayTechnology.Metal == technology;
        _supportsTexturedFill = supported;
        return supported;
      }
    }

    /// <summary>Strokes one device-space polyline, clipped to the current clip rectangle.</summary>
    void StrokeDevicePolyline(Eto.Drawing.Pen pen, IList<Eto.Drawing.PointF> points, bool closed)
    {
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Device_Polyline))
      {
        StrokeDevicePolylineCore(pen, points, closed);
      }
    }

    void StrokeDevicePolylineCore(Eto.Drawing.Pen pen, IList<Eto.Drawing.PointF> points, bool closed)
    {
      // Fewer than two points, or no pen, draws nothing.
      if (points == null || points.Count < 2 || pen == null)
        return;
      if (!TryBuildNativePen(pen, out var nativePen) || nativePen.IsGradient)
        return;
      // A closed figure that survives clipping as a single closed run is drawn as one closed polyline.
      var runs = ClipPolyline(points, closed, _clipRect);
      // A closed figure that survives in one piece ends with a copy of its start point.
      // vertexCount drops that copy, and the closed flag draws the closing edge. A closed figure
      // cut by the clip is drawn as open runs, so no stroke runs along the clip boundary.
      bool drawAsLoop = closed && runs.Count == 1 && IsClosedRun(runs[0]);
      foreach (var run in runs)
      {
        if (run.Count < 2)
          continue;
        int vertexCount = drawAsLoop ? run.Count - 1 : run.Count;
        Point2f[] nativePoints = new Point2f[vertexCount];
        for (int i = 0; i < vertexCount; i++)
        {
          nativePoints[i] = new Point2f(run[i].X, run[i].Y);
        }
        using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_2dPolylineCall))
        {
          _dp.Draw2dPolyline(nativePoints, nativePen.Pen, drawAsLoop);
        }
      }
    }

    /// <summary>True when <paramref name="run"/> is a figure whose start point and end point coincide, i.e. closed.</summary>
    static bool IsClosedRun(List<Eto.Drawing.PointF> run)
    {
      // A closed triangle clipped intact gives four points, its three vertices plus the repeated
      // start, hence the minimum of four.
      if (run.Count < 4)
        return false;
      const float tolerance = 1e-4f;
      var first = run[0];
      var last = run[run.Count - 1];
      return Math.Abs(first.X - last.X) < tolerance && Math.Abs(first.Y - last.Y) < tolerance;
    }

    /// <summary>Fills a convex, device-space polygon with the 2d display's solid fill path.</summary>
    void FillDeviceConvexPolygon(SD.Color color, IList<Eto.Drawing.PointF> points)
    {
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Device_Polygon))
      {
        FillDeviceConvexPolygonCore(color, points);
      }
    }

    void FillDeviceConvexPolygonCore(SD.Color color, IList<Eto.Drawing.PointF> points)
    {
      // The polygon is clipped to _clipRect in device space; this is how the device fill route
      // honors a partial rectangular clip. Fewer than three points left means the polygon is
      // outside the clip or degenerate, and nothing is drawn.
      var clipped = ClipConvexPolygon(points, _clipRect);
      if (clipped.Count < 3)
      {
        return;
      }
      var nativePoints = new Point2d[clipped.Count];
      for (int i = 0; i < clipped.Count; i++)
      {
        nativePoints[i] = new Point2d(clipped[i].X, clipped[i].Y);
      }
      using (Display2dPath path = new Display2dPath())
      {
        // CloseFigure adds the edge from the last clipped vertex back to the first.
        path.AddPolyline(nativePoints);
        path.CloseFigure();
        _dp.FillPath(path, color);
      }
    }

    void FillDeviceRectangle(SD.Color color, Eto.Drawing.RectangleF rect)
    {
      // The corners are already in device space. A rectangle is convex, so it can go through the
      // convex clip.
      FillDeviceConvexPolygon(color, new[]
        {
          new Eto.Drawing.PointF(rect.Left, rect.Top), new Eto.Drawing.PointF(rect.Right, rect.Top),
          new Eto.Drawing.PointF(rect.Right, rect.Bottom), new Eto.Drawing.PointF(rect.Left, rect.Bottom)
        });
    }

    /// <summary>Liang-Barsky clip of one segment; also reports whether the start/end point was moved.</summary>
    static bool ClipSegment(Eto.Drawing.PointF p0, Eto.Drawing.PointF p1, Eto.Drawing.RectangleF r,
      out Eto.Drawing.PointF a, out Eto.Drawing.PointF b, out bool movedStart, out bool movedEnd)
    {
      a = p0;
      b = p1;
      movedStart = false;
      movedEnd = false;
      double dx = p1.X - p0.X;
      double dy = p1.Y - p0.Y;
      double t0 = 0;
      double t1 = 1;
      const double epsParallel = 1e-9;
      // Walks the segment as p0 + t * (p1 - p0); the (p[i], q[i]) pairs test the left, right, top
      // and bottom edges in turn, narrowing t0 and t1. Example: (-10,5) to (10,5) in the clip
      // (0,0,20,20). The left edge gives t = 0.5 on entry, so t0 = 0.5 and movedStart is set,
      // giving a = (0,5); b stays (10,5).
      double[] p = { -dx, dx, -dy, dy };
      double[] q = { p0.X - r.Left, r.Right - p0.X, p0.Y - r.Top, r.Bottom - p0.Y };
      for (int i = 0; i < 4; i++)
      {
        // A segment parallel to this edge is either wholly outside it (q < 0), which rejects the
        // segment, or cannot be cut by this edge at all.
        if (Math.Abs(p[i]) < epsParallel)
        {
          if (q[i] < 0)
            return false;
          continue;
        }
        double t = q[i] / p[i];
        if (p[i] < 0)
        {
          // entering
          if (t > t1)
            return false;
          // When t0 rises above its previous value, the visible piece begins on a clip edge rather
          // than at p0.
          if (t > t0)
          {
            t0 = t;
            movedStart = true;
          }
        }
        else
        {
          // leaving
          if (t < t0)
            return false;
          // When t1 drops below its previous value, the visible piece ends on a clip edge rather
          // than at p1.
          if (t < t1)
          {
            t1 = t;
            movedEnd = true;
          }
        }
      }
      // Both points are recomputed from p0 in double precision even when nothing was cut, then
      // narrowed to float.
      a = new Eto.Drawing.PointF((float)(p0.X + t0 * dx), (float)(p0.Y + t0 * dy));
      b = new Eto.Drawing.PointF((float)(p0.X + t1 * dx), (float)(p0.Y + t1 * dy));
      return true;
    }

    /// <summary>Clips a polyline to a rectangle; returns the chunks whose vertices survived as contiguous runs.</summary>
    static List<List<Eto.Drawing.PointF>> ClipPolyline(IList<Eto.Drawing.PointF> points, bool closed, Eto.Drawing.RectangleF clip)
    {
      var runs = new List<List<Eto.Drawing.PointF>>();
      // A closed figure needs at least three vertices to have an interior at all; a shorter closed
      // input is degenerate, so draw it as the open polyline it effectively is.
      if (closed && points.Count < 3)
        closed = false;
      // The run being extended. It is null after a rejected segment or a segment cut at its end,
      // so the next visible segment starts a new run.
      List<Eto.Drawing.PointF> current = null;
      // A closed input adds the wrap-around segment from the last point back to points[0].
      int segmentCount = closed ? points.Count : points.Count - 1;
      for (int i = 0; i < segmentCount; i++)
      {
        var p0 = points[i];
        var p1 = points[(i + 1) % points.Count];
        if (!ClipSegment(p0, p1, clip, out var a, out var b, out bool movedStart, out bool movedEnd))
        {
          current = null;
          continue;
        }
        // A new run starts when none is open or when the segment enters through a clip edge.
        // Consecutive uncut segments share endpoints, so only b is appended to an open run.
        if (current == null || movedStart)
        {
          current = new List<Eto.Drawing.PointF>();
          current.Add(a);
          runs.Add(current);
        }
        current.Add(b);
        // A segment that leaves through a clip edge ends its run; the next visible segment starts
        // fresh.
        if (movedEnd)
        {
          current = null;
        }
      }
      // For a closed input, when the last run ends where the first run starts they are one figure,
      // so stitch them together.
      if (closed && runs.Count > 1)
      {
        // Example: in a closed square whose first vertex is inside the clip and one side crosses
        // it, the first run starts at points[0] and the last run ends there. The duplicate point
        // is removed, the first run is appended to the last, and the first run is dropped, leaving
        // one continuous open run.
        var first = runs[0];
        var last = runs[runs.Count - 1];
        var lastPoint = last[last.Count - 1];
        const float tolerance = 1e-4f;
        if (Math.Abs(lastPoint.X - first[0].X) < tolerance && Math.Abs(lastPoint.Y - first[0].Y) < tolerance)
        {
          last.RemoveAt(last.Count - 1);
          last.AddRange(first);
          runs.RemoveAt(0);
        }
      }
      return runs;
    }

    /// <summary>Sutherland-Hodgman clip of a convex polygon to a rectangle.</summary>
    static List<Eto.Drawing.PointF> ClipConvexPolygon(IList<Eto.Drawing.PointF> points, Eto.Drawing.RectangleF clip)
    {
      // Works on a copy of the input. Each pass clips against one edge, in the order Inside uses
      // (left, right, top, bottom), and the loop stops early once no points are left.
      var output = new List<Eto.Drawing.PointF>(points);
      for (int edge = 0; edge < 4 && output.Count > 0; edge++)
      {
        var input = output;
        output = new List<Eto.Drawing.PointF>(input.Count + 4);
        for (int i = 0; i < input.Count; i++)
        {
          var current = input[i];
          // For i = 0 the previous vertex wraps to the last one, so the closing edge is tested
          // too.
          var previous = input[(i + input.Count - 1) % input.Count];
          bool currentInside = Inside(current, edge, clip);
          bool previousInside = Inside(previous, edge, clip);
          // The four cases are: both inside keeps current; entering adds the crossing and then
          // current; leaving adds only the crossing; both outside adds nothing. Points lying on an
          // edge count as inside.
          if (currentInside)
          {
            if (!previousInside)
              output.Add(EdgeIntersect(previous, current, edge, clip));
            output.Add(current);
          }
          else if (previousInside)
          {
            output.Add(EdgeIntersect(previous, current, edge, clip));
          }
        }
      }
      return output;
    }

    static bool Inside(Eto.Drawing.PointF p, int edge, Eto.Drawing.RectangleF r)
    {
      // Edge 0 is left, 1 right, 2 top and any other value bottom; EdgeIntersect uses the same
      // numbering.
      switch (edge)
      {
        case 0: return p.X >= r.Left;
        case 1: return p.X <= r.Right;
        case 2: return p.Y >= r.Top;
        default: return p.Y <= r.Bottom;
      }
    }

    static Eto.Drawing.PointF EdgeIntersect(Eto.Drawing.PointF a, Eto.Drawing.PointF b, int edge, Eto.Drawing.RectangleF r)
    {
      double dx = b.X - a.X;
      double dy = b.Y - a.Y;
      double t;
      switch (edge)
      {
        // A segment parallel to the edge gets t = 0, which returns a. t is clamped to [0, 1], so
        // float error never places the crossing beyond the segment.
        case 0: t = Math.Abs(dx) < 1e-9 ? 0 : (r.Left - a.X) / dx; break;
        case 1: t = Math.Abs(dx) < 1e-9 ? 0 : (r.Right - a.X) / dx; break;
        case 2: t = Math.Abs(dy) < 1e-9 ? 0 : (r.Top - a.Y) / dy; break;
        default: t = Math.Abs(dy) < 1e-9 ? 0 : (r.Bottom - a.Y) / dy; break;
      }
      if (t < 0) t = 0;
      if (t > 1) t = 1;
      return new Eto.Drawing.PointF((float)(a.X + t * dx), (float)(a.Y + t * dy));
    }

    public void DrawLine(Eto.Drawing.Pen pen, float startx, float starty, float endx, float endy)
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.DrawLine))
      {
        // The Core method returns the route it took, and the profiler records it against this
        // operation.
        EtoDisplayPipelineProfiler.Route(EtoProfileOp.DrawLine, DrawLineCore(pen, startx, starty, endx, endy));
      }
    }

    EtoProfileRoute DrawLineCore(Eto.Drawing.Pen pen, float startx, float starty, float endx, float endy)
    {
      // Every stroke operation follows the same order. First the native 2d call, which needs a
      // whole-viewport clip. Next the raster fallback, when the pen or clip rules out device
      // drawing. Otherwise the device-space polyline, clipped to the rectangular clip.
      if (TryStroke2dLine(pen, startx, starty, endx, endy))
      {
        return EtoProfileRoute.Native2dPrimitive;
      }
      if (!CanStrokeNatively(pen))
      {
        // The raster bounds are the line's bounding box; RasterizeStroke grows it by the thickness
        // plus one.
        RasterizeStroke(pen, new Eto.Drawing.RectangleF(Math.Min(startx, endx), Math.Min(starty, endy), Math.Abs(endx - startx), Math.Abs(endy - starty)),
          g => g.DrawLine(pen, startx, starty, endx, endy));
        return EtoProfileRoute.Rasterized;
      }
      StrokeDevicePolyline(pen, new[] { DeviceFromEto(startx, starty), DeviceFromEto(endx, endy) }, false);
      return EtoProfileRoute.DevicePolyline;
    }

    public void DrawLines(Eto.Drawing.Pen pen, IEnumerable<Eto.Drawing.PointF> points)
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.DrawLines))
      {
        EtoDisplayPipelineProfiler.Route(EtoProfileOp.DrawLines, DrawLinesCore(pen, points));
      }
    }

    EtoProfileRoute DrawLinesCore(Eto.Drawing.Pen pen, IEnumerable<Eto.Drawing.PointF> points)
    {
      // Enumerates the sequence once; an IList is used as is, without a copy.
      var pts = points as IList<Eto.Drawing.PointF> ?? new List<Eto.Drawing.PointF>(points);
      // An empty input or a single point draws nothing.
      if (pts.Count < 2)
        return EtoProfileRoute.Nothing;
      if (TryStroke2dPolyline(pen, pts, false))
      {
        return EtoProfileRoute.Native2dPrimitive;
      }
      if (!CanStrokeNatively(pen))
      {
        RasterizeStroke(pen, BoundsOf(pts), g => g.DrawLines(pen, pts));
        return EtoProfileRoute.Rasterized;
      }
      StrokeDevicePolyline(pen, ToDevice(pts), false);
      return EtoProfileRoute.DevicePolyline;
    }

    public void DrawPolygon(Eto.Drawing.Pen pen, IEnumerable<Eto.Drawing.PointF> points)
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.DrawPolygon))
      {
        EtoDisplayPipelineProfiler.Route(EtoProfileOp.DrawPolygon, DrawPolygonCore(pen, points));
      }
    }

    EtoProfileRoute DrawPolygonCore(Eto.Drawing.Pen pen, IEnumerable<Eto.Drawing.PointF> points)
    {
      var pts = points as IList<Eto.Drawing.PointF> ?? new List<Eto.Drawing.PointF>(points);
      if (pts.Count < 2)
        return EtoProfileRoute.Nothing;
      if (TryStroke2dPolyline(pen, pts, true))
      {
        return EtoProfileRoute.Native2dPrimitive;
      }
      if (!CanStrokeNatively(pen))
      {
        // Eto's DrawPolygon takes an array; ToArray returns pts itself when it already is one.
        RasterizeStroke(pen, BoundsOf(pts), g => g.DrawPolygon(pen, ToArray(pts)));
        return EtoProfileRoute.Rasterized;
      }
      StrokeDevicePolyline(pen, ToDevice(pts), true);
      return EtoProfileRoute.DevicePolyline;
    }

    public void DrawRectangle(Eto.Drawing.Pen pen, float x, float y, float width, float height)
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.DrawRectangle))
      {
        EtoDisplayPipelineProfiler.Route(EtoProfileOp.DrawRectangle, DrawRectangleCore(pen, x, y, width, height));
      }
    }

    EtoProfileRoute DrawRectangleCore(Eto.Drawing.Pen pen, float x, float y, float width, float height)
    {
      // The four corners go through the same closed-polyline routes as DrawPolygon.
      var corners = RectangleCorners(x, y, width, height);
      if (TryStroke2dPolyline(pen, corners, true))
      {
        return EtoProfileRoute.Native2dPrimitive;
      }
      if (!CanStrokeNatively(pen))
      {
        RasterizeStroke(pen, new Eto.Drawing.RectangleF(x, y, width, height), g => g.DrawRectangle(pen, x, y, width, height));
        return EtoProfileRoute.Rasterized;
      }
      StrokeDevicePolyline(pen, ToDevice(corners), true);
      return EtoProfileRoute.DevicePolyline;
    }

    public void FillRectangle(Eto.Drawing.Brush brush, float x, float y, float width, float height)
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.FillRectangle))
      {
        EtoDisplayPipelineProfiler.Route(EtoProfileOp.FillRectangle, FillRectangleCore(brush, x, y, width, height));
      }
    }

    EtoProfileRoute FillRectangleCore(Eto.Drawing.Brush brush, float x, float y, float width, float height)
    {
      // Fills follow this order. First a native path fill. Then rasterization, when the brush is
      // not solid or the clip is a path. Otherwise a device convex polygon fill clipped to
      // _clipRect.
      if (TryFillNativeRectangle(brush, x, y, width, height))
      {
        return EtoProfileRoute.Native2dPath;
      }
      if (!CanFillNatively(brush, out var color))
      {
        Rasterize(new Eto.Drawing.RectangleF(x, y, width, height), g => g.FillRectangle(brush, x, y, width, height));
        return EtoProfileRoute.Rasterized;
      }
      FillDeviceConvexPolygon(color, ToDevice(RectangleCorners(x, y, width, height)));
      return EtoProfileRoute.DeviceFill;
    }

    /// <summary>
    /// Fills a rectangle through a transformed <see cref="Display2dPath"/>. When the clip does not cover
    /// the rectangle, an axis-aligned transform lets the rectangle be intersected with the clip in place;
    /// otherwise the caller falls back.
    /// </summary>
    bool TryFillNativeRectangle(Eto.Drawing.Brush brush, float x, float y, float width, float height)
    {
      // A zero or negative width or height declines this route.
      if (width <= 0 || height <= 0)
        return false;
      var etoRect = new Eto.Drawing.RectangleF(x, y, width, height);
      // Passing true means only a rectangular clip is required here; a partial clip is handled
      // below by shrinking the rectangle.
      if (!TryGetNativeFill(brush, out var fill, true))
        return false;

      var drawRect = etoRect;
      if (!ClipCoversEtoBounds(etoRect))
      {
        if (!IsAxisAligned(_xform) || !TryInvert(_xform, out var inverse))
        {
          EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_ClipNotRectangular);
          return false;
        }
        // The device clip is mapped back into Eto space and intersected with the rectangle. With
        // an identity transform, rectangle (0,0,200,100) and clip (50,0,300,300), the fill covers
        // (50,0,150,100). An empty overlap returns true: the call counts as handled, with nothing
        // visible.
        drawRect = IntersectRects(etoRect, TransformBounds(inverse, _clipRect));
        if (drawRect.Width <= 0 || drawRect.Height <= 0)
          return true;
      }

      using (var path = new Display2dPath())
      {
        using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_PathBuild))
        {
          // The path is built in Eto coordinates; FillNative moves it into device space.
          path.AddRectangle(new Point2d(drawRect.X, drawRect.Y), drawRect.Width, drawRect.Height);
        }
        return FillNative(fill, path);
      }
    }

    /// <summary>Builds one geometry in Eto space and strokes it through DrawPath in device space.</summary>
    bool TryStrokeNative(Eto.Drawing.Pen pen, Action<Display2dPath> build)
    {
      // TryGetNativePen succeeds only when the clip covers the whole viewport, so this path route
      // is used only while no clip is set.
      if (build == null || !TryGetNativePen(pen, out var nativePen))
        return false;
      using (var path = new Display2dPath())
      {
        using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_PathBuild))
        {
          build(path);
        }
        return StrokeNative(nativePen, path);
      }
    }

    /// <summary>Strokes a single line with the native 2d line call and a solid pen.</summary>
    bool TryStroke2dLine(Eto.Drawing.Pen pen, float startx, float starty, float endx, float endy)
    {
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_2dLine))
      {
        return TryStroke2dLineCore(pen, startx, starty, endx, endy);
      }
    }

    bool TryStroke2dLineCore(Eto.Drawing.Pen pen, float startx, float starty, float endx, float endy)
    {
      if (!TryGetNativePen(pen, out var nativePen))
        return false;
      // The 2d line call takes a plain pen, so gradient pens decline here.
      if (nativePen.IsGradient)
        return false;
      // Endpoints are moved into device pixels; the pen thickness is already in pixels from
      // TryBuildNativePen.
      var p0 = DeviceFromEto(startx, starty);
      var p1 = DeviceFromEto(endx, endy);
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_2dLineCall))
      {
        _dp.Draw2dLine(new Point2f(p0.X, p0.Y), new Point2f(p1.X, p1.Y), nativePen.Pen);
      }
      return true;
    }

    /// <summary>Strokes a polyline, optionally closed, with the native 2d polyline call and a solid pen.</summary>
    bool TryStroke2dPolyline(Eto.Drawing.Pen pen, IList<Eto.Drawing.PointF> points, bool closed)
    {
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_2dPolyline))
      {
        return TryStroke2dPolylineCore(pen, points, closed);
      }
    }

    bool TryStroke2dPolylineCore(Eto.Drawing.Pen pen, IList<Eto.Drawing.PointF> points, bool closed)
    {
      if (points == null || points.Count < 2)
        return false;
      if (!TryGetNativePen(pen, out var nativePen))
        return false;
      if (nativePen.IsGradient)
        return false;
      // Every vertex is moved to device space with no clipping; TryGetNativePen has already
      // required a whole-viewport clip.
      var nativePoints = new Point2f[points.Count];
      for (int i = 0; i < points.Count; i++)
      {
        var devicePoint = DeviceFromEto(points[i].X, points[i].Y);
        nativePoints[i] = new Point2f(devicePoint.X, devicePoint.Y);
      }
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_2dPolylineCall))
      {
        _dp.Draw2dPolyline(nativePoints, nativePen.Pen, closed);
      }
      return true;
    }

    bool TryGetNativePen(Eto.Drawing.Pen pen, out NativeStrokePen stroke)
    {
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_PenBuild))
      {
        return TryGetNativePenCore(pen, out stroke);
      }
    }

    bool TryGetNativePenCore(Eto.Drawing.Pen pen, out NativeStrokePen stroke)
    {
      stroke = default;
      if (pen == null)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_PenNull);
        return false;
      }
      // Partial clips decline here; strokes under such clips go through the device polyline or
      // raster routes.
      if (!ClipIsWholeViewport)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_ClipNotWholeViewport);
        return false;
      }

      return TryBuildNativePen(pen, out stroke);
    }

    /// <summary>
    /// Translates <paramref name="pen"/> to a <see cref="NativeStrokePen"/> without checking the current clip;
    /// <see cref="TryGetNativePen"/> adds the whole-viewport clip check.
    /// </summary>
    bool TryBuildNativePen(Eto.Drawing.Pen pen, out NativeStrokePen stroke)
    {
      stroke = default;
      ColorStop[] stops = null;
      Point3d gradientStart = Point3d.Origin;
      Point3d gradientEnd = Point3d.Origin;
      // A solid brush is tried first. Otherwise only a linear gradient qualifies, and its first
      // stop's color becomes the pen color.
      if (!TryGetSolidColor(pen.Brush, out var color))
      {
        if (!TryGetPenGradient(pen.Brush, out stops, out gradientStart, out gradientEnd, out color))
        {
          EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_PenNotSolid);
          return false;
        }
      }

      // Thickness is scaled into device pixels: 1.5 under a scale of 2 gives 3 px. A zero
      // thickness, or a singular transform, gives 0 and declines.
      float deviceThickness = pen.Thickness * DeviceScale;
      if (deviceThickness <= 0)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_PenNoThickness);
        return false;
      }

      var dash = pen.DashStyle;
      float[] pattern = null;
      float offset = 0;
      // A null or solid dash style needs no pattern. A dashed style that cannot be converted
      // declines the whole pen, so the caller falls back.
      if (dash != null && !dash.IsSolid && !TryGetPenPattern(dash, deviceThickness, pen.LineCap, out pattern, out offset))
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_PenDashed);
        return false;
      }

      // Screen thickness space keeps the thickness in pixels, to match the device-space points.
      var nativePen = new DisplayPen
      {
        Color = color,
        Thickness = deviceThickness,
        ThicknessSpace = CoordinateSystem.Screen,
        CapStyle = ToLineCapStyle(pen.LineCap),
        JoinStyle = ToLineJoinStyle(pen.LineJoin)
      };
      if (pattern != null)
      {
        // The pattern values are already device pixels, so scaling, autoscale, per-segment restart
        // and world units are all turned off.
        nativePen.SetPattern(pattern);
        nativePen.PatternOffset = offset;
        nativePen.PatternScale = 1;
        nativePen.PatternAutoscale = false;
        nativePen.PatternBySegment = false;
        nativePen.PatternLengthInWorldUnits = false;
      }

      // The gradient form is chosen only when TryGetPenGradient supplied stops.
      stroke = stops == null ? NativeStrokePen.Solid(nativePen) : NativeStrokePen.Gradient(nativePen, stops, gradientStart, gradientEnd);
      return true;
    }

    /// <summary>Converts an Eto dash style, in multiples of the pen thickness, to a device-pixel pattern.</summary>
    static bool TryGetPenPattern(Eto.Drawing.DashStyle dash, float deviceThickness, Eto.Drawing.PenLineCap cap, out float[] pattern, out float offset)
    {
      pattern = null;
      offset = 0;
      float[] dashes = dash.Dashes;
      // !(x > 0) also rejects NaN, along with zero and negative thicknesses.
      if (dashes == null || dashes.Length < 1 || !(deviceThickness > 0))
        return false;
      // An odd-length dash array is repeated twice so that on and off entries keep alternating:
      // {2} becomes {2,2}, and {1,2,3} becomes six entries. A five-entry array would need ten,
      // which exceeds the limit of eight, so it is rejected.
      int length = dashes.Length % 2 == 0 ? dashes.Length : dashes.Length * 2;
      if (length > DisplayPenPatternLimit)
        return false;

      float[] converted = new float[length];
      for (int i = 0; i < length; i++)
      {
        // Example: dashes {2,1} at a device thickness of 3 give {6,3}; the offset becomes
        // dash.Offset * 3, plus 1.5 when the cap is not butt.
        float value = dashes[i % dashes.Length] * deviceThickness;
        if (!(value > 0))
          return false;
        converted[i] = value;
      }

      pattern = converted;
      offset = dash.Offset * deviceThickness;
      // Caps other than butt caps extend half the thickness beyond the dash, so shift the dash origin.
      if (Eto.Drawing.PenLineCap.Butt != cap)
        offset += .5f * deviceThickness;
      return true;
    }

    /// <summary>Gradient strokes are used on DirectX 11, Metal, and OpenGL 4.6 or later.</summary>
    bool SupportsGradientStroke
    {
      get
      {
        if (_supportsGradientStroke.HasValue)
          return _supportsGradientStroke.Value;
        var technology = _dp.Technology;
        bool supported = DisplayTechnology.DirectX11 == technology
          || DisplayTechnology.Metal == technology
          || (DisplayTechnology.OpenGL == technology && OpenGLLevel >= GL46Level);
        _supportsGradientStroke = supported;
        return supported;
      }
    }

    /// <summary><see cref="DisplayPipeline.AvailableOpenGLVersion"/>, or 0 when it cannot be queried.</summary>
    static uint OpenGLLevel
    {
      get
      {
        // Any exception yields 0, which fails the OpenGL level test.
        try { return DisplayPipeline.AvailableOpenGLVersion(out _); }
        catch (Exception) { return 0; }
      }
    }

    /// <summary>Copies a LinearGradientBrush's color stops and its device-space start and end points for DrawPath.</summary>
    bool TryGetPenGradient(Eto.Drawing.Brush brush, out ColorStop[] stops, out Point3d startPoint, out Point3d endPoint, out SD.Color fallbackColor)
    {
      stops = null;
      startPoint = Point3d.Origin;
      endPoint = Point3d.Origin;
      fallbackColor = SD.Color.Empty;
      // Only LinearGradientBrush is read; other brush types report false and the pen falls back.
      if (!(brush is Eto.Drawing.LinearGradientBrush linearBrush))
        return false;

      if (!TryReadLinearGradient(linearBrush, out var etoStops, out var etoStart, out var etoEnd, out var wrap))
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_PenGradientUnreadable);
        return false;
      }

      // DrawPath's gradient overload carries no wrap mode, so only the padded mode is drawn natively.
      if (wrap != Eto.Drawing.GradientWrapMode.Pad)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_PenGradientUnreadable);
        return false;
      }

      // The stops must be in strictly increasing order.
      Array.Sort(etoStops, (a, b) => a.Position.CompareTo(b.Position));
      // After sorting, equal positions are rejected: stops at 0, 0.5 and 0.5 fail.
      for (int i = 1; i < etoStops.Length; i++)
      {
        if (!(etoStops[i].Position > etoStops[i - 1].Position))
        {
          EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_PenGradientUnreadable);
          return false;
        }
      }

      if (etoStops.Length > DisplayGradientStopLimit)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_PenGradientUnreadable);
        return false;
      }

      // The first stop's color serves as the pen's solid color.
      fallbackColor = etoStops[0].Color;
      if (!SupportsGradientStroke)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_PenGradientUnsupported);
        return false;
      }

      // Gradient end points are moved into device space because StrokeNative draws the path in
      // device coordinates.
      var devicePointA = DeviceFromEto(etoStart.X, etoStart.Y);
      var devicePointB = DeviceFromEto(etoEnd.X, etoEnd.Y);
      stops = etoStops;
      startPoint = new Point3d(devicePointA.X, devicePointA.Y, 0);
      endPoint = new Point3d(devicePointB.X, devicePointB.Y, 0);
      return true;
    }

    /// <summary>Reads a LinearGradientBrush's stops, end points and wrap mode through the platform-specific readers.</summary>
    static bool TryReadLinearGradient(Eto.Drawing.LinearGradientBrush brush, out ColorStop[] stops, out Eto.Drawing.PointF startPoint, out Eto.Drawing.PointF endPoint, out Eto.Drawing.GradientWrapMode wrap)
    {
      // The WPF reader is tried first, then the Mac reader. When both fail, every out value is
      // reset.
      if (EtoWpfBrushReader.TryRead(brush, out stops, out startPoint, out endPoint, out wrap))
      {
        return true;
      }
      if (EtoMacBrushReader.TryRead(brush, out stops, out startPoint, out endPoint, out wrap))
      {
        return true;
      }
      stops = null;
      startPoint = default;
      endPoint = default;
      wrap = Eto.Drawing.GradientWrapMode.Pad;
      return false;
    }

    bool StrokeNative(NativeStrokePen stroke, Display2dPath path)
    {
      // A missing pen or an empty path returns false, so the caller falls back to another route.
      if (stroke.Pen == null || path == null || path.IsEmpty)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_PathEmpty);
        return false;
      }

      using (var profileStroke = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_PathStroke))
      {
        using (var profileTransform = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_PathTransform))
        {
          // The Eto-space path is transformed in place into device space before drawing, so after
          // this call it no longer holds Eto coordinates.
          path.Transform(DeviceTransform());
        }

        using (var profileCall = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_PathStrokeCall))
        {
          if (stroke.IsGradient)
            _dp.DrawPath(path, stroke.Pen, stroke.Stops, stroke.GradientStart, stroke.GradientEnd, true, 0);
          else
            _dp.DrawPath(path, stroke.Pen);
        }
      }
      return true;
    }

    bool TryFillNative(Eto.Drawing.Brush brush, Action<Display2dPath> build, Eto.Drawing.RectangleF etoBounds)
    {
      if (build == null)
        return false;
      // The geometry counts as needing no clip only when the clip rectangle contains its
      // transformed bounds.
      if (!TryGetNativeFill(brush, out var fill, ClipCoversEtoBounds(etoBounds)))
        return false;
      using (var path = new Display2dPath())
      {
        using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_PathBuild))
        {
          build(path);
        }
        return FillNative(fill, path);
      }
    }

    /// <param name="geometryNeedsNoClip">True when the caller knows the geometry lies inside the current rectangular clip.</param>
    bool TryGetNativeFill(Eto.Drawing.Brush brush, out NativeFillBrush fill, bool geometryNeedsNoClip = false)
    {
      fill = default;
      if (brush == null)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_BrushNull);
        return false;
      }
      // Native fills are not clipped, so either the geometry must need no clip under a rectangular clip,
      // or the clip must cover the whole viewport.
      if (geometryNeedsNoClip)
      {
        if (!ClipIsRectangular)
        {
          EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_ClipNotRectangular);
          return false;
        }
      }
      else if (!ClipIsWholeViewport)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_ClipNotWholeViewport);
        return false;
      }
      // A texture brush is checked before the solid case; any other non-solid brush declines.
      if (brush is Eto.Drawing.TextureBrush texture)
      {
        return TryGetNativeTextureFill(texture, out fill);
      }
      if (!TryGetSolidColor(brush, out var color))
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_BrushNotSolid);
        return false;
      }
      // A fully transparent solid color declines the native fill.
      if (color.A <= 0)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_BrushTransparent);
        return false;
      }

      fill = NativeFillBrush.Solid(color);
      return true;
    }

    /// <summary>
    /// Translates an Eto <c>TextureBrush</c> over a <c>Bitmap</c> image into a native textured fill.
    /// Every other brush type keeps the rasterization fallback.
    /// </summary>
    bool TryGetNativeTextureFill(Eto.Drawing.TextureBrush brush, out NativeFillBrush fill)
    {
      fill = default;
      if (!SupportsTexturedFill)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_BrushTextureUnsupported);
        return false;
      }
      if (!(brush.Image is Eto.Drawing.Bitmap bitmap))
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_BrushTextureNotBitmap);
        return false;
      }
      var bitmapSize = bitmap.Size;
      if (bitmapSize.Width < 1 || bitmapSize.Height < 1)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_BrushTextureDegenerate);
        return false;
      }
      float opacity = brush.Opacity;
      if (opacity <= 0)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_BrushTransparent);
        return false;
      }

      Transform2d brushTransform;
      try
      {
        // Conversion of the brush matrix may throw; any exception counts as a degenerate texture.
        brushTransform = FromEtoMatrix(brush.Transform);
      }
      catch (Exception)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_BrushTextureDegenerate);
        return false;
      }
      // The brush transform acts first on image pixels, then the device transform.
      var fillTransform = _xform * brushTransform;
      // An invalid or non-invertible combined fill transform is treated as unsupported.
      if (!fillTransform.IsValid || Math.Abs(fillTransform.Determinant) < 1e-9)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_BrushTextureDegenerate);
        return false;
      }

      // The whole bitmap, unmirrored, comes from the shared cache; mirroring is left to the fill
      // transform.
      var displayBitmap = GetDisplayBitmap(brush.Image, bitmap, false, false);
      if (displayBitmap == null)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_BrushTextureDegenerate);
        return false;
      }

      fill = NativeFillBrush.Textured(displayBitmap, fillTransform.ToTransform(), opacity);
      return true;
    }

    bool FillNative(NativeFillBrush fill, Display2dPath path)
    {
      if (path == null || path.IsEmpty)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_PathEmpty);
        return false;
      }

      using (var profileFill = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_PathFill))
      {
        using (var profileTransform = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_PathTransform))
        {
          // As in StrokeNative, the path is moved into device space in place before the fill.
          path.Transform(DeviceTransform());
        }

        using (var profileCall = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_PathFillCall))
        {
          if (fill.IsTextured)
          {
            _dp.FillPath(path, fill.Image, fill.Opacity, fill.FillTransform);
            EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Fill_Textured);
          }
          else
            _dp.FillPath(path, fill.Color);
        }
      }
      return true;
    }

    Transform DeviceTransform()
    {
      // Converts the 2d transform into the Transform type that the path and bitmap calls take.
      return _xform.ToTransform();
    }

    static LineCapStyle ToLineCapStyle(Eto.Drawing.PenLineCap cap)
    {
      // Butt maps to Flat and Square to Square; every other cap maps to Round.
      switch (cap)
      {
        case Eto.Drawing.PenLineCap.Square: return LineCapStyle.Square;
        case Eto.Drawing.PenLineCap.Butt: return LineCapStyle.Flat;
        default: return LineCapStyle.Round;
      }
    }

    static LineJoinStyle ToLineJoinStyle(Eto.Drawing.PenLineJoin join)
    {
      switch (join)
      {
        // Miter and Bevel map directly; any other join maps to Round.
        case Eto.Drawing.PenLineJoin.Miter: return LineJoinStyle.Miter;
        case Eto.Drawing.PenLineJoin.Bevel: return LineJoinStyle.Bevel;
        default: return LineJoinStyle.Round;
      }
    }

    public void DrawEllipse(Eto.Drawing.Pen pen, float x, float y, float width, float height)
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.DrawEllipse))
      {
        EtoDisplayPipelineProfiler.Route(EtoProfileOp.DrawEllipse, DrawEllipseCore(pen, x, y, width, height));
      }
    }

    EtoProfileRoute DrawEllipseCore(Eto.Drawing.Pen pen, float x, float y, float width, float height)
    {
      // The path route needs a whole-viewport clip, but it accepts gradient pens, which the 2d
      // line and polyline calls do not.
      if (TryStrokeNative(pen, path => path.AddEllipse(new Point2d(x, y), width, height)))
      {
        return EtoProfileRoute.Native2dPath;
      }
      if (!CanStrokeNatively(pen))
      {
        RasterizeStroke(pen, new Eto.Drawing.RectangleF(x, y, width, height), g => g.DrawEllipse(pen, x, y, width, height));
        return EtoProfileRoute.Rasterized;
      }
      // The fallback samples the ellipse in Eto space and strokes it as a closed device polyline.
      var points = EllipsePoints(x, y, width, height, 0, 360, false);
      StrokeDevicePolyline(pen, ToDevice(points), true);
      return EtoProfileRoute.DevicePolyline;
    }

    public void DrawArc(Eto.Drawing.Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.DrawArc))
      {
        EtoDisplayPipelineProfiler.Route(EtoProfileOp.DrawArc, DrawArcCore(pen, x, y, width, height, startAngle, sweepAngle));
      }
    }

    EtoProfileRoute DrawArcCore(Eto.Drawing.Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
      // Start and sweep angles are passed through in degrees.
      if (TryStrokeNative(pen, path => path.AddArc(new Point2d(x, y), width, height, startAngle, sweepAngle)))
      {
        return EtoProfileRoute.Native2dPath;
      }
      if (!CanStrokeNatively(pen))
      {
        RasterizeStroke(pen, new Eto.Drawing.RectangleF(x, y, width, height), g => g.DrawArc(pen, x, y, width, height, startAngle, sweepAngle));
        return EtoProfileRoute.Rasterized;
      }
      // A sweep of ±360 within 1e-4 is drawn as a closed loop.
      bool isClosed = Math.Abs(Math.Abs(sweepAngle) - 360f) < 1e-4f;
      var points = EllipsePoints(x, y, width, height, startAngle, sweepAngle, false);
      StrokeDevicePolyline(pen, ToDevice(points), isClosed);
      return EtoProfileRoute.DevicePolyline;
    }

    public void FillEllipse(Eto.Drawing.Brush brush, float x, float y, float width, float height)
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.FillEllipse))
      {
        EtoDisplayPipelineProfiler.Route(EtoProfileOp.FillEllipse, FillEllipseCore(brush, x, y, width, height));
      }
    }

    EtoProfileRoute FillEllipseCore(Eto.Drawing.Brush brush, float x, float y, float width, float height)
    {
      // These bounds decide whether the clip covers the ellipse, so that a rectangular partial
      // clip can still use the native fill.
      if (TryFillNative(brush, path => path.AddEllipse(new Point2d(x, y), width, height), new Eto.Drawing.RectangleF(x, y, width, height)))
      {
        return EtoProfileRoute.Native2dPath;
      }
      if (!CanFillNatively(brush, out var color))
      {
        Rasterize(new Eto.Drawing.RectangleF(x, y, width, height), g => g.FillEllipse(brush, x, y, width, height));
        return EtoProfileRoute.Rasterized;
      }

      // A full ellipse polygon is convex, so it can go through the convex clip and fill.
      var points = EllipsePoints(x, y, width, height, 0, 360, false);
      FillDeviceConvexPolygon(color, ToDevice(points));
      return EtoProfileRoute.DeviceFill;
    }

    public void FillPie(Eto.Drawing.Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.FillPie))
      {
        EtoDisplayPipelineProfiler.Route(EtoProfileOp.FillPie, FillPieCore(brush, x, y, width, height, startAngle, sweepAngle));
      }
    }

    EtoProfileRoute FillPieCore(Eto.Drawing.Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
      if (TryFillNative(brush, path =>
          {
            // The pie is drawn by moving to the center, adding the arc, and closing back to the
            // center.
            path.MoveTo(new Point2d(x + width * 0.5, y + height * 0.5));
            path.AddArc(new Point2d(x, y), width, height, startAngle, sweepAngle);
            path.CloseFigure();
          }, new Eto.Drawing.RectangleF(x, y, width, height)))
      {
        return EtoProfileRoute.Native2dPath;
      }
      if (!CanFillNatively(brush, out var color))
      {
        Rasterize(new Eto.Drawing.RectangleF(x, y, width, height), g => g.FillPie(brush, x, y, width, height, startAngle, sweepAngle));
        return EtoProfileRoute.Rasterized;
      }

      // A pie can exceed 180 degrees, so fill it as convex wedges of at most 170 degrees each.
      float remaining = sweepAngle;
      float current = startAngle;
      while (Math.Abs(remaining) > 1e-4f)
      {
        // Each chunk keeps the sign of the sweep: 300 degrees splits into 170 and 130, and -200
        // splits into -170 and -30.
        float chunk = Math.Sign(remaining) * Math.Min(Math.Abs(remaining), 170f);
        // Each wedge includes the center point, which keeps it a convex fan.
        var wedge = EllipsePoints(x, y, width, height, current, chunk, true);
        FillDeviceConvexPolygon(color, ToDevice(wedge));
        current += chunk;
        remaining -= chunk;
      }
      return EtoProfileRoute.DeviceFill;
    }

    /// <summary>Returns Eto-space points of an ellipse arc; the sample count scales with the device-space radius.</summary>
    List<Eto.Drawing.PointF> EllipsePoints(float x, float y, float width, float height, float startAngle, float sweepAngle, bool includeCenter)
    {
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Device_EllipsePoints))
      {
        return EllipsePointsCore(x, y, width, height, startAngle, sweepAngle, includeCenter);
      }
    }

    List<Eto.Drawing.PointF> EllipsePointsCore(float x, float y, float width, float height, float startAngle, float sweepAngle, bool includeCenter)
    {
      float halfWidth = width * 0.5f;
      float halfHeight = height * 0.5f;
      float cx = x + halfWidth;
      float cy = y + halfHeight;
      // A tiny or singular transform is floored at 1e-4 before the radius is scaled.
      float deviceScaleValue = DeviceScale;
      if (deviceScaleValue < 1e-4f)
        deviceScaleValue = 1e-4f;
      double radiusMax = Math.Max(Math.Abs(halfWidth), Math.Abs(halfHeight)) * deviceScaleValue;
      double fraction = Math.Min(1, Math.Abs(sweepAngle) / 360.0);
      // About 0.9 segments per device pixel of the larger radius, held between 8 and 720 for a
      // full turn, scaled by the sweep fraction and never below 4. Example: 100 by 100 at scale 1
      // has radius 50, giving 45 segments for a full turn and ceil(11.25) = 12 for 90 degrees.
      int segments = (int)Math.Ceiling(Math.Max(8, Math.Min(720, radiusMax * 0.9)) * fraction);
      if (segments < 4)
        segments = 4;
      var points = new List<Eto.Drawing.PointF>(segments + 2);
      if (includeCenter)
        points.Add(new Eto.Drawing.PointF(cx, cy));
      // The loop is inclusive, so segments + 1 points cover both ends of the sweep.
      for (int i = 0; i <= segments; i++)
      {
        double theta = (startAngle + sweepAngle * i / (double)segments) * Math.PI / 180.0;
        points.Add(new Eto.Drawing.PointF((float)(cx + halfWidth * Math.Cos(theta)), (float)(cy + halfHeight * Math.Sin(theta))));
      }
      // a closed sweep re-adds the coincident start/end point
      if (!includeCenter && Math.Abs(Math.Abs(sweepAngle) - 360f) < 1e-4f && points.Count > 1)
      {
        points.RemoveAt(points.Count - 1);
      }
      return points;
    }

    /// <summary>Reads an Eto path into a native path through the platform-specific path readers.</summary>
    static bool TryReadPath(Eto.Drawing.IGraphicsPath path, Display2dPath output)
    {
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_PathRead))
      {
        return TryReadPathCore(path, output);
      }
    }

    static bool TryReadPathCore(Eto.Drawing.IGraphicsPath path, Display2dPath output)
    {
      if (EtoWpfGraphicsPathReader.TryRead(path, output))
      {
        return true;
      }
      // Cleared between readers, so a partial read by the first reader leaves no segments behind
      // for the second.
      output.Clear();
      if (EtoMacGraphicsPathReader.TryRead(path, output))
      {
        return true;
      }
      output.Clear();
      EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_PathUnreadable);
      return false;
    }

    public void DrawPath(Eto.Drawing.Pen pen, Eto.Drawing.IGraphicsPath path)
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.DrawPath))
      {
        EtoDisplayPipelineProfiler.Route(EtoProfileOp.DrawPath, DrawPathCore(pen, path));
      }
    }

    EtoProfileRoute DrawPathCore(Eto.Drawing.Pen pen, Eto.Drawing.IGraphicsPath path)
    {
      // A null or empty path draws nothing.
      if (path == null || path.IsEmpty)
        return EtoProfileRoute.Nothing;
      // The native route needs a whole-viewport clip. A failed read, or a path that ends up empty,
      // falls through to rasterization.
      if (TryGetNativePen(pen, out var nativePen))
      {
        using (var nativePath = new Display2dPath())
        {
          if (TryReadPath(path, nativePath) && StrokeNative(nativePen, nativePath))
          {
            return EtoProfileRoute.Native2dPath;
          }
        }
      }

      // Inflate the bounds by the pen thickness; without a pen use one unit.
      float thickness = pen != null ? pen.Thickness : 1;
      Rasterize(Inflate(path.Bounds, thickness), g => g.DrawPath(pen, path));
      return EtoProfileRoute.Rasterized;
    }

    public void FillPath(Eto.Drawing.Brush brush, Eto.Drawing.IGraphicsPath path)
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.FillPath))
      {
        EtoDisplayPipelineProfiler.Route(EtoProfileOp.FillPath, FillPathCore(brush, path));
      }
    }

    EtoProfileRoute FillPathCore(Eto.Drawing.Brush brush, Eto.Drawing.IGraphicsPath path)
    {
      if (path == null || path.IsEmpty)
        return EtoProfileRoute.Nothing;
      // Clip coverage is tested against the path's Eto-space bounds.
      if (TryGetNativeFill(brush, out var fill, ClipCoversEtoBounds(path.Bounds)))
      {
        using (var nativePath = new Display2dPath())
        {
          if (TryReadPath(path, nativePath))
          {
            // Winding maps to Winding, and any other fill mode to EvenOdd.
            nativePath.FillRule = Eto.Drawing.FillMode.Winding == path.FillMode ? Display2dPath.PathFillRule.Winding : Display2dPath.PathFillRule.EvenOdd;
            if (FillNative(fill, nativePath))
            {
              return EtoProfileRoute.Native2dPath;
            }
          }
        }
      }

      // Fill bounds are not inflated, since a fill stays within the path's bounds.
      Rasterize(path.Bounds, g => g.FillPath(brush, path));
      return EtoProfileRoute.Rasterized;
    }

    public void DrawImage(Eto.Drawing.Image image, float x, float y)
    {
      if (image == null)
        return;
      // Draws at the image's own size in Eto units.
      DrawImage(image, x, y, image.Size.Width, (float)image.Size.Height);
    }

    public void DrawImage(Eto.Drawing.Image image, float x, float y, float width, float height)
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.DrawImage))
      {
        EtoDisplayPipelineProfiler.Route(EtoProfileOp.DrawImage, DrawImageCore(image, x, y, width, height));
      }
    }

    EtoProfileRoute DrawImageCore(Eto.Drawing.Image image, float x, float y, float width, float height)
    {
      if (image == null)
        return EtoProfileRoute.Nothing;
      // A null source means the whole image.
      if (TryDrawImageNative(image, null, x, y, width, height))
      {
        return EtoProfileRoute.NativeBitmap;
      }

      Rasterize(new Eto.Drawing.RectangleF(x, y, width, height), g => g.DrawImage(image, x, y, width, height));
      return EtoProfileRoute.Rasterized;
    }

    public void DrawImage(Eto.Drawing.Image image, Eto.Drawing.RectangleF source, Eto.Drawing.RectangleF destination)
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.DrawImage))
      {
        EtoDisplayPipelineProfiler.Route(EtoProfileOp.DrawImage, DrawImageCore(image, source, destination));
      }
    }

    EtoProfileRoute DrawImageCore(Eto.Drawing.Image image, Eto.Drawing.RectangleF source, Eto.Drawing.RectangleF destination)
    {
      if (image == null)
        return EtoProfileRoute.Nothing;
      if (TryDrawImageNative(image, source, destination.X, destination.Y, destination.Width, destination.Height))
      {
        return EtoProfileRoute.NativeBitmap;
      }

      Rasterize(destination, g => g.DrawImage(image, source, destination));
      return EtoProfileRoute.Rasterized;
    }

    /// <summary>
    /// Draws a bitmap natively. Axis-aligned transforms crop, mirror and clip the source so the native image
    /// matches Eto's sample rectangle; other transforms go through <see cref="TryDrawImageTransformedCore"/>.
    /// </summary>
    bool TryDrawImageNative(Eto.Drawing.Image image, Eto.Drawing.RectangleF? source, float x, float y, float width, float height)
    {
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Image_Native))
      {
        return TryDrawImageNativeCore(image, source, x, y, width, height);
      }
    }

    bool TryDrawImageNativeCore(Eto.Drawing.Image image, Eto.Drawing.RectangleF? source, float x, float y, float width, float height)
    {
      // A bitmap draw cannot follow a path clip, so that case falls back.
      if (!ClipIsRectangular)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_ClipNotRectangular);
        return false;
      }
      var bitmap = image as Eto.Drawing.Bitmap;
      if (bitmap == null)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_ImageNotBitmap);
        return false;
      }
      if (width <= 0 || height <= 0)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_ImageDegenerate);
        return false;
      }

      // Rotation or shear goes to the transformed-bitmap route; the rest of this method handles
      // scale and mirroring only.
      if (!IsAxisAlignedScale(_xform, out float scaleX, out float scaleY))
      {
        return TryDrawImageTransformedCore(image, bitmap, source, x, y, width, height);
      }

      var imageSize = image.Size;
      var sourceRect = source ?? new Eto.Drawing.RectangleF(0, 0, imageSize.Width, imageSize.Height);
      if (sourceRect.Width < 1 || sourceRect.Height < 1)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_ImageDegenerate);
        return false;
      }

      // A negative axis scale mirrors the image. A mirrored bitmap is drawn, and the source crop
      // is flipped to match: in a 100 px wide image, a source at X 10 with width 30 becomes crop X
      // 100 - 40 = 60.
      bool mirrorX = scaleX < 0;
      bool mirrorY = scaleY < 0;
      var p0 = DeviceFromEto(x, y);
      var p1 = DeviceFromEto(x + width, y + height);
      // The device rectangle is built from two corners with Min and Abs, so a mirrored transform
      // still gives a positive size.
      var drawRect = new Eto.Drawing.RectangleF(Math.Min(p0.X, p1.X), Math.Min(p0.Y, p1.Y), Math.Abs(p1.X - p0.X), Math.Abs(p1.Y - p0.Y));
      if (drawRect.Width < 1 || drawRect.Height < 1)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_ImageDegenerate);
        return false;
      }

      // A partial clip is handled by cropping the source, not by clipping the draw. No visible
      // area returns true, meaning handled with nothing drawn.
      var clipped = ClipIsWholeViewport ? drawRect : IntersectRects(drawRect, _clipRect);
      if (clipped.Width < 1 || clipped.Height < 1)
      {
        return true;
      }

      // Each axis scales independently, so the source crop shrinks in proportion to the destination clip.
      var crop = new Eto.Drawing.RectangleF(
        mirrorX ? imageSize.Width - sourceRect.Right : sourceRect.X,
        mirrorY ? imageSize.Height - sourceRect.Bottom : sourceRect.Y,
        sourceRect.Width, sourceRect.Height);
      // Crop fractions follow the clipped share of the device rectangle: drawRect 0 to 200,
      // clipped 50 to 200, source width 100 gives u0 = 0.25 and u1 = 1, so the crop moves 25 px in
      // and keeps 75.
      if (clipped.Width < drawRect.Width - 0.01f || clipped.Height < drawRect.Height - 0.01f)
      {
        float u0 = (clipped.Left - drawRect.Left) / drawRect.Width;
        float u1 = (clipped.Right - drawRect.Left) / drawRect.Width;
        float v0 = (clipped.Top - drawRect.Top) / drawRect.Height;
        float v1 = (clipped.Bottom - drawRect.Top) / drawRect.Height;
        crop = new Eto.Drawing.RectangleF(
          crop.X + u0 * crop.Width, crop.Y + v0 * crop.Height, (u1 - u0) * crop.Width, (v1 - v0) * crop.Height);
      }

      // The crop is rounded outward to whole pixels and clamped to the image: X 24.6 with right
      // 99.2 gives cropX 24 and width 100 - 24 = 76.
      int cropX = Math.Max(0, (int)Math.Floor(crop.X));
      int cropY = Math.Max(0, (int)Math.Floor(crop.Y));
      int cropWidth = Math.Min(imageSize.Width, (int)Math.Ceiling(crop.Right)) - cropX;
      int cropHeight = Math.Min(imageSize.Height, (int)Math.Ceiling(crop.Bottom)) - cropY;
      if (cropWidth < 1 || cropHeight < 1)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_ImageDegenerate);
        return false;
      }

      // An uncropped image uses GetDisplayBitmap; any sub-region gets a cropped transient bitmap.
      var displayBitmap = cropX == 0 && cropY == 0 && cropWidth == imageSize.Width && cropHeight == imageSize.Height
        ? GetDisplayBitmap(image, bitmap, mirrorX, mirrorY)
        : CreateCroppedBitmap(image, bitmap, mirrorX, mirrorY, new SD.Rectangle(cropX, cropY, cropWidth, cropHeight));
      if (displayBitmap == null)
      {
        return false;
      }

      // Destination rounded to whole device pixels, each size at least 1.
      int destinationX = (int)Math.Round(clipped.Left);
      int destinationY = (int)Math.Round(clipped.Top);
      int destinationWidth = Math.Max(1, (int)Math.Round(clipped.Width));
      int destinationHeight = Math.Max(1, (int)Math.Round(clipped.Height));
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Image_DrawBitmap))
      {
        // When the destination size equals the crop size, the unscaled overload is used.
        if (destinationWidth == cropWidth && destinationHeight == cropHeight)
          _dp.DrawBitmap(displayBitmap, destinationX, destinationY);
        else
          _dp.DrawBitmap(displayBitmap, destinationX, destinationY, destinationWidth, destinationHeight);
      }
      return true;
    }

    /// <summary>
    /// The non-axis-aligned branch: one bitmap drawn through the combined device transform. Under a partial
    /// clip the transformed bounds must lie fully inside the clip rectangle.
    /// </summary>
    bool TryDrawImageTransformedCore(Eto.Drawing.Image image, Eto.Drawing.Bitmap bitmap, Eto.Drawing.RectangleF? source, float x, float y, float width, float height)
    {
      var deviceBounds = TransformBounds(_xform, new Eto.Drawing.RectangleF(x, y, width, height));
      if (!ClipIsWholeViewport)
      {
        // When nothing is visible, the call returns true as handled. When the bitmap is only
        // partly inside the clip, this route declines, because one transformed bitmap cannot be
        // cropped to the clip rectangle.
        var clipped = IntersectRects(deviceBounds, _clipRect);
        if (clipped.Width < 1 || clipped.Height < 1)
        {
          return true;
        }
        if (!ContainsRect(_clipRect, deviceBounds))
        {
          EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_ImageClipped);
          return false;
        }
      }

      var imageSize = image.Size;
      var sourceRect = source ?? new Eto.Drawing.RectangleF(0, 0, imageSize.Width, imageSize.Height);
      // The source rectangle is rounded outward and clamped to the image, as in the axis-aligned
      // route.
      int cropX = Math.Max(0, (int)Math.Floor(sourceRect.X));
      int cropY = Math.Max(0, (int)Math.Floor(sourceRect.Y));
      int cropWidth = Math.Min(imageSize.Width, (int)Math.Ceiling(sourceRect.Right)) - cropX;
      int cropHeight = Math.Min(imageSize.Height, (int)Math.Ceiling(sourceRect.Bottom)) - cropY;
      if (cropWidth < 1 || cropHeight < 1)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_ImageDegenerate);
        return false;
      }

      // The drawn bitmap's edge lengths through the device transform.
      int deviceWidth = Math.Max(1, (int)Math.Round((_xform * new Vector2d(width, 0)).Length));
      int deviceHeight = Math.Max(1, (int)Math.Round((_xform * new Vector2d(0, height)).Length));
      // The bitmap is laid out in a deviceWidth by deviceHeight box at the origin, and transform
      // carries that box onto the Eto destination and then into device space. Example: width 100
      // under a uniform scale of 2 gives deviceWidth 200 and a local scale of 0.5, which the
      // device transform scales back to 200 px.
      var transform = _xform
        * Transform2d.Translation(x, y)
        * Transform2d.Scale(Point2d.Origin, width / deviceWidth, height / deviceHeight);
      if (!transform.IsValid || Math.Abs(transform.Determinant) < 1e-9)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_ImageDegenerate);
        return false;
      }

      // No mirroring here, since the transform already carries any flip.
      var displayBitmap = cropX == 0 && cropY == 0 && cropWidth == imageSize.Width && cropHeight == imageSize.Height
        ? GetDisplayBitmap(image, bitmap, false, false)
        : CreateCroppedBitmap(image, bitmap, false, false, new SD.Rectangle(cropX, cropY, cropWidth, cropHeight));
      if (displayBitmap == null)
      {
        return false;
      }

      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Image_DrawBitmap))
      {
        _dp.DrawBitmap(displayBitmap, 0, 0, deviceWidth, deviceHeight, transform.ToTransform());
      }
      return true;
    }

    DisplayBitmap GetDisplayBitmap(Eto.Drawing.Image key, Eto.Drawing.Bitmap bitmap, bool mirrorX, bool mirrorY)
    {
      // Fetched from EtoDisplayBitmapCache by image and mirror flags, with ToSystemDrawingBitmap
      // as the converter. It is not added to _transient, so this handler never disposes it.
      return EtoDisplayBitmapCache.GetDisplay(key, bitmap, mirrorX, mirrorY, ToSystemDrawingBitmap);
    }

    /// <summary>A cropped sub-region as a transient display bitmap, released at the next flush.</summary>
    DisplayBitmap CreateCroppedBitmap(Eto.Drawing.Image key, Eto.Drawing.Bitmap bitmap, bool mirrorX, bool mirrorY, SD.Rectangle sourceRect)
    {
      var sourceBitmap = GetSourceBitmap(key, bitmap, mirrorX, mirrorY);
      // A null source bitmap makes the caller decline the native route.
      if (sourceBitmap == null)
        return null;
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Image_Crop))
      using (var cropped = sourceBitmap.Clone(sourceRect, sourceBitmap.PixelFormat))
      {
        DisplayBitmap displayBitmap;
        using (var profileCreate = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Image_DisplayBitmapCreate))
        {
          // The cloned System.Drawing bitmap is disposed when the using block ends; the display
          // bitmap stays in _transient until the next release.
          displayBitmap = new DisplayBitmap(cropped);
        }
        _transient.Add(displayBitmap);
        return displayBitmap;
      }
    }

    System.Drawing.Bitmap GetSourceBitmap(Eto.Drawing.Image key, Eto.Drawing.Bitmap bitmap, bool mirrorX, bool mirrorY)
    {
      return EtoDisplayBitmapCache.GetSource(key, bitmap, mirrorX, mirrorY, ToSystemDrawingBitmap);
    }

    public Eto.Drawing.SizeF MeasureString(Eto.Drawing.Font font, string text)
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.MeasureString))
      {
        return MeasureStringCore(font, text);
      }
    }

    Eto.Drawing.SizeF MeasureStringCore(Eto.Drawing.Font font, string text)
    {
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_TextMeasure))
      {
        // A null font or empty text measures as empty. The size is in Eto units and is not scaled
        // by the transform.
        if (font == null || string.IsNullOrEmpty(text))
          return Eto.Drawing.SizeF.Empty;
        return font.MeasureString(text);
      }
    }

    public void DrawText(Eto.Drawing.Font font, Eto.Drawing.Brush brush, float x, float y, string text)
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.DrawText))
      {
        EtoDisplayPipelineProfiler.Route(EtoProfileOp.DrawText, DrawTextCore(font, brush, x, y, text));
      }
    }

    EtoProfileRoute DrawTextCore(Eto.Drawing.Font font, Eto.Drawing.Brush brush, float x, float y, string text)
    {
      if (font == null || string.IsNullOrEmpty(text))
        return EtoProfileRoute.Nothing;
      if (TryDrawTextNative(font, brush, x, y, text))
      {
        return EtoProfileRoute.Native2dText;
      }

      // The raster bounds are the measured text size placed at (x, y).
      var textSize = MeasureStringCore(font, text);
      Rasterize(new Eto.Drawing.RectangleF(x, y, textSize.Width, textSize.Height), g => g.DrawText(font, brush, x, y, text));
      return EtoProfileRoute.Rasterized;
    }

    public void DrawText(Eto.Drawing.FormattedText formattedText, Eto.Drawing.PointF location)
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.DrawFormattedText))
      {
        EtoDisplayPipelineProfiler.Route(EtoProfileOp.DrawFormattedText, DrawFormattedTextCore(formattedText, location));
      }
    }

    EtoProfileRoute DrawFormattedTextCore(Eto.Drawing.FormattedText formattedText, Eto.Drawing.PointF location)
    {
      if (formattedText == null || string.IsNullOrEmpty(formattedText.Text))
        return EtoProfileRoute.Nothing;
      // Formatted text has no native route and is always rasterized at its measured size.
      var textSize = formattedText.Measure();
      Rasterize(new Eto.Drawing.RectangleF(location.X, location.Y, textSize.Width, textSize.Height), g => g.DrawText(formattedText, location));
      return EtoProfileRoute.Rasterized;
    }

    /// <summary>Draws text with the native 2d text call; combinations it cannot express keep the raster path.</summary>
    bool TryDrawTextNative(Eto.Drawing.Font font, Eto.Drawing.Brush brush, float x, float y, string text)
    {
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_Text))
      {
        return TryDrawTextNativeCore(font, brush, x, y, text);
      }
    }

    bool TryDrawTextNativeCore(Eto.Drawing.Font font, Eto.Drawing.Brush brush, float x, float y, string text)
    {
      if (!AllowNativeText)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_TextNativeDisabled);
        return false;
      }
      if (!ClipIsRectangular)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_ClipNotRectangular);
        return false;
      }
      if (!TryGetSolidColor(brush, out var color))
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_TextBrushNotSolid);
        return false;
      }
      // Text must survive the device transform intact: no shear, rotation or mirroring.
      if (!IsAxisAlignedUniformScale(_xform, out float scale))
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_TextNotUniformScale);
        return false;
      }

      // Native text is not clipped, so text that would cross the clip goes to the fallback.
      var textSize = MeasureStringCore(font, text);
      var devicePoint = DeviceFromEto(x, y);
      // The device footprint is the measured size times the uniform scale; text that is even
      // partly outside the clip rectangle falls back.
      var deviceFootprint = new Eto.Drawing.RectangleF(devicePoint.X, devicePoint.Y, textSize.Width * scale, textSize.Height * scale);
      if (!ContainsRect(_clipRect, deviceFootprint))
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_TextOutsideClip);
        return false;
      }

      // Convert the font's points to device pixels with the platform ratio captured at construction.
      float pixelHeight = font.Size / _pointsPerPixel * scale;
      if (pixelHeight < 1)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Reason_TextTooSmall);
        return false;
      }
      // The baseline is converted the same way and added to the device y, putting the anchor on
      // the text baseline.
      float deviceBaseline = font.Baseline / _pointsPerPixel * scale;
      var anchor = new Point2d(devicePoint.X, devicePoint.Y + deviceBaseline);
      var decoration = font.FontDecoration;
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Native_TextDraw))
      {
        _dp.Draw2dText(text, color, anchor, TextHorizontalAlignment.Left, TextVerticalAlignment.BottomOfTop,
          pixelHeight, font.FamilyName, font.Bold, font.Italic, decoration.HasFlag(Eto.Drawing.FontDecoration.Underline),
          decoration.HasFlag(Eto.Drawing.FontDecoration.Strikethrough), true);
      }
      return true;
    }

    public void Clear(Eto.Drawing.SolidBrush brush)
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.Clear))
      {
        EtoDisplayPipelineProfiler.Route(EtoProfileOp.Clear, ClearCore(brush));
      }
    }

    EtoProfileRoute ClearCore(Eto.Drawing.SolidBrush brush)
    {
      // clear only the current clip
      if (brush == null)
        return EtoProfileRoute.Nothing;
      // The Eto color is converted once, for either the clear or the fill call.
      var color = brush.Color.ToSystemDrawing();
      if (ClipIsWholeViewport)
      {
        // With no clip in effect, the whole frame buffer is cleared in one call.
        _dp.ClearFrameBuffer(color);
        return EtoProfileRoute.NativeClear;
      }
      if (_clipPath != null)
      {
        // A path clip is cleared by rasterizing a fill of the clip rectangle under that clip.
        Rasterize(ClipBounds, g =>
        {
          // Rasterize has already applied _xform, so multiplying by its inverse returns the
          // drawing to device space. _clipRect is then filled in device pixels, and the path clip
          // set on the bitmap trims it to the exact shape.
          g.SaveTransform();
          g.MultiplyTransform(InverseOfCurrent());
          g.FillRectangle(brush, _clipRect);
          g.RestoreTransform();
        });
        return EtoProfileRoute.Rasterized;
      }
      // A partial rectangular clip is filled as a device rectangle.
      FillDeviceRectangle(color, _clipRect);
      return EtoProfileRoute.DeviceFill;
    }

    public void Flush()
    {
      using (var profile = EtoDisplayPipelineProfiler.Op(EtoProfileOp.Flush))
      {
        // The pipeline is flushed before the transient bitmaps handed to it since the last release
        // are disposed.
        _dp.Flush();
        ReleaseTransients();
      }
    }

    void ReleaseTransients()
    {
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Transients_Release))
      {
        ReleaseTransientsCore();
      }
    }

    void ReleaseTransientsCore()
    {
      if (_transient.Count > 0)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Transients_Retired, _transient.Count);
      }

      // The transient list is copied into the shared queue and then cleared, so new transients
      // start in an empty list.
      if (_transient.Count > 0)
      {
        _retired.Enqueue(new List<IDisposable>(_transient));
        _transient.Clear();
      }

      // The static queue is drained completely, so one call disposes lists queued by any handler.
      // An exception from one Dispose is ignored and the rest still run.
      while (_retired.Count > 0)
      {
        var list = _retired.Dequeue();
        for (int i = 0; i < list.Count; i++)
        {
          try { list[i].Dispose(); }
          catch (Exception) { }
        }
      }
    }

    static Eto.Drawing.RectangleF Inflate(Eto.Drawing.RectangleF rect, float amount)
    {
      // Grows each side by the amount: (10,10,5,5) grown by 2 becomes (8,8,9,9).
      return new Eto.Drawing.RectangleF(rect.X - amount, rect.Y - amount, rect.Width + amount * 2, rect.Height + amount * 2);
    }

    void RasterizeStroke(Eto.Drawing.Pen pen, Eto.Drawing.RectangleF bounds, Action<Eto.Drawing.Graphics> draw)
    {
      // A pen of thickness 2 grows the bounds by 3 on each side; without a pen, by 2.
      float inflate = (pen != null ? pen.Thickness : 1) + 1;
      Rasterize(Inflate(bounds, inflate), draw);
    }

    Eto.Drawing.IMatrix InverseOfCurrent()
    {
      // A singular transform yields identity.
      if (!TryInvert(_xform, out var inverse))
        return ToEtoMatrix(Transform2d.Identity);
      return ToEtoMatrix(inverse);
    }

    void Rasterize(Eto.Drawing.RectangleF etoBounds, Action<Eto.Drawing.Graphics> draw)
    {
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Raster_Total))
      {
        RasterizeCore(etoBounds, draw);
      }
    }

    /// <summary>Draws through the platform's Eto graphics into a bitmap, recolors it magenta, and blits it.</summary>
    void RasterizeCore(Eto.Drawing.RectangleF etoBounds, Action<Eto.Drawing.Graphics> draw)
    {
      // When this flag is off, the raster fallback draws nothing and only the Raster_Skipped
      // counter changes.
      if (!EtoExtensions.ShowRasterizedDrawingInMagenta)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Raster_Skipped);
        return;
      }
      // The Eto bounds are boxed into device space, grown by 2 px and cut to the clip, then
      // snapped outward to pixels. Example: (10.3, 4.7, 20.2, 5) gives left 10, top 4, width 31 -
      // 10 = 21 and height 10 - 4 = 6.
      var deviceBounds = IntersectRects(Inflate(TransformBounds(_xform, etoBounds), 2), _clipRect);
      int left = (int)Math.Floor(deviceBounds.Left);
      int top = (int)Math.Floor(deviceBounds.Top);
      int width = (int)Math.Ceiling(deviceBounds.Right) - left;
      int height = (int)Math.Ceiling(deviceBounds.Bottom) - top;
      if (width < 1 || height < 1)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Raster_Empty);
        return;
      }
      // Bitmaps more than twice the viewport in either dimension are skipped.
      if (width > _width * 2 || height > _height * 2)
      {
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Raster_TooBig);
        return;
      }
      EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Raster_Pixels, (long)width * height);

      Eto.Drawing.Bitmap bitmap = null;
      try
      {
        using (var profileAlloc = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Raster_BitmapAlloc))
        {
          bitmap = new Eto.Drawing.Bitmap(width, height, Eto.Drawing.PixelFormat.Format32bppRgba);
        }
        using (var profileDraw = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Raster_PlatformDraw))
        using (var graphics = new Eto.Drawing.Graphics(bitmap))
        {
          graphics.AntiAlias = AntiAlias;
          graphics.ImageInterpolation = ImageInterpolation;
          graphics.PixelOffsetMode = PixelOffsetMode;
          // The order matters. Translating first places device pixel (left, top) at the bitmap
          // origin. The clip is then set in that shifted device space, before the Eto transform is
          // applied on top.
          graphics.TranslateTransform(-left, -top);
          if (_clipPath != null)
            graphics.SetClip(_clipPath);
          else
            graphics.SetClip(_clipRect);
          // With the device transform applied, the draw callback works in the same Eto coordinates
          // as the original call.
          graphics.MultiplyTransform(ToEtoMatrix(_xform));
          draw(graphics);
        }
        using (var profileMagenta = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Raster_Magenta))
        {
          RecolorToMagenta(bitmap);
        }
        // Blitted at the integer device corner used for the translation above.
        Blit(bitmap, left, top);
      }
      finally
      {
        // The Eto bitmap is disposed whether or not drawing threw.
        bitmap?.Dispose();
      }
    }

    static void RecolorToMagenta(Eto.Drawing.Bitmap bitmap)
    {
      if (bitmap == null)
        return;
      try
      {
        using (var data = bitmap.Lock())
        {
          // A null lock result leaves the bitmap in its original colors.
          if (data == null)
            return;
          var size = bitmap.Size;
          for (int y = 0; y < size.Height; y++)
          {
            for (int x = 0; x < size.Width; x++)
            {
              var pixel = data.GetPixel(x, y);
              // Every pixel with any alpha becomes magenta, keeping its alpha; fully transparent
              // pixels are left alone.
              if (pixel.A > 0)
                data.SetPixel(x, y, new Eto.Drawing.Color(1f, 0f, 1f, pixel.A));
            }
          }
        }
      }
      catch (NotSupportedException)
      {
      }
    }

    void Blit(Eto.Drawing.Bitmap bitmap, int left, int top)
    {
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Raster_Blit))
      {
        BlitCore(bitmap, left, top);
      }
    }

    void BlitCore(Eto.Drawing.Bitmap bitmap, int left, int top)
    {
      // Conversion to System.Drawing goes through a PNG round trip; a null result blits nothing.
      var source = ToSystemDrawingBitmap(bitmap);
      if (source == null)
        return;
      try
      {
        DisplayBitmap displayBitmap;
        using (var profileCreate = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Image_DisplayBitmapCreate))
        {
          displayBitmap = new DisplayBitmap(source);
        }
        // Tracked in _transient, so it is disposed at the next Flush or on Dispose.
        _transient.Add(displayBitmap);
        using (var profileDraw = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Raster_DrawBitmap))
        {
          // Drawn unscaled at an integer device position.
          _dp.DrawBitmap(displayBitmap, left, top);
        }
      }
      finally
      {
        // Only the System.Drawing source is disposed here; the display bitmap stays tracked.
        source.Dispose();
      }
    }

    /// <summary>Converts an Eto bitmap to a System.Drawing bitmap through a PNG round trip.</summary>
    static SD.Bitmap ToSystemDrawingBitmap(Eto.Drawing.Bitmap bitmap)
    {
      if (bitmap == null)
        return null;
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Raster_PngRoundTrip))
      using (var stream = new MemoryStream())
      {
        // The stream length is counted for profiling before the stream is rewound for decoding.
        bitmap.Save(stream, Eto.Drawing.ImageFormat.Png);
        EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Raster_PngBytes, stream.Length);
        stream.Position = 0;
        using (var decoded = new SD.Bitmap(stream))
        {
          // A System.Drawing bitmap decoded from a stream needs that stream for its lifetime, so a
          // copy is returned before the stream is disposed.
          return new SD.Bitmap(decoded);
        }
      }
    }

    static List<Eto.Drawing.PointF> RectangleCorners(float x, float y, float width, float height)
    {
      return new List<Eto.Drawing.PointF>
      {
        new Eto.Drawing.PointF(x, y), new Eto.Drawing.PointF(x + width, y),
        new Eto.Drawing.PointF(x + width, y + height), new Eto.Drawing.PointF(x, y + height)
      };
    }

    List<Eto.Drawing.PointF> ToDevice(IList<Eto.Drawing.PointF> points)
    {
      // Counts the converted points for profiling, then maps each one through _xform.
      EtoDisplayPipelineProfiler.Count(EtoProfileEvent.Device_Points, points.Count);
      var result = new List<Eto.Drawing.PointF>(points.Count);
      for (int i = 0; i < points.Count; i++)
      {
        result.Add(TransformPoint(_xform, points[i]));
      }
      return result;
    }

    static Eto.Drawing.PointF[] ToArray(IList<Eto.Drawing.PointF> points)
    {
      // An array is returned as is, without a copy.
      if (points is Eto.Drawing.PointF[] array)
        return array;
      var result = new Eto.Drawing.PointF[points.Count];
      points.CopyTo(result, 0);
      return result;
    }

    static Eto.Drawing.RectangleF BoundsOf(IList<Eto.Drawing.PointF> points)
    {
      // A null or empty list gives RectangleF.Empty.
      if (points == null || points.Count == 0)
        return Eto.Drawing.RectangleF.Empty;
      float minX = points[0].X;
      float maxX = points[0].X;
      float minY = points[0].Y;
      float maxY = points[0].Y;
      for (int i = 1; i < points.Count; i++)
      {
        minX = Math.Min(minX, points[i].X);
        maxX = Math.Max(maxX, points[i].X);
        minY = Math.Min(minY, points[i].Y);
        maxY = Math.Max(maxY, points[i].Y);
      }
      return new Eto.Drawing.RectangleF(minX, minY, maxX - minX, maxY - minY);
    }

    public void Dispose()
    {
      // The flag is set before the work, so a repeated Dispose returns at once.
      if (_disposed)
        return;
      _disposed = true;
      using (var profile = EtoDisplayPipelineProfiler.Stage(EtoProfileStage.Handler_Dispose))
      {
        DisposeCore();
      }
      EtoDisplayPipelineProfiler.HandlerFinished(_createdTimestamp);
    }

    void DisposeCore()
    {
      // Releases transients, ends the bitmap cache frame and frees the clip path. Unlike Flush,
      // this does not flush the pipeline.
      ReleaseTransients();
      EtoDisplayBitmapCache.EndFrame();
      if (_clipPath != null)
      {
        _clipPath.Dispose();
      }
      _clipPath = null;
    }

    /// <summary>Transient native resources queued for release.</summary>
    static readonly Queue<List<IDisposable>> _retired = new Queue<List<IDisposable>>();

    /// <summary>A native display pen, with optional gradient stops and device-space gradient end points.</summary>
    readonly struct NativeStrokePen
    {
      /// <summary>
      /// A plain pen, or the base pen of a gradient stroke.
      /// </summary>
      public readonly DisplayPen Pen;
      /// <summary>Non-null when this stroke is a gradient: <c>Pen</c> then carries the first stop's color.</summary>
      public readonly ColorStop[] Stops;
      public readonly Point3d GradientStart;
      public readonly Point3d GradientEnd;

      NativeStrokePen(DisplayPen pen, ColorStop[] stops, Point3d start, Point3d end)
      {
        Pen = pen;
        Stops = stops;
        GradientStart = start;
        GradientEnd = end;
      }

      public bool IsGradient { get { return Stops != null; } }

      public static NativeStrokePen Solid(DisplayPen pen)
      {
        // The gradient points are ignored when Stops is null.
        return new NativeStrokePen(pen, null, Point3d.Origin, Point3d.Origin);
      }

      public static NativeStrokePen Gradient(DisplayPen pen, ColorStop[] stops, Point3d start, Point3d end)
      {
        return new NativeStrokePen(pen, stops, start, end);
      }
    }

    /// <summary>A native solid fill (<c>Color</c>) or textured fill (<c>Image</c>) with its fill transform and opacity.</summary>
    readonly struct NativeFillBrush
    {
      public readonly SD.Color Color;
      public readonly DisplayBitmap Image;
      public readonly Transform FillTransform;
      public readonly float Opacity;

      NativeFillBrush(SD.Color color, DisplayBitmap image, Transform fillTransform, float opacity)
      {
        Color = color;
        Image = image;
        FillTransform = fillTransform;
        Opacity = opacity;
      }

      /// <summary>
      /// A fill counts as textured exactly when it holds an image; FillNative then uses Image,
      /// Opacity and FillTransform.
      /// </summary>
      public bool IsTextured { get { return Image != null; } }

      public static NativeFillBrush Solid(SD.Color color)
      {
        // A solid fill reads only Color; the identity transform and opacity 1 are unused.
        return new NativeFillBrush(color, null, Transform.Identity, 1);
      }

      /// <param name="fillTransform">Image pixel space into device space.</param>
      /// <param name="opacity">The texture brush's opacity.</param>
      public static NativeFillBrush Textured(DisplayBitmap image, Transform fillTransform, float opacity)
      {
        return new NativeFillBrush(SD.Color.Empty, image, fillTransform, opacity);
      }
    }
  }
}
