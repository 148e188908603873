/*
 * Draws a small cascade marker in a fixed 15×15 cell. It is a right triangle whose right angle
 * sits at the bottom-right corner. When the mouse is away, a 5-unit gray triangle is drawn. On
 * hover it grows to fill the whole 15-unit cell in the style's background and highlight colors.
 */
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using static Rhino.UI.Internal.Extensions.GraphicsExtensions;

namespace Rhino.UI.Internal.TabPanels.Flex;

internal class CascadeTriangle : InteractiveFlexControl
{
	private ToolbarItem Item { get; }
	private ToolBarLink Link => Item.Link;
	public override bool ShowCustomToolTip() => true;
	/// <summary>
	/// Triangle paths are cached per size in a static dictionary shared by all instances, so each
	/// size is built only once.
	/// </summary>
	private static Dictionary<int, GraphicsPath> TrianglePaths { get; } = new Dictionary<int, GraphicsPath>();

	public CascadeTriangle(ToolbarIconControl parent, ToolbarItem item, FlexiContainer flexi)
		: base(parent, flexi)
	{
		Sizing = FSize.Fixed(15, 15);
		Item = item;
	}

	public override Option<Cursor> GetCursor() => Cursors.Pointer;

	protected override bool CreateChildren() => false;

	protected override void OnPaint(PaintEventArgs e)
	{
		var shape = MouseIsOver
			? GetTrianglePath(15)
			: GetTrianglePath(5);

		var fill = MouseIsOver
			? Settings.Style.Background
			: Colors.Gray;

		var stroke = MouseIsOver
			? Settings.Style.HighlightBorder
			: Colors.SlateGray;

		e.Graphics.FillPath(fill.GetBrush(), shape);
		e.Graphics.DrawPath(stroke.GetPen(1.0f), shape);
	}

	public override bool OnClick(MouseEventArgs e)
	{
		if (Host == null)
			return false;

		if (!Host.Options.AllowActions)
			return false;

		if (!Item.Link.TryGetToolbar(out var toolbar))
			return false;

		return false;
	}

	private static GraphicsPath GetTrianglePath(int size = 8)
	{
		if (!TrianglePaths.TryGetValue(size, out var path) || path == null)
		{
			path = new GraphicsPath();
			// The points (size,size), (0,size) and (size,0) give a triangle whose hypotenuse runs
			// from bottom-left to top-right.
			path.MoveTo(size, size);
			path.LineTo(new PointF(0, size));
			path.LineTo(new PointF(size, 0));
			path.CloseFigure();

			TrianglePaths.Add(size, path);
		}

		return path;
	}
}
