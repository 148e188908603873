/*
 * Paints a panel backdrop as a horizontal gradient, from the style's dark colour on the left to
 * its light colour on the right.
 */
using Eto.Forms;
using Eto.Drawing;
using Rhino.UI.Internal.Extensions;

namespace Rhino.UI.Internal.TabPanels.TabPanelDialogs.Controls;

/// <summary>
/// Background for each panel
/// </summary>
internal sealed class GradientBackground : Drawable
{
    private static ToolbarSettings TS => ToolbarSettings.Instance;

    protected override void OnPaint(PaintEventArgs e)
    {
        // Empty or zero clip rectangles return early, so nothing is drawn when there is nothing to
        // repaint.
        if (e.ClipRectangle.IsEmpty)
        {
            return;
        }

        if (e.ClipRectangle.IsZero)
        {
            return;
        }

        base.OnPaint(e);
        var dark = TS.Style.BackgroundDark;
        var light = TS.Style.BackgroundLight;
        // The gradient spans the clip rectangle, not the whole control, so each repainted area
        // gets its own full dark-to-light sweep.
        var brush = new LinearGradientBrush(dark, light, e.ClipRectangle.MiddleLeft, e.ClipRectangle.MiddleRight);
        e.Graphics.FillRectangle(brush, e.ClipRectangle);
    }
}
