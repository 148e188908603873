// Stand-in for the CAD host's display pipeline: draws nothing, records each draw call in Calls.
namespace Rhino.Display
{
  public class DisplayPipeline
  {
    // Drawing is accepted and draws nothing (no renderer in the stand-in).
    public DisplayMaterial SetupDisplayMaterial(System.Drawing.Color color) => new DisplayMaterial(color);
    public void DrawBrepShaded(Rhino.Geometry.Brep brep, DisplayMaterial material) { }
    public void DrawBrepWires(Rhino.Geometry.Brep brep, System.Drawing.Color color) { }
    public void DrawMeshShaded(Rhino.Geometry.Mesh mesh, DisplayMaterial material) { }
    public void DrawPoint(Rhino.Geometry.Point3d point) { }
    public void DrawCurve(Rhino.Geometry.Curve curve, System.Drawing.Color color, int thickness) { }
    public float DpiScale { get; set; } = 1.0f;
    /// <summary>Multisample counts the display technology offers (1 is none).</summary>
    public static int[] SupportedMultisamlpleModes(DisplayTechnology technology) => new[] { 1, 2, 4, 8 };
    /// <summary>Every draw call, in order, by method name with its arguments; nothing is drawn.</summary>
    public System.Collections.Generic.List<(string Method, object[] Args)> Calls { get; } = new System.Collections.Generic.List<(string, object[])>();
    void Record(string method, params object[] args) => Calls.Add((method, args));
    public System.Drawing.Size FrameSize { get; set; }
    public RhinoViewport Viewport { get; set; } = new RhinoViewport();
    public DisplayTechnology Technology { get; set; }
    /// <summary>
    /// This is always 0 with no core profile here; the host reports the OpenGL version it found.
    /// </summary>
    public static uint AvailableOpenGLVersion(out bool coreProfile) { coreProfile = false; return 0; }
    /// <summary>
    /// Both are always 0 here; the host returns its current draw list serial numbers.
    /// </summary>
    public static void GetDrawListSerialNumbers(out uint modelSerialNumber, out uint pageSerialNumber) { modelSerialNumber = 0; pageSerialNumber = 0; }
    public void ClearFrameBuffer(System.Drawing.Color color) => Record(nameof(ClearFrameBuffer), color);
    public void Flush() => Record(nameof(Flush));
    public void Draw2dLine(Rhino.Geometry.Point2f from, Rhino.Geometry.Point2f to, DisplayPen pen) => Record(nameof(Draw2dLine), from, to, pen);
    public void Draw2dPolyline(Rhino.Geometry.Point2f[] points, DisplayPen pen, bool closed) => Record(nameof(Draw2dPolyline), points, pen, closed);
    public void Draw2dText(string text, System.Drawing.Color color, Rhino.Geometry.Point2d screenCoordinate, Rhino.DocObjects.TextHorizontalAlignment horizontalAlignment, Rhino.DocObjects.TextVerticalAlignment verticalAlignment, float height, string fontFace, bool bold, bool italic, bool underline, bool strikeout, bool clip) => Record(nameof(Draw2dText), text, color, screenCoordinate, height, fontFace);
    public void Draw2dText(string text, System.Drawing.Color color, Rhino.Geometry.Point2d screenCoordinate, bool middleJustified, int height) => Record(nameof(Draw2dText), text, color, screenCoordinate, height);
    public void DrawAnnotation(Rhino.Geometry.AnnotationBase annotation, Rhino.DocObjects.AnnotationObjectBase annotationObject, System.Drawing.Color color) => Record(nameof(DrawAnnotation), annotation, color);
    public void DrawAnnotation(Rhino.Geometry.AnnotationBase annotation, System.Drawing.Color color) => Record(nameof(DrawAnnotation), annotation, color);
    public void DrawArc(Rhino.Geometry.Arc arc, System.Drawing.Color color, int thickness) => Record(nameof(DrawArc), arc, color, thickness);
    public void DrawBitmap(DisplayBitmap bitmap, int left, int top) => Record(nameof(DrawBitmap), bitmap, left, top);
    public void DrawBitmap(DisplayBitmap bitmap, int left, int top, int width, int height) => Record(nameof(DrawBitmap), bitmap, left, top, width, height);
    public void DrawBitmap(DisplayBitmap bitmap, int left, int top, int width, int height, Rhino.Geometry.Transform xform) => Record(nameof(DrawBitmap), bitmap, left, top, width, height, xform);
    public void DrawCircle(Rhino.Geometry.Circle circle, System.Drawing.Color color, int thickness) => Record(nameof(DrawCircle), circle, color, thickness);
    public void DrawDot(Rhino.Geometry.Point3d location, string text, System.Drawing.Color dotColor, System.Drawing.Color textColor) => Record(nameof(DrawDot), location, text, dotColor, textColor);
    public void DrawDottedLine(Rhino.Geometry.Line line, System.Drawing.Color color) => Record(nameof(DrawDottedLine), line, color);
    public void DrawDottedPolyline(System.Collections.Generic.IEnumerable<Rhino.Geometry.Point3d> points, System.Drawing.Color color, bool close) => Record(nameof(DrawDottedPolyline), points, color, close);
    public void DrawGradientHatch(Rhino.Geometry.Hatch hatch, System.Collections.Generic.IEnumerable<ColorStop> stops, Rhino.Geometry.Point3d point1, Rhino.Geometry.Point3d point2, bool linearGradient, float repeat, int boundaryThickness, System.Drawing.Color boundaryColor) => Record(nameof(DrawGradientHatch), hatch, stops, point1, point2);
    public void DrawGradientHatch(Rhino.Geometry.Hatch hatch, System.Collections.Generic.IEnumerable<ColorStop> stops, Rhino.Geometry.Point3d point1, Rhino.Geometry.Point3d point2, bool linearGradient, float repeat, DisplayPen boundary, System.Drawing.Color backgroundColor) => Record(nameof(DrawGradientHatch), hatch, stops, point1, point2);
    public void DrawHatch(Rhino.Geometry.Hatch hatch, System.Drawing.Color hatchColor, System.Drawing.Color boundaryColor) => Record(nameof(DrawHatch), hatch, hatchColor, boundaryColor);
    public void DrawHatch(Rhino.Geometry.Hatch hatch, System.Drawing.Color hatchColor, DisplayPen boundary, System.Drawing.Color backgroundColor) => Record(nameof(DrawHatch), hatch, hatchColor, boundary, backgroundColor);
    public void DrawLine(Rhino.Geometry.Point3d from, Rhino.Geometry.Point3d to, System.Drawing.Color color, int thickness) => Record(nameof(DrawLine), from, to, color, thickness);
    public void DrawLine(Rhino.Geometry.Line line, System.Drawing.Color color) => Record(nameof(DrawLine), line, color);
    public void DrawLine(Rhino.Geometry.Line line, System.Drawing.Color color, int thickness) => Record(nameof(DrawLine), line, color, thickness);
    public void DrawPath(Display2dPath path, DisplayPen pen) => Record(nameof(DrawPath), path, pen);
    public void DrawPath(Display2dPath path, DisplayPen pen, ColorStop[] stops, Rhino.Geometry.Point3d gradientStart, Rhino.Geometry.Point3d gradientEnd, bool linear, float repeat) => Record(nameof(DrawPath), path, pen, stops);
    public void DrawPoint(Rhino.Geometry.Point3d point, PointStyle style, float radius, System.Drawing.Color color) => Record(nameof(DrawPoint), point, style, radius, color);
    public void DrawPolygon(System.Collections.Generic.IEnumerable<Rhino.Geometry.Point3d> points, System.Drawing.Color color, bool filled) => Record(nameof(DrawPolygon), points, color, filled);
    public void FillPath(Display2dPath path, System.Drawing.Color color) => Record(nameof(FillPath), path, color);
    public void FillPath(Display2dPath path, DisplayBitmap bitmap, float opacity, Rhino.Geometry.Transform xform) => Record(nameof(FillPath), path, bitmap, opacity, xform);
    public void Draw2dRectangle(System.Drawing.Rectangle rectangle, System.Drawing.Color strokeColor, int thickness, System.Drawing.Color fillColor) => Record(nameof(Draw2dRectangle), rectangle, strokeColor, thickness, fillColor);
  }
}
