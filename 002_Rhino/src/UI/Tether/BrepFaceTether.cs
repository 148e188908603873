/*
 * Anchors a tether at a given point on a brep face and points it along the face normal at the
 * closest face parameter. The normal is recomputed when Face is set and when a HitchPoint property
 * change is raised. Appearance fades with the dot product of the camera-to-point direction and
 * that normal.
 */
using Rhino.ApplicationSettings;
using Rhino.Display;
using Rhino.Geometry;
using System.Collections.Generic;
using Eto.Drawing;

namespace Rhino.UI.Tether
{
  class BrepFaceTether : Tether
  {
    BrepFace m_face;
    Vector3d TrackingVector;
    List<Vector3d> FaceNormals = new List<Vector3d>();

    public BrepFaceTether(BrepFace face, Point3d basePoint)
    {
      // BasePoint must be set before Face, because the Face setter computes the normal from it.
      BasePoint = basePoint;
      Face = face;
      TetherVectorScale = 0.1;

      PropertyChanged += TetherBrepFace_PropertyChanged;
    }

    void UpdateTrackingVector()
    {
      // If there is no face or no base point, TrackingVector keeps its previous value. That value
      // is the zero vector before the first success.
      if (Face != null && BasePoint != Point3d.Unset)
      {
        if (Face.ClosestPoint(BasePoint, out var u, out var v))
        {
          TrackingVector = Face.NormalAt(u, v);
          TrackingVector.Unitize();
        }
      }
    }

    private void TetherBrepFace_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Only HitchPoint changes trigger a recompute; other property changes are ignored.
      if (e.PropertyName == nameof(HitchPoint))
        UpdateTrackingVector();
    }

    public BrepFace Face
    {
      get => m_face;
      set
      {
        if (!SetProperty(value, ref m_face)) return;
        UpdateTrackingVector();
      }
    }

    public override bool UpdateWorldVector(RhinoViewport vp, out Vector3d worldVector)
    {
      worldVector = TrackingVector;
      return true;
    }

    public override bool UpdateAppearance(RhinoViewport vp)
    {
      var weight = MostFrontFacingEdgeNormalDotProduct(vp);

      ForegroundColor = Color.Blend(
        AppearanceSettings.ViewportBackgroundColor.ToEto(),
        AppearanceSettings.TrackingColor.ToEto(),
        (float)(-weight));
      return true;
    }

    private double MostFrontFacingEdgeNormalDotProduct(RhinoViewport vp)
    {
      var vToCam = BasePoint - vp.CameraLocation;
      vToCam.Unitize();

      // There is a single normal, so the result is one dot product: -1 when the normal points
      // straight at the camera, 0 when it is edge-on.
      return vToCam * TrackingVector;
    }
  }
}
