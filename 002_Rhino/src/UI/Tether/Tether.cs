using Eto.Forms;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.ApplicationSettings;
using Rhino.UI;
using System;
using System.Drawing;
using System.Linq;
using Rhino.DocObjects;
using SysDrawing = System.Drawing;

namespace Rhino.UI.Tether
{
    /// <summary>
    /// View model behind one overlay form; the conduit calls ComputeTetherPosition each redraw of
    /// the active view, and the form binds to its size, location, colours and visibility.
    /// </summary>
    internal class Tether : ViewModel
    {
        Point3d m_basePoint = Point3d.Unset;
        double m_tetherRepulsion;
        Vector3d m_worldVector = Vector3d.Unset;
        Vector2d m_screenVector = Vector2d.Unset;
        protected Point3d m_worldTargetPoint = Point3d.Unset;
        Eto.Drawing.Point m_FormLocation;
        Point2d m_pixelFormLocation;
        Point2d m_pixelTargetPoint;
        int m_formHeight;
        double m_dpi_factor = 1.0;
        int m_formWidth;
        Eto.Drawing.Color m_foregroundColor = Rhino.ApplicationSettings.AppearanceSettings.TrackingColor.ToEto();
        Eto.Drawing.Color m_backgroundColor = Rhino.ApplicationSettings.AppearanceSettings.ViewportBackgroundColor.ToEto();
        bool m_visible = true;
        Guid LastActiveViewport = Guid.Empty;

        public Tether()
        {
            RhinoView.SetActive += OnSetActiveView;
        }

        private void OnSetActiveView(object sender, ViewEventArgs e) {
            if(LastActiveViewport != e.View.MainViewport.Id) {
                LastActiveViewport = e.View.MainViewport.Id;
                Display.RhinoView view = e.View.Document.Views.Find(LastActiveViewport);
                if(view != null)
                    view.Redraw();
            }
        }

        /// <summary>
        /// Target to which the tether is linked.
        /// </summary>
        public Point3d BasePoint
        {
            get { return m_basePoint; }
            set { this.SetProperty(value, ref m_basePoint); }
        }
        /// <summary>
        /// Normailzed world point - the farthest the tether can get away from the base point
        /// </summary>
        internal Point3d WorldTargetPoint
        {
            get { return m_worldTargetPoint; }
        }

        /// <summary>
        /// Value from 0 - 1
        /// </summary>
        public double TetherVectorScale
        {
            get { return m_tetherRepulsion; }
            set { SetProperty(value, ref m_tetherRepulsion); }
        }

        /// <summary>
        /// Normalized 2D screen vector pointing away from camera
        /// </summary>
        protected Vector2d ScreenVector
        {
            get { return m_screenVector; }
            set { this.SetProperty(value, ref m_screenVector); }
        }

        /// <summary>
        /// Normalized 3D world vector pointing away from camera
        /// </summary>
        protected Vector3d WorldVector
        {
            get { return m_worldVector; }
            set { this.SetProperty(value, ref m_worldVector); }
        }

        public Eto.Drawing.Color ForegroundColor
        {
            get { return m_foregroundColor; }
            set { this.SetProperty(value, ref m_foregroundColor); }
        }

        public Eto.Drawing.Color BackgroundColor
        {
            get { return m_backgroundColor; }
            set { this.SetProperty(value, ref m_backgroundColor); }
        }

        /// <summary>
        /// Location of the UI overlay, including compensation for High DPI displays.
        /// </summary>
        public Eto.Drawing.Point FormLocation
        {
            get
            {
                return m_FormLocation;
            }

            protected set
            {
                // Incoming values are device pixels; dividing by DpiFactor gives the logical units
                // the form binds to. At a factor of 1.5, a pixel point of (300, 150) becomes (200,
                // 100).
                var value2 = new Eto.Drawing.Point((int)(value.X / DpiFactor), (int)(value.Y / DpiFactor));
                SetProperty(value2, ref m_FormLocation);
            }
        }

        /// <summary>
        /// Location to which the Form will be positioned, including compensation for High DPI displays.
        /// </summary>
        protected Point2d PixelFormLocation
        {
            get { return m_pixelFormLocation; }
            set
            {
                // Only recompute the form location when the pixel value actually changed, so an
                // unchanged position raises no further notifications.
                if(!SetProperty(value, ref m_pixelFormLocation))
                    return;
                FormLocation = new Eto.Drawing.Point((int)m_pixelFormLocation.X, (int)m_pixelFormLocation.Y);
            }
        }

