/*
 * Places a tether at the midpoint, by length, of a brep edge and points it along the combined
 * normals of the faces that meet there. Setting Edge computes the base point, stores one normal
 * per adjacent face and derives TrackingVector from them. UpdateWorldVector hands that vector back
 * unchanged. IsVisible and UpdateAppearance both use the smallest dot product between the
 * camera-to-point direction and the stored normals: the tether is hidden when no face turns toward
 * the camera, and it fades toward the background color as the faces turn away.
 */
using Eto.Drawing;
using Rhino.ApplicationSettings;
using Rhino.Display;
using Rhino.Geometry;
using System.Collections.Generic;

namespace Rhino.UI.Tether
{
  class BrepEdgeTether : Tether
  {
    BrepEdge m_edge;
    Vector3d TrackingVector;
    List<Vector3d> FaceNormals = new List<Vector3d>();

    public BrepEdgeTether(BrepEdge edge)
    {
      Edge = edge;
      TetherVectorScale = 0.1;
    }

    public BrepEdge Edge
    {
      get => m_edge;
      set
      {
        // When SetProperty reports no change, the base point and normals are kept as they are.
        if (!SetProperty(value, ref m_edge)) return;

        BasePoint = Edge.ToNurbsCurve().PointAtNormalizedLength(0.5);
        TrackingVector = Vector3d.Unset;

        foreach (var adjacentFaceIndex in Edge.AdjacentFaces())
        {
          var adjacentFace = Edge.Brep.Faces[adjacentFaceIndex];
          // The face parameters closest to the edge midpoint let the normal be taken where the
          // tether actually sits.
          adjacentFace.ClosestPoint(BasePoint, out var u, out var v);

          var normal = adjacentFace.NormalAt(u, v);
          FaceNormals.Add(normal);

          // Each new normal is averaged with the running result. For three faces A, B, C this
          // gives ((A+B)/2+C)/2, so C weighs 1/2 and A and B weigh 1/4 each.
          if (TrackingVector == Vector3d.Unset)
            TrackingVector = normal;
          else
            TrackingVector = (TrackingVector + normal) / 2;
        }

        // Averaging shortens the vector: two perpendicular unit normals give a length of about
        // 0.707. Unitizing restores length 1.
        TrackingVector.Unitize();
      }
    }

    public override bool UpdateWorldVector(RhinoViewport vp, out Vector3d worldVector)
    {
      worldVector = TrackingVector;
      return true;
    }

    public override bool IsVisible(RhinoViewport vp)
    {
      if (!base.IsVisible(vp)) return false;

      // A positive minimum means every adjacent face points away from the camera.
      if (MostFrontFacingEdgeNormalDotProduct(vp) > 0.0f)
        return false;
      return true;
    }

    public override bool UpdateAppearance(RhinoViewport vp)
    {
      var weight = MostFrontFacingEdgeNormalDotProduct(vp);

      // The blend factor is the negated dot product. It reaches 1 when a face points straight at
      // the camera and 0 when it is edge-on.
      ForegroundColor = Color.Blend(
        AppearanceSettings.ViewportBackgroundColor.ToEto(),
        AppearanceSettings.TrackingColor.ToEto(),
        (float)(-weight));
      return true;
    }

    /// <summary>
    /// The camera-to-point vector points away from the viewer, so a normal facing the camera gives
    /// a negative dot product. The minimum over all faces picks the most camera-facing one.
    /// </summary>
    private double MostFrontFacingEdgeNormalDotProduct(RhinoViewport vp)
    {
      var vToCam = BasePoint - vp.CameraLocation;
      vToCam.Unitize();

      // We use 1 as starting value because the -1 dotproduct means the face is facing
      // us and we want to find the "most" facing one
      double result = 1.0;

      foreach (var faceNormal in FaceNormals)
      {
        var r = vToCam * faceNormal;
        if (r < result)
          result = r;
      }
      return result;
    }
  }
}
