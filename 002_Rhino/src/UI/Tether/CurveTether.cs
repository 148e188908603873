/*
 * Anchors a tether at a selection point on a curve and gives it a screen-space direction built
 * from the curve tangent. The tangent is taken once, in the constructor, at the parameter closest
 * to the selection point. UpdateScreenVector projects the base point and the tangent tip to client
 * coordinates. It then returns the unit vector across or along the curve, depending on Style.
 */
using Rhino.DocObjects;
using Rhino.Geometry;
using System;

namespace Rhino.UI.Tether
{
  class CurveTether : Tether
  {
    Curve m_curve;
    Vector3d TangentVector = Vector3d.Unset;

    public CurveTetherStyle Style { get; set; } = CurveTetherStyle.ScreenPerpendicular;

    public CurveTether(Curve curve, Point3d selectionPoint)
    {
      Curve = curve;
      TetherVectorScale = 0.1;
      BasePoint = selectionPoint;

      // If the closest point is not found, TangentVector stays Unset.
      if (curve.ClosestPoint(selectionPoint, out double t))
        TangentVector = curve.TangentAt(t);
    }

    public Curve Curve
    {
      get => m_curve;
      set => SetProperty(value, ref m_curve);
    }

    public override bool UpdateScreenVector(Display.RhinoViewport vp, out Vector2d screenVector)
    {
      if (Style == CurveTetherStyle.ScreenPerpendicular)
      {
        var pt = vp.WorldToClient(BasePoint + TangentVector);
        // The projected vector runs from the tangent tip back to the base, so it points opposite
        // the on-screen tangent.
        var screenVectorTemp = vp.WorldToClient(BasePoint) - pt;
        // A quarter turn makes the direction cross the curve on screen.
        screenVectorTemp.Rotate(Math.PI / 2);
        screenVectorTemp.Unitize();
        screenVector = screenVectorTemp;
        return true;
      }

      if (Style == CurveTetherStyle.ScreenTangent)
      {
        var pt = vp.WorldToClient(BasePoint + TangentVector);
        var screenVectorTemp = vp.WorldToClient(BasePoint) - pt;
        screenVectorTemp.Unitize();
        screenVector = screenVectorTemp;
        return true;
      }

      // Any other style has no screen vector and reports false.
      screenVector = Vector2d.Unset;
      return false;
    }
  }
}