        /// <summary>
        /// Final location of the anchor point relative to the canvas/viewport, including compensation for High DPI displays.
        /// </summary>
        internal Point2d PixelTargetPoint
        {
            get { return m_pixelTargetPoint; }
            set
            {
                if(!SetProperty(value, ref m_pixelTargetPoint))
                    return;
                // Centres the form on the target: with a 40 px wide form at factor 1.5 (60
                // pixels), X 500 gives a left edge of 470 before DPI scaling.
                FormLocation = new Eto.Drawing.Point((int)m_pixelTargetPoint.X - (FormWidthInPixels / 2), (int)m_pixelTargetPoint.Y - (FormHeightInPixels / 2));
            }
        }

        public int FormWidth
        {
            get { return m_formWidth; }
            set { SetProperty(value, ref m_formWidth); }
        }

        public int FormHeight
        {
            get { return m_formHeight; }
            set { SetProperty(value, ref m_formHeight); }
        }

        /// <summary>
        /// Get the screen scaling factor.
        /// 
        /// Used to compensate for high DPI screens.
        /// </summary>
        internal double DpiFactor
        {
            get { return m_dpi_factor; }
            set { SetProperty(value, ref m_dpi_factor); }
        }

        /// <summary>
        /// Logical form size times DpiFactor, truncated; a 30 wide form at factor 1.25 is 37
        /// pixels.
        /// </summary>
        private int FormWidthInPixels { get { return (int)(FormWidth * DpiFactor); } }
        private int FormHeightInPixels { get { return (int)(FormHeight * DpiFactor); } }

        public bool Visible
        {
            get
            {
                return m_visible;
            }

            set
            {
                SetProperty(value, ref m_visible);
            }
        }

        /// <summary>
        /// Hide the tether and all child tether objects, and invoke the OnDestroyed event
        /// </summary>
        public void Destroy()
        {
            Visible = false;
            OnDestroyed?.Invoke(this, new TetherDestroyedEventArgs() { });
        }

        public event TetherDestroyedEventHandler OnDestroyed;
        #region Helper Functions
        /// <summary>
        /// Given a viewport and world point, return a 2D point of screen pixel coordinates.
        /// </summary>
        private Point2d WorldToScreen(RhinoViewport vp, Point3d point)
        {
            Transform screenTransform = vp.GetTransform(CoordinateSystem.World, CoordinateSystem.Screen);
            point.Transform(screenTransform);
            return new Point2d(point);
        }

        /// <summary>
        /// Given a viewport and 2D screen pixel point, return the corresponding 3D world point.
        /// </summary>
        private Point3d ScreenToWorld(RhinoViewport vp, Point2d point)
        {
            Transform worldTransform = vp.GetTransform(CoordinateSystem.Screen, CoordinateSystem.World);
            Point3d screenPoint = new Point3d(point.X, point.Y, 0);
            screenPoint.Transform(worldTransform);
            return screenPoint;
        }

