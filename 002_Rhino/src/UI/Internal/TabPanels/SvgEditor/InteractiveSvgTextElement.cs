/*
 * Wraps an SText so it can be drawn and moved. Scale does nothing, and the single grip has no drag
 * handler. The bounds are estimated from the font size and the character count, and Render draws
 * the string into that estimated box.
 */
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

internal class InteractiveSvgTextElement : InteractiveSvgElement
{
	public SText Text => (SText)Element;

	public override StrokeLineCap StrokeLineCap
	{
		get => Element.StrokeLineCap;
		set { /*no op*/}
	}
	
	public override StrokeLineJoin StrokeLineJoin
	{
		get => Element.StrokeLineJoin;
		set { /*no op*/}
	}
	
	internal InteractiveSvgTextElement(SText element) : base(element) { }

	internal override RectangleF GetBoundingBox()
	{
		// Each character is assumed to be one font size wide, and Y is taken as the baseline, so
		// the box sits above it. Example: 12 pt "abc" gives 36 by 12 with its top at Y-12.
		var size = (float)Text.FontSize.GetValueInPoints()*Text.Text.Length;
		var height = (float)Text.FontSize.GetValueInPoints();
		return new RectangleF((float)Text.X, (float)Text.Y - height, size, height);
	}
	
	internal override void Render(Graphics g, Pen pen, Brush brush, float scale = 1)
	{
		if (string.IsNullOrEmpty(Text.Text))
			return;
		
		var font = GetFont((float)Text.FontSize.GetValueInPoints());
		var bounds = GetBoundingBox();
		// No wrapping or trimming is applied, so glyphs can run past the estimated box.
		g.DrawText(font, brush, bounds, Text.Text, FormattedTextWrapMode.None, FormattedTextAlignment.Left, FormattedTextTrimming.None);
	}

	private Font GetFont(float size = 10)
	{
		// Monospace maps to Courier and Serif to Georgia; every other family falls back to Arial.
		return Text.Family switch
		{
			SvgFontFamily.Monospace => new Font("Courier", size),
			SvgFontFamily.Serif => new Font("Georgia", size),
			_ => new Font("Arial", size),
		};
	}
	
	internal override void RenderOverlays(Graphics g, Pen pen, Brush brush, bool multiSelect)
	{
	}
	
	internal override void Translate(PointF from, PointF to)
	{
		var xDiff = to.X - from.X;
		var yDiff = to.Y - from.Y;
		var text = Text;
		text.X += xDiff;
		text.Y += yDiff;
		Element = text;
	}
	
	/// <summary>
	/// Left empty, so scaling leaves the text's position and font size unchanged.
	/// </summary>
	internal override void Scale(PointF origin, Size oldSize, Size newSize)
	{
	}
	
	internal override List<InteractiveSvgGrip> GenerateGrips()
	{
		var bounds = GetBoundingBox();
		return new List<InteractiveSvgGrip>
		{
			new InteractiveSvgGrip(new PointF((float)bounds.X, (float)bounds.Y), this, null, SvgGripSelectState.UnSelected)
		};
	}
	
	public override string ToString() => "InteractiveText";
}
