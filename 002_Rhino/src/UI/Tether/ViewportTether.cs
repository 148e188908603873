/*
 * Pins a tether's form to a fixed fraction of the viewport instead of placing it relative to its
 * BasePoint, and keeps it shown wherever BasePoint is.
 */
using Eto.Forms;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.ApplicationSettings;
using Rhino.UI;
using System;
using System.Drawing;
using Rhino.DocObjects;
using SysDrawing = System.Drawing;

namespace Rhino.UI.Tether
{
    internal class ViewportTether : Tether
    {
        Point2d m_normalizedLocation = new Point2d(1.0, 1.0);

        public ViewportTether(Point2d normalizedViewportLocation)
        {
            NormalizedLocation = normalizedViewportLocation;
        }

        public Point2d NormalizedLocation
        {
            get { return m_normalizedLocation; }

            set
            {
                // Both coordinates must lie between 0 and 1. The constructor goes through this
                // setter, so an out-of-range argument throws at construction.
                if(value.X < 0 || value.Y < 0 || value.X > 1 || value.Y > 1)
                    throw new ArgumentOutOfRangeException(nameof(value), "Normalized location must have X and Y values between 0 and 1, inclusive.");
                SetProperty(value, ref m_normalizedLocation);
            }
        }

        public override bool IsVisible(RhinoViewport vp)
        {
            return true;
        }

        public override bool UpdateFormLocation(RhinoViewport vp, out Eto.Drawing.Point newLocation)
        {
            // For example, an 800 by 600 viewport with (1, 1) gives client point (800, 600), the
            // bottom-right corner. ComputeTetherPosition then clamps that point so the whole form
            // stays inside the viewport.
            System.Drawing.Point final_screen_location = vp.ClientToScreen(new Point2d(vp.Size.Width * m_normalizedLocation.X, vp.Size.Height * m_normalizedLocation.Y));
            newLocation = new Eto.Drawing.Point(final_screen_location.X, final_screen_location.Y);
            return true;
        }
    }
}
