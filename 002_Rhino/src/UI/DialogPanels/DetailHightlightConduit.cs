/*
 * Draws a translucent highlight with a black outline over one detail on one layout page, during
 * the overlay pass. SetHighlightDetail records the target by detail id and page view serial number
 * and turns the conduit on, or clears both and turns it off. On every redraw, DrawOverlay finds
 * the detail again, projects its bounding box to screen pixels through the page's main viewport
 * and fills that area.
 */
using Rhino.Display;
using Rhino.DocObjects;
using System;
using Drawing = System.Drawing;
using Geometry = Rhino.Geometry;
using System.Linq;

namespace Rhino.UI.DialogPanels
{
  public class DetailHightlightConduit : DisplayConduit
  {
    private readonly Drawing.Color m_color;

    public DetailHightlightConduit(uint documentSerialNumber)
    {
      DocumentSerialNumber = documentSerialNumber;

      var Color = ApplicationSettings.AppearanceSettings.SelectedObjectColor;
      // Keeps the RGB of the selection color but sets alpha to 55 of 255, about 22 percent
      // opacity, so the detail stays visible under the fill.
      m_color = Drawing.Color.FromArgb(55, Color.R, Color.G, Color.B);
    }

    public uint DocumentSerialNumber { get; private set; }
    public RhinoDoc Document => RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber);

    public void SetHighlightDetail(DetailViewObject detailObject)
    {
      // A detail without a parent page view is handled like null and falls through to the reset
      // below.
      if (detailObject != null)
      {
        var view = detailObject.ParentPageView;

        if (view != null)
        {
          DetailId = detailObject.Id;
          PageViewSerialNumber = view.RuntimeSerialNumber;
          Enabled = true;

          return;
        }
      }

      DetailId = Guid.Empty;
      PageViewSerialNumber = 0;
      Enabled = false; // Disable conduit since there is no need for it to check every time.
    }

    public Guid DetailId { get; private set; }
    public uint PageViewSerialNumber { get; private set; }

    protected override void DrawOverlay(DrawEventArgs args)
    {
      base.DrawOverlay(args);

      var view = args.Display.Viewport?.ParentView;

      if (view != null)
      {
        // Draws only in the recorded page view; other views and an empty DetailId draw nothing.
        if (view is RhinoPageView pageView && pageView.RuntimeSerialNumber == PageViewSerialNumber && DetailId != Guid.Empty)
        {
          // The detail is looked up by id on each frame, so nothing is drawn once it no longer
          // exists on the page.
          var detailView = pageView.GetDetailViews().FirstOrDefault(x => x.Id == DetailId);

          if (detailView != null)
          {
            // Get the main viewport transformation matrix
            var mainXform = pageView.MainViewport.GetTransform(CoordinateSystem.World, CoordinateSystem.Screen);

            // Get the 2D rectangle of the view on the page
            Geometry.BoundingBox detailRect = detailView.DetailGeometry.GetBoundingBox(accurate: true);
            detailRect.Transform(mainXform);

            // Convert to integer pixel coordinates including accounting for rounding
            Geometry.Point3d min = detailRect.Min;
            Geometry.Point3d max = detailRect.Max;
            // Rounds each corner to the nearest pixel. For example, min (10.4, 20.6) and max
            // (110.5, 70.2) give x0 10, y0 21, x1 111 and y1 70, which makes a 101 by 49
            // rectangle.
            int x0 = (int)Math.Floor(min.X + 0.5);
            int y0 = (int)Math.Floor(min.Y + 0.5);
            int x1 = (int)Math.Floor(max.X + 0.5);
            int y1 = (int)Math.Floor(max.Y + 0.5);
            Drawing.Rectangle rect = new Drawing.Rectangle(x0, y0, x1 - x0, y1 - y0);

            // Draw selected view border
            const int border = -1;
            args.Display.Draw2dRectangle(rect, Drawing.Color.Black, border, m_color);
          }
        }
      }
    }
  }
}
