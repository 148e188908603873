/*
 * Wraps an SCircle so the SVG editor can draw, select, move, scale and resize it. Geometry is read
 * through the Circle cast of the inherited Element, and each edit builds an updated circle from it
 * and assigns it back to Element. GenerateGrips places three handles at fixed indexes: top, centre
 * and right. RenderOverlays reads them by position, and the top and right grips carry the
 * CircleStretchTop and CircleStretchRight delegates that change the radius when dragged. Scale
 * also rebuilds the grips from the new geometry.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    internal class InteractiveSvgCircleElement : InteractiveSvgElement
    {
        private SCircle Circle => (SCircle)Element;

        /// <summary>
        /// Assignments are discarded, so the cap and join always come from the wrapped circle.
        /// </summary>
        public override StrokeLineCap StrokeLineCap { get => Element.StrokeLineCap; set {; } }
        public override StrokeLineJoin StrokeLineJoin { get => Element.StrokeLineJoin; set {; } }

        internal InteractiveSvgCircleElement(SCircle element) : base(element)
        {
            GenerateGrips();
        }

        /// <summary>
        /// A square of side 2r around the centre; for CX 50, CY 40 and r 10 this is x 40, y 30, 20
        /// by 20.
        /// </summary>
        internal override RectangleF GetBoundingBox()
        {
            return new RectangleF((float)(Circle.CX - Circle.Radius), (float)(Circle.CY - Circle.Radius), (float)Circle.Radius * 2, (float)Circle.Radius * 2);
        }

        internal override void Render(Graphics g, Pen pen, Brush brush, float scale = 1)
        {
            RectangleF BoundBox = GetBoundingBox();
            // The selection pen is wider than the stroke and is drawn first, so the fill and
            // normal stroke drawn afterwards cover its inner part and leave a halo; a stroke width
            // of 4 gives a 6-wide pen.
            if (Selected)
            {
                float stroke = (float)(double)StrokeWidth + GetRelativeSelectionStroke();
                PenLineCap cap = GraphicsUtils.GetCap(StrokeLineCap);
                PenLineJoin join = GraphicsUtils.GetJoin(StrokeLineJoin);
                Pen selectPen = SvgStyles.Instance.SvgSelectPen(stroke, cap, join);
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

            RectangleF BoundBox = GetBoundingBox();
            // Grip indexes 0, 1 and 2 are top, centre and right, as laid out by GenerateGrips; the
            // dashed lines show the vertical and horizontal radii.
            if (Grips?.Count >= 3 && !multiSelect)
            {
                PointF top = Grips[0].CurrentLocation;
                PointF center = Grips[1].CurrentLocation;
                PointF right = Grips[2].CurrentLocation;
                g.DrawLine(SvgStyles.Instance.SvgEditDash, center, right);
                g.DrawLine(SvgStyles.Instance.SvgEditDash, top, center);
            }
        }

        /// <summary>
        /// Moves only the centre by the drag delta and keeps the radius.
        /// </summary>
        internal override void Translate(PointF from, PointF to)
        {
            float deltaX = to.X - from.X;
            float deltaY = to.Y - from.Y;
            SCircle translated = Circle;
            translated.Radius = Circle.Radius;
            translated.CX += deltaX;
            translated.CY += deltaY;
            Element = translated;
        }

        /// <summary>
        /// Uses only the width ratio, since a circle has one radius, and scales the centre about
        /// origin by the same factor. With old width 100, new width 200 and origin (0,0), CX 30
        /// becomes 60, r 10 becomes 20, and the stroke width doubles.
        /// </summary>
        internal override void Scale(PointF origin, Size oldSize, Size newSize)
        {
            float scaleX = (float)newSize.Width / (float)oldSize.Width;
            SCircle newCircle = Circle;
            newCircle.Radius *= scaleX;
            newCircle.CX = origin.X + (Circle.CX - origin.X) * scaleX;
            newCircle.CY = origin.Y + (Circle.CY - origin.Y) * scaleX;
            newCircle.StrokeWidth *= (NumericValue)scaleX;
            Element = newCircle;
            // Grips hold absolute positions, so they are regenerated to follow the scaled
            // geometry.
            Grips = GenerateGrips();
        }

        internal override List<InteractiveSvgGrip> GenerateGrips()
        {
            List<InteractiveSvgGrip> grips = new List<InteractiveSvgGrip>();
            // Order matters: RenderOverlays reads index 0 as top, 1 as centre and 2 as right. The
            // centre grip has no modify delegate.
            grips.Add(new InteractiveSvgGrip(new PointF((float)Circle.CX, (float)(Circle.CY - Circle.Radius)), this, CircleStretchTop, SvgGripSelectState.UnSelected));
            grips.Add(new InteractiveSvgGrip(new PointF((float)(Circle.CX), (float)Circle.CY), this, null, SvgGripSelectState.UnSelected));
            grips.Add(new InteractiveSvgGrip(new PointF((float)(Circle.CX + Circle.Radius), (float)Circle.CY), this, CircleStretchRight, SvgGripSelectState.UnSelected));
            return grips;
        }

        /// <summary>
        /// Adds the horizontal drag to the radius. If the sum falls below zero its absolute value
        /// is used, so dragging past the centre still gives a positive radius: r 10 dragged by -15
        /// gives 5.
        /// </summary>
        private void CircleStretchRight(PointF from, PointF to, Keys modifiers = Keys.None)
        {
            float deltaX = to.X - from.X;
            SCircle newCircle = Circle;
            if ((newCircle.Radius) + deltaX < 0)
            {
                double dist = (newCircle.Radius) + deltaX;
                newCircle.Radius = Math.Abs((double)dist);
            }
            else
            {
                newCircle.Radius += deltaX;
            }

            Element = newCircle;
        }

        private void CircleStretchTop(PointF from, PointF to, Keys modifiers = Keys.None)
        {
            // The subtraction is reversed because screen Y grows downward: dragging up from y 50
            // to y 40 gives +10 and enlarges the radius.
            float deltaY = from.Y - to.Y;
            SCircle newCircle = Circle;
            if ((newCircle.Radius) + deltaY < 0)
            {
                double dist = (newCircle.Radius) + deltaY;
                newCircle.Radius = Math.Abs((double)dist);
            }

            else
            {
                newCircle.Radius += deltaY;
            }

            Element = newCircle;
        }
        public override string ToString()
        {
            return "InteractiveCircle";
        }
    }
}
