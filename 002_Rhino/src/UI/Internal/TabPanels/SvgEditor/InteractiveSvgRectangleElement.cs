/*
 * Wraps an SRectangle as an editable shape with five grips. The top-left and bottom-right corners
 * resize, the top and right midpoints stretch one side, and the centre grip has no handler. Each
 * edit takes Rectangle, adjusts X, Y, Width and Height, and assigns the result back to Element.
 * ModifyWidth and ModifyHeight keep the size non-negative by flipping the rectangle across the
 * fixed edge when a drag passes it. Scale multiplies position, size, radii and stroke width by one
 * factor taken from the widths.
 */
using System.Collections.Generic;
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

internal class InteractiveSvgRectangleElement : InteractiveSvgElement
{
	private SRectangle Rectangle => (SRectangle)Element;

	public override StrokeLineCap StrokeLineCap
	{
		get => Element.StrokeLineCap;
		// The setter ignores assignments, so the cap is always read from the element.
		set
		{ /*no op*/
		}
	}
	
	internal InteractiveSvgRectangleElement(SRectangle element) : base(element)
	{
		GenerateGrips();
	}

	internal override RectangleF GetBoundingBox()
	{
		return new RectangleF((float)Rectangle.X, (float)Rectangle.Y, (float)Rectangle.Width, (float)Rectangle.Height);
	}
	
	internal override void Render(Graphics g, Pen pen, Brush brush, float scale = 1)
	{
		var rect = GetBoundingBox();
		// Only RX, converted at the render scale, sets the corner radius of the drawn path.
		var rounding = (float)Rectangle.RX.GetValueInPoints(scale);
		var path = GraphicsPath.GetRoundRect(rect, rounding);
		if (Selected)
		{
			var newSelectionStroke = StrokeWidth + GetRelativeSelectionStroke();
			var capSelect = GraphicsUtils.GetCap(StrokeLineCap);
			var joinSelect = GraphicsUtils.GetJoin(StrokeLineJoin);
			var selectColor = SvgStyles.Instance.SvgSelectPen(newSelectionStroke, capSelect, joinSelect);
			g.DrawPath(selectColor, path);
		}
		g.FillPath(brush, path);
		g.DrawPath(pen, path);
	}
	
	internal override void RenderOverlays(Graphics g, Pen pen, Brush brush, bool multiSelect)
	{
	    var rect = GetBoundingBox();
		
		if (!Selected)
			return;
	    
		// Indices 1, 2 and 3 are the top-middle, centre and right-middle grips in GenerateGrips
		// order. The dashes therefore join the top midpoint to the centre and the centre to the
		// right midpoint.
		if (Grips?.Count >= 4 && !multiSelect)
		{
			var topLeft = Grips[1].CurrentLocation;
			var topRight = Grips[2].CurrentLocation;
			var bottomRight = Grips[3].CurrentLocation;
			
			g.DrawLine(SvgStyles.Instance.SvgEditDash, topRight, bottomRight);
			g.DrawLine(SvgStyles.Instance.SvgEditDash, topLeft, topRight);
		}
	}
	
	internal override void Translate(PointF from, PointF to)
	{
		var xDiff = to.X - from.X;
		var yDiff = to.Y - from.Y;
		var rect = Rectangle;
		rect.X += xDiff;
		rect.Y += yDiff;
		Element = rect;
	}
	
	internal override void Scale(PointF origin, Size oldSize, Size newSize)
	{
		// Example: origin (0,0), X 10, Y 20, W 40, H 30, width 100 to 50 gives scale 0.5, which
		// yields X 5, Y 10, W 20, H 15. RX, RY and the stroke width are halved as well.
		var scale = (double)newSize.Width / oldSize.Width;
		var rect = Rectangle;
		rect.Width *= scale;
		rect.Height *= scale;
		rect.X = origin.X + (rect.X - origin.X) * scale;
		rect.Y = origin.Y + (rect.Y - origin.Y) * scale;
		rect.RX *= scale;
		rect.RY *= scale;
		rect.StrokeWidth *= scale;
		Element = rect;
		Grips = GenerateGrips();
	}

