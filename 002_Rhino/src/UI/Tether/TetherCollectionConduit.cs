/*
 * Draws each visible tether as a line from its BasePoint to its on-screen target. During
 * bounding-box calculation it first recomputes every tether's position and widens the view's
 * bounds to cover those targets. Both passes act only in the main viewport of the active view.
 * Positions are computed in CalculateBoundingBox, which the display pipeline runs before drawing,
 * so PostDrawObjects reads the PixelTargetPoint values left by that pass.
 */
using Eto.Forms;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.ApplicationSettings;
using Rhino.UI;
using System.Drawing;
using System.Linq;
using Rhino.DocObjects;
using SysDrawing = System.Drawing;

namespace Rhino.UI.Tether
{
    /// <summary>
    /// Display-level computations and drawing
    /// </summary>
    internal class TetherCollectionConduit : DisplayConduit
    {
        TetherCollection Tethers;

        public TetherCollectionConduit(TetherCollection tethers)
        {
            Tethers = tethers;
        }

        /// <summary>
        /// Ensure the tether UI fits inside the screen
        /// </summary>
        /// <param name="e"></param>
        protected override void CalculateBoundingBox(CalculateBoundingBoxEventArgs e)
        {
            base.CalculateBoundingBox(e);
            BoundingBox bbox = new BoundingBox();

            // Transform from the viewport's screen coordinate system to world coordinates, applied
            // to each target point below.
            Transform screenToClient = e.Viewport.GetTransform(CoordinateSystem.Screen, CoordinateSystem.World);

            foreach(var tether in Tethers) {

                // Only the active view's main viewport triggers recomputation, so tethers follow
                // the active view and other viewports leave them untouched.
                if(e.Viewport.Id == e.RhinoDoc.Views.ActiveView.MainViewport.Id) {
                    // update each tether's placement, relative to the current viewport
                    tether.ComputeTetherPosition(e.Viewport);

                    // ComputeTetherPosition may have hidden the tether, for example when BasePoint
                    // is out of view, and a hidden tether adds nothing to the bounds.
                    if(!tether.Visible)
                        continue;

                    // ensure whole screen falls in the current viewport
                    System.Drawing.Point porportionalTargetPoint = e.Viewport.ScreenToClient(new System.Drawing.Point((int)tether.PixelTargetPoint.X, (int)tether.PixelTargetPoint.Y));
                    Point3d pt = new Point3d(porportionalTargetPoint.X, porportionalTargetPoint.Y, 0);

                    pt.Transform(screenToClient);

                    // Adding the world-space target to the view's bounding box keeps the far end
                    // of the tether line from being clipped.
                    bbox.Union(pt);
                    e.IncludeBoundingBox(bbox);
                }
            }
        }

        protected override void PostDrawObjects(DrawEventArgs e)
        {
            base.PostDrawObjects(e);

            System.Diagnostics.Trace.WriteLine(e.Viewport.Id);

            if(e.RhinoDoc is null)
                return;

            // draw tether lines through the conduit
            foreach(var tether in Tethers) {

                // Skips hidden tethers and every viewport except the active view's main one,
                // matching the bounding-box pass.
                if(!tether.Visible || e.Viewport.Id != e.RhinoDoc.Views.ActiveView.MainViewport.Id)
                    continue;

                Transform screenToClient = e.Viewport.GetTransform(CoordinateSystem.Screen, CoordinateSystem.World);

                if(tether.Visible) {
                    System.Drawing.Point porportionalTargetPoint = e.Viewport.ScreenToClient(new System.Drawing.Point((int)tether.PixelTargetPoint.X, (int)tether.PixelTargetPoint.Y));
                    Point3d pt = new Point3d(porportionalTargetPoint.X, porportionalTargetPoint.Y, 0);
                    // PixelTargetPoint is in screen pixels, so it is turned into client pixels and
                    // then into a world point, letting the line be drawn in model space.
                    pt.Transform(screenToClient);

                    Display.DisplayPen pen = new DisplayPen();
                    // The line colour follows the tether's ForegroundColor, converted from Eto to
                    // System.Drawing through its ARGB value.
                    pen.Color = System.Drawing.Color.FromArgb(tether.ForegroundColor.ToArgb());
                    pen.Thickness = 2.0f;

                    e.Display.DrawCurve(new LineCurve(tether.BasePoint, pt), pen);
                }
            }
        }
    }
}
