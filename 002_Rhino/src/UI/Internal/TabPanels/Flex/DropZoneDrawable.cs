/*
 * Fills a transparent, focusable surface with drop zones and repaints it on a half-second timer.
 * InitData must run before painting. It rebuilds a root zone sized to this control and adds one
 * child zone for each band cell in the workspace's left, top, right and bottom hosts, tagged A, W,
 * D and S. Painting walks that tree, parent first. Mouse moves and the A, W, S and D keys update
 * MouseLocation and Pressed, which the side drawing code reads to decide which edge panel to
 * highlight. The highlight also outlines each cell of that side's host.
 */
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.Extensions;

namespace Rhino.UI.Internal.TabPanels.Flex
{
    internal class DropZoneDrawable : Drawable
    {
        /// <summary>
        /// Inset of the side panels, passed to the path builders and clamped there to half the
        /// smaller side.
        /// </summary>
        private const float PanelSize = 36f; // NOTE: in screen coordinates

        private const float KeySize = 24f;

        private const int Radii = 4;

        /// <summary>
        /// Font size for the key letter on each side panel.
        /// </summary>
        private const float DROP_SIZE = 12f;

        private UIInstance Instance { get; }

        /// <summary>
        /// Placeholder empty root until InitData replaces it with a real tree.
        /// </summary>
        private DropZone Zones { get; set; } = new DropZone(Rectangle.Empty, default);

        private IToolbarSettings TS => ToolbarSettings.Instance;

        /// <summary>
        /// (-1, -1) is the "no pointer" value. It is set again on mouse leave.
        /// </summary>
        private PointF MouseLocation { get; set; } = new PointF(-1, -1);

        /// <summary>
        /// Last known host bounds per side, written by PaintOverBandContainer. Remove-then-Add
        /// keeps one entry per side.
        /// </summary>
        private Dictionary<DockPosition, RectangleF> Spaces { get; } = new Dictionary<DockPosition, RectangleF>();

        /// <summary>
        /// Invalidates the whole control every 0.5 seconds from the moment it is built, so
        /// highlights refresh without input events.
        /// </summary>
        public UITimer Timer { get; }


        public DropZoneDrawable(UIInstance instance)
        {
            Instance = instance;
            BackgroundColor = Colors.Transparent;
            CanFocus = true;
            Timer = new UITimer();
            Timer.Interval = 0.5;
            Timer.Elapsed += (s, e) => Invalidate(true);
            Timer.Start();
        }

        public void InitData()
        {
            // Starts from this control's current Bounds. The tree is replaced on each call, so
            // zones from an earlier layout never linger.
            Zones = new DropZone(Bounds, default) { IsRoot = true };


            // With no workspace, the tree keeps only the root and painting shows just the root
            // box.
            if (Instance.CurrentWorkspace == null) return;

            InitData(Instance.Left, Keys.A);
            InitData(Instance.Top, Keys.W);
            InitData(Instance.Right, Keys.D);
            InitData(Instance.Bottom, Keys.S);
        }

        /// <summary>
        /// Hosts whose child is not a BandContainer add nothing. Only BandCell children of LongBand
        /// children become zones; other controls are skipped.
        /// </summary>
        private void InitData(FlexiContainer host, Keys shortcut)
        {
            if (host.Child is not BandContainer bandContainer) return;

            foreach (var band in bandContainer.Children.OfType<LongBand>())
            {
                foreach (var cell in band.Children.OfType<BandCell>())
                {
                    var rect = GetRealRect(host, cell.Bounds);
                    var dzone = new DropZone(rect, shortcut);
                    Zones.Children.Add(dzone);
                }
            }
        }

        /// <summary>
        /// Converts a rectangle from the host's local coordinates through screen coordinates into
        /// this control's coordinates. This lets zones line up with cells that live in other
        /// windows.
        /// </summary>
        private RectangleF GetRealRect(FlexiContainer host, RectangleF bounds)
        {
            var realRect = host.RectangleToScreen(bounds);
            return RectangleFromScreen(realRect);
        }