	internal override List<InteractiveSvgGrip> GenerateGrips()
	{
		var grips = new List<InteractiveSvgGrip>();
		var rect = Rectangle;
		// The grip order is fixed and RenderOverlays reads it by index: top-left, top middle,
		// centre (no handler), right middle, bottom-right.
		grips.Add(new InteractiveSvgGrip(new PointF((float)rect.X, (float)rect.Y), this, TopLeftScale, SvgGripSelectState.UnSelected));
		rect = Rectangle;
		grips.Add(new InteractiveSvgGrip(new PointF((float)rect.X + (float)rect.Width / 2, (float)rect.Y), this, TopStretch, SvgGripSelectState.UnSelected));
		rect = Rectangle;
		grips.Add(new InteractiveSvgGrip(new PointF((float)rect.X + (float)rect.Width / 2, (float)rect.Y + (float)rect.Height / 2), this, null, SvgGripSelectState.UnSelected));
		rect = Rectangle;
		grips.Add(new InteractiveSvgGrip(new PointF((float)rect.X + (float)rect.Width, (float)rect.Y + (float)rect.Height / 2), this, RightStretch, SvgGripSelectState.UnSelected));
		rect = Rectangle;
		grips.Add(new InteractiveSvgGrip(new PointF((float)rect.X + (float)rect.Width, (float)rect.Y + (float)rect.Height), this, GetBottomRightScale, SvgGripSelectState.UnSelected));
		return grips;
	}

	private void TopLeftScale(PointF from, PointF to, Keys modifiers = Keys.None)
	{
		// The corner moves by the drag while width and height shrink by the same amount, so the
		// bottom-right corner stays put. Example: X 10, Y 10, W 40, H 30, dragged by (5,2), gives
		// X 15, Y 12, W 35, H 28.
		var xMove = to.X - from.X;
		var yMove = to.Y - from.Y;
		var rect = Rectangle;
		rect.Y += yMove;
		rect.X += xMove;
		rect = ModifyWidth(rect, -xMove);
		rect = ModifyHeight(rect, -yMove);
		Element = rect;
	}
	
	private void RightStretch(PointF from, PointF to, Keys modifiers = Keys.None)
	{
		var xMove = to.X - from.X;
		var rect = Rectangle;
		rect = ModifyWidth(rect, xMove);
		Element = rect;
	}
	
	private void GetBottomRightScale(PointF from, PointF to, Keys modifiers = Keys.None)
	{
		var xMove = to.X - from.X;
		var yMove = to.Y - from.Y;
		var rect = Rectangle;
		rect = ModifyWidth(rect, xMove);
		rect = ModifyHeight(rect, yMove);
		Element = rect;
	}
	
	private void TopStretch(PointF from, PointF to, Keys modifiers = Keys.None)
	{
		var yMove = to.Y - from.Y;
		var rect = Rectangle;
		rect.Y += yMove;
		rect = ModifyHeight(rect, -yMove);
		Element = rect;
	}

	private static SRectangle ModifyHeight(SRectangle original, double yMove)
	{
		// Example: Y 10, H 20, yMove -30 gives tHeight -10, so H becomes 10 and Y becomes 0. The
		// box now lies on the other side of the fixed edge.
		if (original.Height + yMove < 0)
		{
			var tHeight = (double)(original.Height + yMove);
			original.Height = Math.Abs(tHeight);
			original.Y += tHeight;
			return original;
		}

		original.Height += yMove;
		return original;
	}
	
	private static SRectangle ModifyWidth(SRectangle original, double xMove)
	{
		// Same flip as ModifyHeight. Example: X 10, W 20, xMove -30 gives W 10 and X 0.
		if (original.Width + xMove < 0)
		{
			var tWidth = (double)(original.Width + xMove);
			original.Width = Math.Abs(tWidth);
			original.X += tWidth;
			return original;
		}

		original.Width += xMove;
		return original;
	}

	public override string ToString() => "InteractiveRectangle";
	
}
