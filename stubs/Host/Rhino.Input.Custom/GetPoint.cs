// Stand-in for the CAD host's interactive point picking.
namespace Rhino.Input.Custom
{
  public class GetPoint : GetBaseClass
  {
    Rhino.Geometry.Point3d m_point;
    /// <summary>
    /// Returns the stored result without asking for anything, where RhinoCommon waits for the user
    /// to pick a point. Point() then gives only the default point.
    /// </summary>
    public Rhino.Input.GetResult Get() => m_result;
    public Rhino.Geometry.Point3d Point() => m_point;
    public void SetDefaultPoint(Rhino.Geometry.Point3d point) { m_point = point; }
    public void SetBasePoint(Rhino.Geometry.Point3d basePoint, bool showDistanceInStatusBar) { }
    public void DrawLineFromPoint(Rhino.Geometry.Point3d startPoint, bool showDistanceInStatusBar) { }
    public Rhino.Display.RhinoView View() => RhinoDoc.ActiveDoc?.Views.ActiveView;
    public bool FullFrameRedrawDuringGet { get; set; }
    public event System.EventHandler<GetPointMouseEventArgs> MouseMove;
    public void AddSnapPoint(Rhino.Geometry.Point3d point) => m_snap_points.Add(point);
    /// <summary>
    /// Keeps no constraint, unlike RhinoCommon.
    /// </summary>
    public bool Constrain(Rhino.Geometry.Line line) => true;
    readonly System.Collections.Generic.List<Rhino.Geometry.Point3d> m_snap_points = new System.Collections.Generic.List<Rhino.Geometry.Point3d>();
    public void ClearSnapPoints() => m_snap_points.Clear();
    public Rhino.Geometry.Point3d[] GetSnapPoints() => m_snap_points.ToArray();
    public void EnableObjectSnapCursors(bool enable) { }
    public Rhino.UI.CursorStyle Cursor { get; private set; }
    public void SetCursor(Rhino.UI.CursorStyle cursor) { Cursor = cursor; }
    Rhino.Geometry.Curve m_constraint_curve;
    public bool Constrain(Rhino.Geometry.Curve curve, bool allowPickingPointOffObject) { m_constraint_curve = curve; return true; }
    /// <summary>The parameter on the constraint curve of the picked point.</summary>
    public Rhino.Geometry.Curve PointOnCurve(out double t) { t = 0; if (m_constraint_curve is Rhino.Geometry.PolylineCurve pc) pc.ClosestPoint(m_point, out t); return m_constraint_curve; }
    public event System.EventHandler<GetPointDrawEventArgs> DynamicDraw;
    protected virtual void OnDynamicDraw(GetPointDrawEventArgs e) => DynamicDraw?.Invoke(this, e);
    protected virtual void OnMouseMove(GetPointMouseEventArgs e) { }
    public void EnableSnapToCurves(bool enable) { }
    public void PermitObjectSnap(bool permit) { }
    public void PermitOrthoSnap(bool permit) { }
  }
}
