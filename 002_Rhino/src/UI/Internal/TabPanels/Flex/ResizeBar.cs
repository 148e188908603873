/*
 * Defines a thin flex control used as a bar between panels. Its thickness is fixed across the
 * layout direction and it stretches along the other axis. It fills its clip rectangle with a solid
 * brush and has no children.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.Extensions;

namespace Rhino.UI.Internal.TabPanels.Flex;

internal class ResizeBar : FlexControl
{
    public ResizeBar(FlexControl parent, FLayoutDirection layoutDirection) : base(parent)
    {
	    // Horizontal layouts give a 4-wide strip whose height grows with weight 1 up to
	    // int.MaxValue. Vertical layouts swap the two axes. Any other direction gets a zero size.
	    Sizing = layoutDirection switch
	    {
		    FLayoutDirection.LeftToRight or FLayoutDirection.RightToLeft => new FSize(FDimension.Fixed(4), FDimension.Grow(1, int.MaxValue)),
		    FLayoutDirection.TopToBottom or FLayoutDirection.BottomToTop => new FSize(FDimension.Grow(1, int.MaxValue), FDimension.Fixed(4)),
		    _ => FSize.Fixed(0, 0)
	    };
    }

    protected override void OnPaint(PaintEventArgs e)
    {
	    e.Graphics.FillRectangle(Eto.Drawing.Colors.Red.GetBrush(), e.ClipRectangle);
    }

    protected override bool CreateChildren()
    {
	    // Creates no child controls and reports success.
	    return true;
    }
}