        /// <summary>
        /// Pre-order traversal. A parent is painted before its children, so children appear on top.
        /// </summary>
        private void PaintZones(DropZone zone, PaintEventArgs e)
        {
            zone.Paint(e);

            foreach (var child in zone.Children)
            {
                PaintZones(child, e);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            PaintZones(Zones, e);
        }

        /// <summary>
        /// Each of the four path builders below returns an open line hugging one edge and bent
        /// inward by the clamped offset. Coordinates are relative to the bounds' top-left, so
        /// callers translate to that corner first.
        /// </summary>
        private static GraphicsPath DrawLeftPath(RectangleF bounds, int panelSize)
        {
            var offSets = GetOffsetSize(bounds, panelSize);

            GraphicsPath path = new GraphicsPath();
            path.MoveTo(0, 0);
            path.LineTo(offSets, offSets);
            path.LineTo(offSets, bounds.Height - offSets);
            path.LineTo(0, bounds.Height);

            return path;
        }


        private static GraphicsPath DrawRightPath(RectangleF bounds, int panelSize)
        {
            var offSets = GetOffsetSize(bounds, panelSize);

            GraphicsPath path = new GraphicsPath();
            path.MoveTo(bounds.Width, 0);
            path.LineTo(bounds.Width - offSets, offSets);
            path.LineTo(bounds.Width - offSets, bounds.Height - offSets);
            path.LineTo(bounds.Width, bounds.Height);

            return path;
        }


        private static GraphicsPath DrawTopPath(RectangleF bounds, int panelSize)
        {
            var offSets = GetOffsetSize(bounds, panelSize);

            GraphicsPath path = new GraphicsPath();
            path.MoveTo(0, 0);
            path.LineTo(offSets, offSets);
            path.LineTo(bounds.Width - offSets, offSets);
            path.LineTo(bounds.Width, 0);

            return path;
        }


        private static GraphicsPath DrawBottomPath(RectangleF bounds, int panelSize)
        {
            var offSets = GetOffsetSize(bounds, panelSize);

            GraphicsPath path = new GraphicsPath();
            path.MoveTo(0, bounds.Height);
            path.LineTo(offSets, bounds.Height - offSets);
            path.LineTo(bounds.Width - offSets, bounds.Height - offSets);
            path.LineTo(bounds.Width, bounds.Height);

            return path;
        }

        private static float GetOffsetSize(RectangleF bounds, int panelSize)
        {
            float offSets = panelSize;

            if (offSets * 2 > bounds.Width)
                offSets = bounds.Width / 2;

            if (offSets * 2 > bounds.Height)
                offSets = bounds.Height / 2;

            return offSets;
        }

        /// <summary>
        /// Returns null for any position other than the four edges, and callers must handle that.
        /// </summary>
        private static GraphicsPath GetPath(RectangleF bounds, DockPosition side, int panelSize)
        {
            switch (side)
            {
                case DockPosition.Left:
                    {
                        return DrawLeftPath(bounds, panelSize);
                    }
                case DockPosition.Right:
                    {
                        return DrawRightPath(bounds, panelSize);
                    }

                case DockPosition.Top:
                    {
                        return DrawTopPath(bounds, panelSize);
                    }
                case DockPosition.Bottom:
                    {
                        return DrawBottomPath(bounds, panelSize);
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Draws one edge panel on a fixed 140 by 100 canvas centred in the clip rectangle. It
        /// highlights the panel when the pointer is inside it or its letter key was pressed, then
        /// outlines that side's host cells.
        /// </summary>
        private void DrawDropZoneSide(DockPosition side, Keys shortcut, PaintEventArgs e)
        {
            var borderColor = TS.Style.HighlightBorder;
            var border = new Pen(borderColor, 2);

            var bgColor = TS.Style.Background;
            bgColor.Ab = 120; // 50% semi-transparent

            var canvasSize = new Size(140, 100);

            var bounds = RectangleF.FromCenter(e.ClipRectangle.Center, canvasSize);
            e.Graphics.SaveTransform();
            e.Graphics.TranslateTransform(bounds.TopLeft);


            // The path is in canvas-local coordinates because the transform was just moved to the
            // canvas's top-left.
            var panel = GetPath(bounds, side, (int)PanelSize);
            
            if (panel == null) return;

            // The key sits one key-width outside the panel's outer edge midpoint. For the left
            // side: MiddleLeft of the panel bounds, shifted by -24 on the x axis.
            using(e.Graphics.SaveTransformState())
            {
                PointF point;
                switch (side)
                {
                    case DockPosition.Left:
                        {
                            point = new PointF(-KeySize, 0);
                            break;
                        }
                    case DockPosition.Right:
                        {                            
                            point = new PointF(+KeySize, 0);
                            break;
                        }

                    case DockPosition.Top:
                        {
                            point = new PointF(0, -KeySize);
                            break;
                        }
                    case DockPosition.Bottom:
                        {
                            point = new PointF(0, +KeySize);
                            break;
                        }
                    default:
                        {
                            point = PointF.Empty;
                            break;
                        }
                }


                e.Graphics.TranslateTransform(point);

                switch (side)
                {
                    case DockPosition.Left:
                        {
                            point = panel.Bounds.MiddleLeft;
                            break;
                        }
                    case DockPosition.Right:
                        {
                            point = panel.Bounds.MiddleRight;
                            break;
                        }

                    case DockPosition.Top:
                        {
                            point = panel.Bounds.MiddleTop;
                            break;
                        }
                    case DockPosition.Bottom:
                        {
                            point = panel.Bounds.MiddleBottom;
                            break;
                        }
                    default:
                        {
                            point = PointF.Empty;
                            break;
                        }
                }


                var textRect = RectangleF.FromCenter(
                point, new SizeF(KeySize, KeySize));

                var panelKey = GraphicsPath.GetRoundRect(
                    textRect, Radii);

                e.Graphics.FillPath(bgColor, panelKey);

                e.Graphics.DrawCenteredText(textRect, shortcut.ToString(), TS.Style.Text, DROP_SIZE);
            }

            e.Graphics.DrawPath(border, panel);

  

            // Must run before RestoreTransform. The inverse then still includes the canvas
            // translation, which maps the pointer into the same coordinates as the panel path.
            var localPoint = e.Graphics.CurrentTransform.Inverse().TransformPoint(MouseLocation);
            e.Graphics.RestoreTransform();

            var overColor = TS.Style.HighlightBorder;
            overColor.Ab = 80;



            // The highlight fill re-applies the canvas translation because the earlier transform
            // was already restored.
            if (panel.FillContains(localPoint) || Pressed == shortcut)
            {
                using (e.Graphics.SaveTransformState())
                {
                    e.Graphics.TranslateTransform(bounds.TopLeft);
                    e.Graphics.FillPath(overColor, panel);
                }



                var host = side switch
                {
                    DockPosition.Right => Instance.Right,
                    DockPosition.Left => Instance.Left,
                    DockPosition.Bottom => Instance.Bottom,
                    DockPosition.Top => Instance.Top,
                    _ => null,
                };

                if (host?.Child is BandContainer bandContainer)
                {
                    PaintOverBandContainer(host, bandContainer, e, side);
                }
            }
        }

        /// <summary>
        /// Any mouse move clears the keyboard choice, so the pointer takes over highlighting from a
        /// pressed letter.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (MouseLocation.Distance(e.Location) < 2)
            {
                Invalidate(true);
            }

            MouseLocation = e.Location;
            Pressed = default;
        }

        /// <summary>
        /// Last of A, D, S or W pressed, or default for none. It is compared against each side's
        /// shortcut when painting.
        /// </summary>
        private Keys Pressed { get; set; }


        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Only the four side letters are kept. Any other key clears the choice and is left
            // unhandled.
            Pressed = e.KeyData switch
            {
                Keys.A or Keys.D or Keys.S or Keys.W => e.KeyData,
                _ => default,
            };
  

            if (Pressed != default)
            {
                e.Handled = true;
                Invalidate(true);
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            MouseLocation = new PointF(-1, -1);
        }

        /// <summary>
        /// Outlines every band cell of the host with all four edge paths. Passing 1000 as the inset
        /// makes GetOffsetSize clamp to half the smaller side, so the lines meet inside the cell.
        /// For a 200 by 60 cell the inset becomes 30, and the top path runs (0,0) → (30,30) →
        /// (170,30) → (200,0).
        /// </summary>
        private void PaintOverBandContainer(FlexiContainer host, BandContainer bandContainer, PaintEventArgs e, DockPosition side)
        {
            var overColor = Colors.CadetBlue;
            overColor.Ab = 200;

            Spaces.Remove(side);
            Spaces.Add(side, host.Bounds);

            var borderColor = TS.Style.HighlightBorder;
            var border = new Pen(borderColor, 2);

            foreach (var band in bandContainer.Children.OfType<LongBand>())
            {
                foreach (var cell in band.Children.OfType<BandCell>())
                {
                    var realRect = host.RectangleToScreen(cell.Bounds);
                    var bounds = RectangleFromScreen(realRect);
                    using (e.Graphics.SaveTransformState())
                    {
                        e.Graphics.TranslateTransform(bounds.TopLeft);

                        DockPosition[] sides =
                        {
                            DockPosition.Left, DockPosition.Right,
                            DockPosition.Top, DockPosition.Bottom
                        };

                        foreach (var panelSide in sides)
                        {
                            var panel = GetPath(bounds, panelSide, 1000);
                            e.Graphics.DrawPath(border, panel);
                        }
                    }
                }
            }
        }
    }
}
