/*
 * Draws the 20 px title strip of a toolbar container, spanning the full width. The name is read
 * once at construction and is not refreshed afterwards. While the layout is unlocked, the strip
 * shows gripper dots on the left and a move cursor. Once locked, both disappear.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using static Rhino.UI.Internal.Extensions.GraphicsExtensions;

namespace Rhino.UI.Internal.TabPanels.Flex;

internal class ContainerHandle : InteractiveFlexControl
{
	private string Name { get; }

	public ContainerHandle(FlexControl parent, IToolbarContainer value, FlexiContainer flexi)
		: base(parent, flexi)
	{
		Sizing = new FSize(FDimension.Percentage(100), FDimension.Fixed(20));
		Name = value.Name.GetText();
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		e.Graphics.FillRectangle(Settings.Style.DisabledBackground.GetBrush(), Bounds);

		var textRect = Bounds;
		// Keeps a 4 px margin before the text.
		textRect.Width -= 4;
		textRect.Left += 4;

		if (!Settings.Tabs.LockLayout)
		{
			var dotWidth = 20;
			// The dots occupy a 20 px strip at the left, and the text rectangle shifts right and
			// narrows by the same amount.
			GripperDrawing.DrawDots(new RectangleF(0, 0, dotWidth, Sizing.HeightValue), e);

			textRect.X += dotWidth;
			textRect.Width -= dotWidth;
		}

		e.Graphics.DrawCenteredText2(textRect, Name, Settings.Style.Text, 8);

		// The half-pixel offset makes the 1 px bottom border fall on a single pixel row.
		e.Graphics.DrawLine(
		                    Settings.Style.Border.GetPen(1),
		                    0,
		                    Sizing.HeightValue - 0.5f,
		                    Sizing.WidthValue,
		                    Sizing.HeightValue - 0.5f);
	}

	protected override bool CreateChildren() => false;

	public override Option<Cursor> GetCursor()
	{
		if (Settings.Tabs.LockLayout)
			return Cursors.Default;

		return Cursors.Move;
	}
}
