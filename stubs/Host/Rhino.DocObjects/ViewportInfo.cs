// Stand-in for the CAD host's viewport projection record.
namespace Rhino.DocObjects
{
  public class ViewportInfo : System.IDisposable
  {
    /// <summary>A detached copy of the viewport's camera and projection.</summary>
    readonly Rhino.Display.RhinoViewport m_vp = new Rhino.Display.RhinoViewport();
    public ViewportInfo(Rhino.Display.RhinoViewport rhinoViewport)
    {
      if (rhinoViewport != null) Copy(rhinoViewport, m_vp);
    }
    static void Copy(Rhino.Display.RhinoViewport from, Rhino.Display.RhinoViewport to)
    {
      to.SetCameraLocations(from.CameraTarget, from.CameraLocation); to.CameraUp = from.CameraUp;
      to.Camera35mmLensLength = from.Camera35mmLensLength; to.m_projection = from.m_projection;
      var scale = from.GetViewScale(); to.SetViewScale(scale[0], scale[1], scale[2]);
    }
    internal void CopyTo(Rhino.Display.RhinoViewport viewport) => Copy(m_vp, viewport);
    public bool IsParallelProjection { get => m_vp.IsParallelProjection; set { if (value) m_vp.ChangeToParallelProjection(true); } }
    public Rhino.Geometry.Point3d TargetPoint => m_vp.CameraTarget;
    /// <summary>The smaller side of the view (the stand-in's frustum is the viewport's size).</summary>
    public double FrustumMinimumDiameter => System.Math.Min(m_vp.Size.Width, m_vp.Size.Height);
    public double TargetDistance(bool useFrustumCenterFallback) => m_vp.TargetDistance(useFrustumCenterFallback);
    public void SetViewScale(double scaleX, double scaleY, double scaleZ) => m_vp.SetViewScale(scaleX, scaleY, scaleZ);
    public bool ChangeToParallelProjection(bool symmetricFrustum) => m_vp.ChangeToParallelProjection(symmetricFrustum);
    public bool ChangeToParallelReflectedProjection() => m_vp.ChangeToParallelReflectedProjection();
    public bool ChangeToPerspectiveProjection(double targetDistance, bool symmetricFrustum, double lensLength) => m_vp.ChangeToPerspectiveProjection(targetDistance, symmetricFrustum, lensLength);
    public bool ChangeToTwoPointPerspectiveProjection(double targetDistance, Rhino.Geometry.Vector3d up, double lensLength) => m_vp.ChangeToTwoPointPerspectiveProjection(targetDistance, up, lensLength);
    static Rhino.Geometry.Vector3d Unit(Rhino.Geometry.Vector3d v) { var l = v.Length; return l > 0 ? new Rhino.Geometry.Vector3d(v.X / l, v.Y / l, v.Z / l) : v; }
    static Rhino.Geometry.Vector3d Cross(Rhino.Geometry.Vector3d a, Rhino.Geometry.Vector3d b) => new Rhino.Geometry.Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
    /// <summary>The up direction with no rotation: world Z made perpendicular to the direction (Y when looking straight up or down).</summary>
    static Rhino.Geometry.Vector3d DefaultUp(Rhino.Geometry.Vector3d direction)
    {
      var d = Unit(direction);
      var z = Rhino.Geometry.Vector3d.ZAxis;
      var up = z - (z * d) * d;
      return up.Length < 1e-9 ? Rhino.Geometry.Vector3d.YAxis : Unit(up);
    }
    /// <summary>The angle (radians) of the camera up direction about the view direction, from the default up.</summary>
    public static double CalculateCameraRotationAngle(Rhino.Geometry.Vector3d direction, Rhino.Geometry.Vector3d up)
    {
      var d = Unit(direction); var u0 = DefaultUp(d); var u = Unit(up);
      return System.Math.Atan2(Cross(u0, u) * d, u0 * u);
    }
    /// <summary>The default up turned about the view direction by the angle (radians).</summary>
    public static Rhino.Geometry.Vector3d CalculateCameraUpDirection(Rhino.Geometry.Point3d location, Rhino.Geometry.Vector3d direction, double angle)
    {
      var d = Unit(direction); var u0 = DefaultUp(d);
      return System.Math.Cos(angle) * u0 + System.Math.Sin(angle) * Cross(d, u0);
    }
    public void Dispose() { }
    public System.Guid Id => m_vp.Id;
  }
}
