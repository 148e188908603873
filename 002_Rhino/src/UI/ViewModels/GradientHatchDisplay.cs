/*
 * Draws a color gradient's axis and its color stops as a viewport overlay, and provides a point
 * getter for gradient grip locations. GradientHatchDisplay reads the start point, end point, type
 * and stops from its ColorGradient on every draw. Callers set Editing, ShowColorStops and
 * HatchPlane, which decide what is drawn and at what size.
 */
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Input.Custom;
using System.Linq;

namespace Rhino.UI.ViewModels
{
  class GetGradientGripLocation : GetPoint
  {
    public GetGradientGripLocation() :base()
    {
      SetCursor(CursorStyle.Default);
    }

    /// <summary>
    /// Left empty without calling the base, so this getter draws no dynamic feedback of its own.
    /// </summary>
    protected override void OnDynamicDraw(GetPointDrawEventArgs e)
    {
    }
  }

  class GradientHatchDisplay : DisplayConduit
  {
    ColorGradient m_color_gradient = new ColorGradient()
    {
      GradientType = GradientType.Radial,
      Repeat = 1.0
    };
    public ColorGradient ColorGradient
    {
      get { return m_color_gradient; }
      set
      {
        m_color_gradient = value;
        m_color_gradient.GetColorStops();
      }
    }
    public void SetColorStops(ColorStop[] colorStops)
    {
      m_color_gradient.SetColorStops(colorStops);
    }
    
    public bool ShowColorStops { get; set; }


    protected override void DrawOverlay(DrawEventArgs e)
    {
      base.DrawOverlay(e);

      var primaryPointSize = 4;
      var secondaryPointSize = 3;
      var smallPointsize = 2;

      var primaryPointColor = ApplicationSettings.AppearanceSettings.LockedObjectColor;
      var secondaryPointColor = ApplicationSettings.AppearanceSettings.LockedObjectColor;
      
      // Editing enlarges the markers and switches the outer ring to the tracking color. When
      // neither editing nor showing stops, nothing is drawn.
      if (Editing)
      {
        secondaryPointSize = 6;
        primaryPointSize = 5;
        smallPointsize = 4;
        secondaryPointColor = ApplicationSettings.AppearanceSettings.TrackingColor;
      }
      else if (!ShowColorStops)
      {
        return;
      }

      var axis = new Line(m_color_gradient.StartPoint, m_color_gradient.EndPoint);

      if (Editing)
      {
        e.Display.DrawLine(axis, secondaryPointColor);
      }
      else
      {
        e.Display.DrawDottedLine(axis, secondaryPointColor);
      }

      if (m_color_gradient.GradientType == GradientType.Radial)
      {
        if (HatchPlane.IsValid)
        {
          // The circle is centered on the start point with the axis length as its radius. A
          // start-to-end distance of 5 gives a circle of radius 5 in the hatch plane.
          var circle = new Circle(HatchPlane, m_color_gradient.StartPoint, m_color_gradient.StartPoint.DistanceTo(m_color_gradient.EndPoint));
          e.Display.DrawCircle(circle, secondaryPointColor, 1);
        }
      }

      var color_stops = ColorGradient.GetColorStops();
      if (color_stops == null)
        return;

      foreach(var stop in color_stops)
      {
        // Stop positions are parameters along the axis: 0 is the start point, 1 the end point and
        // 0.5 the midpoint.
        var pt = axis.PointAt(stop.Position);
        e.Display.DrawPoint(pt, Rhino.Display.PointStyle.RoundActivePoint, secondaryPointSize, secondaryPointColor);
        e.Display.DrawPoint(pt, Rhino.Display.PointStyle.RoundActivePoint, primaryPointSize, primaryPointColor);
        // Three points stack from largest to smallest, and the innermost shows the stop's color
        // with alpha forced to 255.
        e.Display.DrawPoint(pt, Rhino.Display.PointStyle.RoundActivePoint, smallPointsize, System.Drawing.Color.FromArgb(255, stop.Color.R, stop.Color.G, stop.Color.B));
      }

        // Plain control points mark an axis end that has no stop on it.
        if (color_stops.FirstOrDefault().Position != 0)
      {
        e.Display.DrawPoint(axis.PointAt(0), Rhino.Display.PointStyle.ControlPoint, primaryPointSize, primaryPointColor);
        e.Display.DrawPoint(axis.PointAt(0), Rhino.Display.PointStyle.ControlPoint, smallPointsize, secondaryPointColor);
      }
        if (color_stops.LastOrDefault().Position != 1)
      {
        e.Display.DrawPoint(axis.PointAt(1), Rhino.Display.PointStyle.ControlPoint, primaryPointSize, primaryPointColor);
        e.Display.DrawPoint(axis.PointAt(1), Rhino.Display.PointStyle.ControlPoint, smallPointsize, secondaryPointColor);

      }
    }

    public bool Editing = false;
    
    public Plane HatchPlane { get; set; }
  }
}