        /// <summary>
        /// Given a 2D client point in a viewport, compute if the tether form will fit inside
        /// the visible area of the viewport.
        /// </summary>
        /// <param name="point">Client point to compute screen fit</param>
        /// <param name="vp">Viewport of given point</param>
        /// <param name="compensatedPoint">Point moved onto the drawable area if it fell outside of it</param>
        /// <returns>True if the point fell outside the drawable area and was moved, False if not</returns>
        protected bool EnsureFormIsInViewport(Point2d point, RhinoViewport vp, out Point2d compensatedPoint)
        {
            // Refreshed from the viewport on every fit test so the pixel sizes below match the
            // display this viewport is on.
            DpiFactor = vp.ParentView.DisplayPipeline.DpiScale;
            compensatedPoint = point;

            // An unset point is passed back unchanged and reported as not moved.
            if(point == Point2d.Unset)
                return false;

            // The rectangle is inset by half the form on each side, so any centre inside it keeps
            // the whole form on the viewport. A 1000 x 600 viewport with a 60 x 40 pixel form
            // gives a rectangle from (30, 20) sized 940 x 560.
            Rectangle3d drawableArea = new Rectangle3d(
                new Plane(new Point3d(FormWidthInPixels / 2, FormHeightInPixels / 2, 0), new Vector3d(0, 0, 1)),
                vp.Size.Width - FormWidthInPixels,
                vp.Size.Height - FormHeightInPixels
            );

            var point3d = new Point3d(point.X, point.Y, 0);

            // Points on the edge count as inside and are left where they are.
            if(drawableArea.Contains(point3d) == PointContainment.Outside) {
                // point falls outside of the screen, return the projected point on the drawable surface
                var projected_point = drawableArea.ClosestPoint(point3d);

                compensatedPoint = new Point2d(projected_point.X, projected_point.Y);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compute the position of the Tether UI overlay.
        /// 
        /// If not implemented, tether will compute tether based on the reflection of the target point against the normalized screen vector
        /// </summary>
        /// <param name="vp">Viewport in which tether is located</param>
        /// <param name="location">Form location to be updated by function</param>
        /// <returns>True if location was updated</returns>
        public virtual bool UpdateFormLocation(RhinoViewport vp, out Eto.Drawing.Point location)
        {
            location = new Eto.Drawing.Point();
            return false;
        }

        /// <summary>
        /// Compute the world vector to be used in pointing the tether from the global base point.
        /// </summary>
        /// <param name="vp">Viewport in which the tether is located.</param>
        /// <param name="worldVector">World vector to be updated by function</param>
        /// <returns>True if vector was updated</returns>
        public virtual bool UpdateWorldVector(RhinoViewport vp, out Vector3d worldVector)
        {
            worldVector = Vector3d.Unset;
            return false;
        }

        /// <summary>
        /// Compute the screen vector to be used in pointing the tether from the global base point.
        /// </summary>
        /// <param name="vp">Viewport in which the tether is located.</param>
        /// <param name="screenVector">Screen vector to be updated by function</param>
        /// <returns>True if vector was updated</returns>
        public virtual bool UpdateScreenVector(RhinoViewport vp, out Vector2d screenVector)
        {
            screenVector = Vector2d.Unset;
            return false;
        }

        /// <summary>
        /// Calculate visibility of tether - by default, tether will only be visible if the BasePoint is visible in the given viewport.
        /// 
        /// If the UI form needs to be made visible or invisible in a given circumstance, then it is reccommended to do it in this function.
        /// </summary>
        /// <param name="vp">Viewport where tether is located</param>
        /// <returns>True if tether was visible this check, False if hidden</returns>
        public virtual bool IsVisible(RhinoViewport vp)
        {
            if(!vp.IsVisible(BasePoint))
                return false;
            return true;
        }

        /// <summary>
        /// Update the ForegroundColor or BackgroundColor attributes of the tethered form.
        /// </summary>
        public virtual bool UpdateAppearance(RhinoViewport vp) { return false; }

        /// <summary>
        /// Compute normalized variables such as TetherVectorScale, ScreenVector, and WorldVector
        /// </summary>
        internal virtual void ComputeTetherPosition(RhinoViewport vp)
        {
            // A hidden tether skips all placement work, so its last location and target are left
            // as they were.
            if(!IsVisible(vp)) {
                Visible = false;
                return;
            }
            else
                Visible = true;

            Eto.Drawing.Point newFormLocation;
            Point2d final_client_location;
            Point2d compensated_client_location = Point2d.Unset;

            System.Drawing.Point pixelAttractor;

            System.Drawing.Point screen2d;

            // temporary vectors for world and screen vector
            Vector2d screenVector;
            Vector3d worldVector;
            bool worldVectorUpdated = false;

            // Placement options are tried in order: a fixed form location, then a screen vector,
            // then a world vector. The first override that returns true wins.
            if(UpdateFormLocation(vp, out newFormLocation)) {
                ///OPTION #1: UI overlay pixel location is being statically defined
                pixelAttractor = vp.ScreenToClient(new System.Drawing.Point(newFormLocation.X, newFormLocation.Y));

                if(EnsureFormIsInViewport(new Point2d(pixelAttractor.X, pixelAttractor.Y), vp, out final_client_location)) {
                    System.Drawing.Point finalAttractor = vp.ClientToScreen(final_client_location);
                    this.PixelFormLocation = new Point2d(finalAttractor.X - (FormWidthInPixels / 2), finalAttractor.Y - (FormHeightInPixels / 2));
                }
                else {
                    this.PixelFormLocation = new Point2d(newFormLocation.X - (FormWidthInPixels / 2), newFormLocation.Y - (FormHeightInPixels / 2));
                }

                // This option positions the form directly and never sets PixelTargetPoint or the
                // world target.
                UpdateAppearance(vp);
                return;
            }
            else if(UpdateScreenVector(vp, out screenVector)) {
                ///OPTION #2: Update tether using screen vector
                ScreenVector = screenVector;

                // calculate the projections of the screen coordiantes into the document
                Point2d local_base_location = vp.WorldToClient(BasePoint);
                // Scale 1 reaches the viewport diagonal along ScreenVector, so any direction can
                // reach a corner.
                Point2d localTargetPoint = local_base_location + (ScreenVector * TetherVectorScale * LongestVisibleScreenDistance(vp));

                EnsureFormIsInViewport(localTargetPoint, vp, out compensated_client_location);

                // Cleared so the world target is rebuilt below from the fitted client point.
                m_worldTargetPoint = Point3d.Unset;
                m_worldVector = Vector3d.Unset;
            }
            else if((worldVectorUpdated = UpdateWorldVector(vp, out worldVector)) || m_worldVector != Vector3d.Unset) {
                ///OPTION #3: Update tether using world vector
                if(worldVectorUpdated)
                    WorldVector = worldVector;
                m_worldTargetPoint = BasePoint + (WorldVector * TetherVectorScale * LongestVisibleWorldDistance(vp));

                // When the target had to be pulled inside the view, the world point no longer
                // matches it and is rebuilt below from the fitted client point.
                if(EnsureFormIsInViewport(vp.WorldToClient(m_worldTargetPoint), vp, out compensated_client_location))
                    m_worldTargetPoint = Point3d.Unset;

                // Treats the vector as a point to get a screen direction; this is not normalised.
                Point2d normalScreenVector = vp.WorldToClient((Point3d)WorldVector);
                ScreenVector = new Vector2d(normalScreenVector.X, normalScreenVector.Y);
            }

            // if the world target has not been set at all, calculate the intersection of the screenspace target with the base point 
            if(m_worldTargetPoint == Point3d.Unset) {
                Line attractorRaycast = vp.ClientToWorld(compensated_client_location);
                Plane basePointScreenPlane = new Plane(BasePoint, vp.CameraDirection);
                Intersection.LinePlane(attractorRaycast, basePointScreenPlane, out double pct1);

                m_worldTargetPoint = attractorRaycast.PointAt(pct1);
            }

            /// Process is the same for both OPTION #2 and OPTION #3
            if(compensated_client_location != Point2d.Unset)
                screen2d = vp.ClientToScreen(compensated_client_location);
            else
                screen2d = new System.Drawing.Point(0, 0);

            UpdateAppearance(vp);
            // Set after UpdateAppearance; this assignment moves the form, centred on the target.
            PixelTargetPoint = new Point2d(screen2d.X, screen2d.Y);
        }


        /// <summary>
        /// Helper function used to calculate the longest possible visible screen distance in the viewport
        /// </summary>
        /// <param name="viewport">Viewport in which the visibility test will be performed</param>
        /// <returns>Longest visible distance</returns>
        protected double LongestVisibleScreenDistance(RhinoViewport viewport)
        {
            // Diagonal of the viewport in pixels, e.g. 800 x 600 gives 1000.
            return Math.Sqrt(viewport.Size.Width * viewport.Size.Width + viewport.Size.Height * viewport.Size.Height);
        }

        /// <summary>
        /// Helper function used to calculate the world distance transected from the screen bounds to BasePoint
        /// </summary>
        /// <param name="viewport">Viewport in which the visibility test will be performed</param>
        /// <returns>Longest visible distance</returns>
        protected double LongestVisibleWorldDistance(RhinoViewport viewport)
        {
            Point3d screenPoint1 = ScreenToWorld(viewport, new Point2d(0, 0));
            Point3d screenPoint2 = ScreenToWorld(viewport, new Point2d(viewport.Size.Width, viewport.Size.Height));
            // In perspective the corner points lie on the near side, so rays from the camera are
            // extended to the base point's depth to measure the width seen there.
            if(viewport.IsPerspectiveProjection) {
                Plane forwardPlane = new Plane(BasePoint, viewport.CameraDirection);

                Line raycast1 = new Line(viewport.CameraLocation, screenPoint1);
                Line raycast2 = new Line(viewport.CameraLocation, screenPoint2);

                Intersection.LinePlane(raycast1, forwardPlane, out double irt1);
                Intersection.LinePlane(raycast2, forwardPlane, out double irt2);

                Point3d pt1 = raycast1.PointAt(irt1);
                Point3d pt2 = raycast2.PointAt(irt2);

                return pt1.DistanceTo(pt2);
            }

            // In parallel projection the width does not depend on depth, so the corner distance is
            // used as is.
            return screenPoint1.DistanceTo(screenPoint2);
        }
        #endregion
    }

    public class TetherDestroyedEventArgs : EventArgs
    {
    }
}
