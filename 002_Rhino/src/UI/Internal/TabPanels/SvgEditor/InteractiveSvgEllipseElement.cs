/*
 * Wraps an SEllipse so the SVG editor can draw, select, move, scale and resize it. Geometry comes
 * from the Ellipse cast of Element, and each edit builds an updated ellipse and assigns it back to
 * Element. Three grips sit at fixed indexes: top, centre and right. The top grip's delegate
 * changes RY, the right grip's changes RX, and RenderOverlays draws dashed radius lines between
 * them.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    internal class InteractiveSvgEllipseElement : InteractiveSvgElement
    {
        private SEllipse Ellipse => (SEllipse)Element;

        /// <summary>
        /// Assignments are discarded, so the cap and join always come from the wrapped ellipse.
        /// </summary>
        public override StrokeLineCap StrokeLineCap { get => Element.StrokeLineCap; set {; } }
        public override StrokeLineJoin StrokeLineJoin { get => Element.StrokeLineJoin; set {; } }

        internal InteractiveSvgEllipseElement(SEllipse element) : base(element)
        {
            GenerateGrips();
        }

        internal override RectangleF GetBoundingBox()
        {
            // A box of 2·RX by 2·RY around the centre; CX 50, CY 40, RX 20 and RY 10 give x 30, y
            // 30, 40 by 20.
            return new RectangleF((float)(Ellipse.CX - Ellipse.RX), (float)(Ellipse.CY - Ellipse.RY), (float)Ellipse.RX * 2, (float)Ellipse.RY * 2);
        }

        internal override void Render(Graphics g, Pen pen, Brush brush, float scale = 1)
        {
            RectangleF BoundBox = GetBoundingBox();
            if (Selected)
            {
                // Drawn before the fill and stroke, so only the wider outer edge stays visible as
                // the selection halo; a zero stroke width gives a 0.5-wide pen.
                float selectedStroke = (float)(double)StrokeWidth + GetRelativeSelectionStroke();
                PenLineCap cap = GraphicsUtils.GetCap(StrokeLineCap);
                PenLineJoin join = GraphicsUtils.GetJoin(StrokeLineJoin);
                Pen selectPen = SvgStyles.Instance.SvgSelectPen(selectedStroke, cap, join);
                g.DrawEllipse(selectPen, BoundBox);
            }
            g.FillEllipse(brush, BoundBox);
            g.DrawEllipse(pen, BoundBox);
        }

        internal override void RenderOverlays(Graphics g, Pen pen, Brush brush, bool multiSelect)
        {
            if (!Selected || !Visible || multiSelect)
            {
                return;
            }

            // Index 0 is top, 1 is centre and 2 is right, matching GenerateGrips.
            if (Grips?.Count >= 3 && !multiSelect)
            {
                PointF top = Grips[0].CurrentLocation;
                PointF center = Grips[1].CurrentLocation;
                PointF right = Grips[2].CurrentLocation;
                g.DrawLine(SvgStyles.Instance.SvgEditDash, center, right);
                g.DrawLine(SvgStyles.Instance.SvgEditDash, top, center);
            }
        }

        internal override void Translate(PointF from, PointF to)
        {
            // Moves only the centre; both radii stay the same.
            float deltaX = to.X - from.X;
            float deltaY = to.Y - from.Y;
            SEllipse newEllipse = Ellipse;
            newEllipse.CX += deltaX;
            newEllipse.CY += deltaY;
            Element = newEllipse;
        }

        internal override void Scale(PointF origin, Size oldSize, Size newSize)
        {
            // Both axes use the width ratio, so the ellipse keeps its aspect. An old width of 100
            // and a new width of 150 scale RX 20 and RY 10 to 30 and 15, and move the centre away
            // from origin by the same factor.
            double scaleX = (double)newSize.Width / (double)oldSize.Width;
            SEllipse newEllipse = Ellipse;
            newEllipse.CX = origin.X + (Ellipse.CX - origin.X) * scaleX;
            newEllipse.CY = origin.Y + (Ellipse.CY - origin.Y) * scaleX;
            newEllipse.RX *= scaleX;
            newEllipse.RY *= scaleX;
            newEllipse.StrokeWidth *= (NumericValue)scaleX;
            Element = newEllipse;
            // Grips store absolute points, so they are rebuilt from the scaled geometry.
            Grips = GenerateGrips();
        }

        internal override List<InteractiveSvgGrip> GenerateGrips()
        {
            List<InteractiveSvgGrip> grips = new List<InteractiveSvgGrip>();
            // The centre grip carries no modify delegate.
            grips.Add(new InteractiveSvgGrip(new PointF((float)Ellipse.CX, (float)(Ellipse.CY - Ellipse.RY)), this, EllipseStretchTop, SvgGripSelectState.UnSelected));
            grips.Add(new InteractiveSvgGrip(new PointF((float)(Ellipse.CX), (float)Ellipse.CY), this, null, SvgGripSelectState.UnSelected));
            grips.Add(new InteractiveSvgGrip(new PointF((float)(Ellipse.CX + Ellipse.RX), (float)Ellipse.CY), this, EllipseStretchRight, SvgGripSelectState.UnSelected));
            return grips;
        }

        /// <summary>
        /// Adds the horizontal drag to RX and makes a negative result positive, so RX 20 dragged by
        /// -30 becomes 10.
        /// </summary>
        private void EllipseStretchRight(PointF from, PointF to, Keys modifiers = Keys.None)
        {
            float deltaX = to.X - from.X;
            SEllipse newEllipse = Ellipse;
            if ((newEllipse.RX) + deltaX < 0)
            {
                double dist = (newEllipse.RX) + deltaX;
                newEllipse.RX = Math.Abs((double)dist);
            }
            else
            {
                newEllipse.RX += deltaX;
            }

            Element = newEllipse;
        }

        private void EllipseStretchTop(PointF from, PointF to, Keys modifiers = Keys.None)
        {
            // The subtraction is reversed because screen Y grows downward: dragging the top grip
            // up from 50 to 35 adds 15 to RY.
            float deltaY = from.Y - to.Y;
            SEllipse newEllipse = Ellipse;
            if ((newEllipse.RY) + deltaY < 0)
            {
                double dist = (newEllipse.RY) + deltaY;
                newEllipse.RY = Math.Abs((double)dist);
            }
            else
            {
                newEllipse.RY += deltaY;
            }

            Element = newEllipse;
        }

        public override string ToString()
        {
            return "InteractiveEllipse";
        }
    }
}
