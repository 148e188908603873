/*
 * Wraps an SPolyline as a shape that can be drawn and edited. Its points are converted to floats
 * to build the bounds and the drawing path. Move, scale and grip drags each build a new point
 * list, assign it to the polyline's Points and reassign Element. Dragging a vertex grip calls
 * ModifyPolyline, which moves each point that lies within 0.8 of the drag start. Scale also
 * rebuilds Grips from the moved points.
 */
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

internal class InteractiveSvgPolylineElement : InteractiveSvgElement, ISvgIsValid
{
	internal bool IsClosed => Polyline.IsClosed;
	public SPolyline Polyline => (SPolyline)Element;
	
	internal InteractiveSvgPolylineElement(SPolyline element) : base(element)
	{
		GenerateGrips();
	}

	internal override RectangleF GetBoundingBox()
	{
		var points = Polyline.Points.Select(p => new PointF((float)p.X, (float)p.Y)).ToList();
		// Min and Max throw InvalidOperationException when the point list is empty; IsValid only
		// accepts two or more points.
		var minX = points.Min(p => p.X);
		var minY = points.Min(p => p.Y);
		var maxX = points.Max(p => p.X);
		var maxY = points.Max(p => p.Y);
		return new RectangleF(minX, minY, maxX - minX, maxY - minY);
	}
	
	private GraphicsPath GetGraphicsPath()
	{
		var path = new GraphicsPath();
		var points = Polyline.Points.Select(p => new PointF((float)p.X, (float)p.Y)).ToList();
		// For a closed polyline, the last stored point is dropped and CloseFigure draws the
		// segment back to the first point instead.
		if (IsClosed) points.RemoveAt(points.Count - 1);
		path.AddLines(points);
		if (IsClosed) path.CloseFigure();
		return path;
	}
	
	internal override void Render(Graphics g, Pen pen, Brush brush, float scale = 1f)
	{
		var path = GetGraphicsPath();
		// The wider selection stroke is drawn before the fill and the normal stroke, so only the
		// part that extends past the outline stays visible as a halo.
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

		if (!Selected || !Visible || multiSelect)
			return;

		var path = GetGraphicsPath();
		g.DrawPath(SvgStyles.Instance.SvgEditDash, path);
	}
	
	internal override void Translate(PointF from, PointF to)
	{
		var xDiff = to.X - from.X;
		var yDiff = to.Y - from.Y;
		var polyline = Polyline;
		var points = new List<SPoint>(polyline.Points);
		for (var i = 0; i < points.Count; i++)
		{
			var point = points[i];
			point.X += xDiff;
			point.Y += yDiff;
			points[i] = point;
		}
		polyline.Points = points;
		Element = polyline;
	}
	
	internal override void Scale(PointF origin, Size oldSize, Size newSize)
	{
		// Only the width ratio is used, so scaling is uniform. Example: origin (10,10), point
		// (20,30), width 100 to 150 gives scale 1.5, and the point moves to (25,40).
		var scale = (double)newSize.Width / oldSize.Width;
		var element = Polyline;
		var polyline = Polyline;
		var points = new List<SPoint>(polyline.Points);
		for (var i = 0; i < points.Count; i++)
		{
			var point = points[i];
			// Points are scaled about the origin parameter, like the rectangle's Scale.
			point.X = origin.X + (point.X - origin.X) * scale;
			point.Y = origin.Y + (point.Y - origin.Y) * scale;
			points[i] = point;
		}
		polyline.Points = points;
		// The stroke width grows or shrinks by the same factor as the geometry.
		element.StrokeWidth *= scale;
		Element = element;
		Grips = GenerateGrips();
	}
	
	internal override List<InteractiveSvgGrip> GenerateGrips()
	{
		var grips = new List<InteractiveSvgGrip>(Polyline.Points.Count);
		// Starting at index 1 on closed polylines skips the first stored point. For example, four
		// stored points yield three grips.
		for (var i = IsClosed ? 1 : 0; i < Polyline.Points.Count; i++)
		{
			var point = Polyline.Points[i];
			var grip = new InteractiveSvgGrip(new PointF((float)point.X, (float)point.Y), this, ModifyPolyline, SvgGripSelectState.UnSelected);
			grips.Add(grip);
		}
		return grips;
	}
	
	private void ModifyPolyline(PointF from, PointF to, Keys modifiers = Keys.None)
	{
		var xDiff = to.X - from.X;
		var yDiff = to.Y - from.Y;
		var polyline = Polyline;
		var newPolyLine = new List<SPoint>(Polyline.Points.Count);
		var reversed = Polyline.Points.AsEnumerable().Reverse().ToList();
		for (var i = 0; i < reversed.Count; i++)
		{
			var point = reversed[i];
			// Walking the points in reverse, a match moves unless an already visited point
			// coincides with it within 0.8. A closed polyline's original first point always moves.
			// For closed A,B,C,A, dragging A visits A,C,B,A and moves both copies, so the figure
			// stays closed.
			if (point.Equals(from, .8))
			{
				//if point is in the list and not the closing point
				if (reversed.GetRange(0, i).Contains(point, new SPointComparer(.8f)) && !(IsClosed && i == Polyline.Points.Count - 1))
				{
					newPolyLine.Add(point);
					continue;
				}
				var newPoint = point;
				newPoint.X += xDiff;
				newPoint.Y += yDiff;
				newPolyLine.Add(newPoint);
				continue;
			}
			newPolyLine.Add(point);
		}
		// Reversing again restores the original point order.
		polyline.Points = newPolyLine.AsEnumerable().Reverse().ToList();
		Element = polyline;
	}

	public bool IsValid()
	{
		return Polyline.Points.Count > 1;
	}

	public override string ToString() => "InteractivePolyline";
}
