/*
 * Merges several child tethers into one target point. Each call to ComputeTetherPosition rebuilds
 * weights, vectors and activeTethers from the children that are visible and supply a world vector.
 * It pushes each child's base point out along its vector and averages those end points, weighted
 * so that the ends nearest the camera dominate. The conduit reads activeTethers and
 * WorldTargetPoint after each update to draw the result. It disables itself when the tether raises
 * OnDestroyed.
 */
using Eto.Drawing;
using Rhino.ApplicationSettings;
using Rhino.Display;
using Rhino.Geometry;
using System.Collections.Generic;

namespace Rhino.UI.Tether
{
  class MultiTetherConduit : DisplayConduit
  {
    MultiTether m_tether;

    public MultiTetherConduit(MultiTether tether)
    {
      m_tether = tether;
      m_tether.OnDestroyed += M_tether_OnDestroyed;
    }

    private void M_tether_OnDestroyed(object source, TetherDestroyedEventArgs e)
    {
      Enabled = false;
    }

    protected override void PostDrawObjects(DrawEventArgs e)
    {
      for (int i = 0; i < m_tether.activeTethers.Count; i++)
      {
        // Each active child is drawn as a brep edge tether. Its edge gets a translucent yellow
        // highlight, and a line runs from its base point to the shared target in the child's
        // foreground color.
        BrepEdgeTether tether = m_tether.activeTethers[i] as BrepEdgeTether;
        DisplayPen pen = new DisplayPen();
        pen.Color = System.Drawing.Color.FromArgb(100, System.Drawing.Color.Yellow);
        pen.Thickness = 3;
        e.Display.DrawCurve(tether.Edge.ToNurbsCurve(), pen);
        e.Display.DrawLine(new Line(tether.BasePoint, m_tether.WorldTargetPoint), 
          System.Drawing.Color.FromArgb(tether.ForegroundColor.ToArgb()));
      }
    }
  }

  class MultiTether : Tether
  {
    public Tether closestTether;

    public List<Tether> Tethers = new List<Tether>();
    public List<double> weights = new List<double>();
    public List<Vector3d> vectors = new List<Vector3d>();

    public List<Tether> activeTethers = new List<Tether>();

    public MultiTether()
    {
      MultiTetherConduit conduit = new MultiTetherConduit(this);
      conduit.Enabled = true;
    }

    internal override void ComputeTetherPosition(RhinoViewport vp)
    {
      double sumWeights = 0;
      Point3d worldTargetPointTemp = Point3d.Unset;

      weights.Clear();
      vectors.Clear();
      activeTethers.Clear();
      closestTether = null;

      // Despite the names, minWeight ends up holding the largest camera distance and minDistance
      // the smallest.
      double minWeight = double.MinValue;
      double minDistance = double.MaxValue;

      foreach (var tether in Tethers)
      {
        if (tether.IsVisible(vp) && tether.UpdateWorldVector(vp, out var normalVector))
        {
          normalVector.Unitize();
          tether.UpdateAppearance(vp);
          // The end point lies at scale times the longest visible distance along the unit vector.
          // For example, a scale of 0.1 and a distance of 500 put it 50 units from the base.
          var pointFar = tether.BasePoint + normalVector * tether.TetherVectorScale * LongestVisibleWorldDistance(vp);

          var weight = vp.CameraLocation.DistanceTo(pointFar);
          weights.Add(weight);

          if (weight > minWeight)
            minWeight = weight;

          if (weight < minDistance)
          {
            minDistance = weight;
            closestTether = tether;
          }

          // weights, vectors and activeTethers are filled together, so one index refers to the
          // same child in all three.
          vectors.Add(pointFar - tether.BasePoint);
          activeTethers.Add(tether);
        }
      }

      for (var i = 0; i < weights.Count; i++)
      {
        // The weight is (largest distance - distance + 0.01) squared. For distances 10 and 12 the
        // weights are about 4.04 and 0.0001, so the nearer end dominates. The 0.01 keeps the
        // farthest end from getting zero weight.
        var weight = minWeight - weights[i] + 0.01;
        weight *= weight;
        // BasePoint plus vector is the child's end point pointFar.
        var v = (activeTethers[i].BasePoint + vectors[i]) * weight;

        if (worldTargetPointTemp == Point3d.Unset)
          worldTargetPointTemp = v;
        else
          worldTargetPointTemp += v;
        sumWeights += weight;
      }

      // Dividing the weighted sum by the total weight gives the weighted average of the end
      // points.
      m_worldTargetPoint = worldTargetPointTemp / sumWeights;

      // When EnsureFormIsInViewport returns true, the world target is cleared to Unset.
      if (EnsureFormIsInViewport(vp.WorldToClient(m_worldTargetPoint), vp, out var targetNoOffset))
       m_worldTargetPoint = Point3d.Unset;

      System.Drawing.Point targetNoFormOffset;
      // With no unoffset client point, the screen target falls back to the origin.
      if (targetNoOffset != Point2d.Unset)
        targetNoFormOffset = vp.ClientToScreen(targetNoOffset);
      else
        targetNoFormOffset = new System.Drawing.Point(0, 0);
      UpdateAppearance(vp);

      // PixelTargetPoint is used drawing the form, so this point takes into account
      // the fact that the point in the middle of the form is the offset point.
      PixelTargetPoint = new Point2d(targetNoFormOffset.X, targetNoFormOffset.Y);

      // The tether is shown only if some child qualified, and its base point follows the child
      // whose end point is nearest the camera.
      if (closestTether != null)
      {
        Visible = true;
        BasePoint = closestTether.BasePoint;
      }
      else
        Visible = false;
    }
  }
}
