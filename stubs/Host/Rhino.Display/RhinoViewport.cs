// Stand-in for the CAD host's viewport.
namespace Rhino.Display
{
  public class RhinoViewport
  {
    /// <summary>
    /// Only the projection kind and the optional name change in this stub, and
    /// updateConstructionPlane is ignored; the host also turns the camera to the named view, such
    /// as looking down for Top.
    /// </summary>
    public bool SetProjection(DefinedViewportProjection projection, string viewName, bool updateConstructionPlane) { m_projection = projection == DefinedViewportProjection.Perspective ? 1 : projection == DefinedViewportProjection.TwoPointPerspective ? 2 : 0; if (viewName != null) Name = viewName; return true; }
    public System.Guid Id { get; internal set; } = System.Guid.NewGuid();
    public RhinoViewport() { }
    /// <summary>A copy of other's settings (name, display mode, construction plane).</summary>
    public RhinoViewport(RhinoViewport other)
    {
      Name = other.Name;
      DisplayMode = other.DisplayMode;
      m_cplane = other.m_cplane.Duplicate();
    }
    Rhino.DocObjects.ConstructionPlane m_cplane = new Rhino.DocObjects.ConstructionPlane();
    public Rhino.DocObjects.ConstructionPlane GetConstructionPlane() => m_cplane.Duplicate();
    public void SetConstructionPlane(Rhino.DocObjects.ConstructionPlane cplane) => m_cplane = cplane.Duplicate();
    /// <summary>Points the camera along the direction at the same distance: the target moves (updateTargetLocation) or the camera location does.</summary>
    public bool SetCameraDirection(Rhino.Geometry.Vector3d cameraDirection, bool updateTargetLocation)
    {
      var distance = CameraDirection.Length;
      if (!cameraDirection.Unitize()) return false;
      if (updateTargetLocation) CameraTarget = CameraLocation + cameraDirection * distance;
      else CameraLocation = CameraTarget - cameraDirection * distance;
      return true;
    }
    /// <summary>The box the viewport was last zoomed to.</summary>
    public Rhino.Geometry.BoundingBox ZoomedBox { get; private set; }
    /// <summary>
    /// Records the box and reports whether it is valid, but leaves the camera where it was; the
    /// host moves the camera to frame the box.
    /// </summary>
    public bool ZoomBoundingBox(Rhino.Geometry.BoundingBox box) { ZoomedBox = box; return box.IsValid; }
    public string Name { get; set; } = string.Empty;
    readonly System.Collections.Specialized.NameValueCollection m_user_strings = new System.Collections.Specialized.NameValueCollection();
    public System.Collections.Specialized.NameValueCollection GetUserStrings() => new System.Collections.Specialized.NameValueCollection(m_user_strings);
    public bool SetUserString(string key, string value) { if (string.IsNullOrEmpty(key)) return false; m_user_strings[key] = value; return true; }
    public bool DeleteUserString(string key) { if (m_user_strings[key] == null) return false; m_user_strings.Remove(key); return true; }
    public DisplayModeDescription DisplayMode { get; set; } = DisplayModeDescription.GetDisplayMode(DisplayModeDescription.WireframeId);
    /// <summary>A plain camera: location, target, up, lens and the kind of projection.</summary>
    public Rhino.Geometry.Point3d CameraLocation { get; private set; } = new Rhino.Geometry.Point3d(0, 0, 100);
    public Rhino.Geometry.Point3d CameraTarget { get; private set; } = Rhino.Geometry.Point3d.Origin;
    public Rhino.Geometry.Vector3d CameraDirection => CameraTarget - CameraLocation;
    public Rhino.Geometry.Vector3d CameraUp { get; set; } = Rhino.Geometry.Vector3d.YAxis;
    public double Camera35mmLensLength { get; set; } = 50.0;
    internal int m_projection;
    public bool IsParallelProjection => m_projection == 0;
    public bool IsPerspectiveProjection => m_projection >= 1;
    public bool IsTwoPointPerspectiveProjection => m_projection == 2;
    /// <summary>
    /// The symmetricFrustum flag is ignored in this stub, which only switches the projection kind.
    /// </summary>
    public bool ChangeToParallelProjection(bool symmetricFrustum) { m_projection = 0; return true; }
    public bool ChangeToParallelReflectedProjection() { m_projection = 0; SetViewScale(1.0, 1.0, -1.0); return true; }
    public bool ChangeToPerspectiveProjection(bool symmetricFrustum, double lensLength) { m_projection = 1; Camera35mmLensLength = lensLength; return true; }
    public bool ChangeToTwoPointPerspectiveProjection(double lensLength) { m_projection = 2; Camera35mmLensLength = lensLength; return true; }
    double[] m_view_scale = { 1.0, 1.0, 1.0 };
    public double[] GetViewScale() => (double[])m_view_scale.Clone();
    public void SetViewScale(double scaleX, double scaleY, double scaleZ) { m_view_scale = new[] { scaleX, scaleY, scaleZ }; }
    public void SetCameraLocations(Rhino.Geometry.Point3d targetLocation, Rhino.Geometry.Point3d cameraLocation) { CameraTarget = targetLocation; CameraLocation = cameraLocation; }
    public void SetCameraLocation(Rhino.Geometry.Point3d cameraLocation, bool updateTargetLocation) { if (updateTargetLocation) CameraTarget += cameraLocation - CameraLocation; CameraLocation = cameraLocation; }
    public void SetCameraTarget(Rhino.Geometry.Point3d targetLocation, bool updateCameraLocation) { if (updateCameraLocation) CameraLocation += targetLocation - CameraTarget; CameraTarget = targetLocation; }
    /// <summary>
    /// Ignores useFrustumCenterFallback and gives the camera-to-target length; for example, the
    /// default camera at (0,0,100) looking at the origin gives 100.
    /// </summary>
    public double TargetDistance(bool useFrustumCenterFallback) => CameraDirection.Length;
    public ViewportType ViewportType { get; set; } = ViewportType.StandardModelingViewport;
    public bool LockedProjection { get; set; }
    public System.Drawing.Size Size { get; set; } = new System.Drawing.Size(800, 600);
    public string WallpaperFilename { get; private set; } = string.Empty;
    public bool WallpaperGrayscale { get; private set; }
    public bool WallpaperVisible { get; private set; } = true;
    public bool SetWallpaper(string imageFilename, bool grayscale, bool visible) { WallpaperFilename = imageFilename ?? string.Empty; WallpaperGrayscale = grayscale; WallpaperVisible = visible; return true; }
    /// <summary>Plan projection onto the client rectangle, centred on the target (no real frustum).</summary>
    public Rhino.Geometry.Point2d WorldToClient(Rhino.Geometry.Point3d worldPoint) => new Rhino.Geometry.Point2d(Size.Width / 2.0 + worldPoint.X - CameraTarget.X, Size.Height / 2.0 - (worldPoint.Y - CameraTarget.Y));
    /// <summary>
    /// Returns true without moving the camera, unlike the host, which zooms to the extents of the
    /// document's objects.
    /// </summary>
    public bool ZoomExtents() => true;
    public bool SetViewProjection(Rhino.DocObjects.ViewportInfo projection, bool updateTargetLocation) { if (projection == null) return false; projection.CopyTo(this); return true; }
    public bool ChangeToPerspectiveProjection(double targetDistance, bool symmetricFrustum, double lensLength) => ChangeToPerspectiveProjection(symmetricFrustum, lensLength);
    /// <summary>
    /// The target distance and up vector are dropped in this stub; only the lens length is kept.
    /// </summary>
    public bool ChangeToTwoPointPerspectiveProjection(double targetDistance, Rhino.Geometry.Vector3d up, double lensLength) => ChangeToTwoPointPerspectiveProjection(lensLength);
    public double LastLensLength() => Camera35mmLensLength;
    /// <summary>
    /// Returns a null pointer, since this stub holds no native viewport.
    /// </summary>
    public System.IntPtr NonConstPointer() => System.IntPtr.Zero;
    public void Dispose() { }
    public static RhinoViewport FromId(System.Guid viewportId) { foreach (var d in RhinoDoc.OpenDocuments()) foreach (var v in d.Views) if (v.MainViewport.Id == viewportId) return v.MainViewport; return null; }
    public bool ConstructionAxesVisible { get; set; } = true;
    public bool ConstructionGridVisible { get; set; } = true;
    public bool WorldAxesVisible { get; set; } = true;
    public Rhino.Geometry.Vector3d CameraX { get; set; } = Rhino.Geometry.Vector3d.XAxis;
    /// <summary>
    /// Always the identity in this stub; the host builds the real mapping between the two
    /// coordinate systems.
    /// </summary>
    public Rhino.Geometry.Transform GetTransform(Rhino.DocObjects.CoordinateSystem sourceSystem, Rhino.DocObjects.CoordinateSystem destinationSystem) => Rhino.Geometry.Transform.Identity;
    /// <summary>
    /// Truncates the client point to whole pixels without adding the view's place on the screen, as
    /// the host does.
    /// </summary>
    public System.Drawing.Point ClientToScreen(Rhino.Geometry.Point2d clientPoint) => new System.Drawing.Point((int)clientPoint.X, (int)clientPoint.Y);
    public RhinoView ParentView { get; set; }
  }
}
