/*
 * A Drawable that skips painting when the clip rectangle is empty or zero, and otherwise defers to
 * the base Drawable painting.
 */
#pragma warning disable 1591

using Eto.Forms;

using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
  internal sealed class GradientBackground : Drawable
  {
    private static IToolbarSettings TS => Rhino.UI.Internal.TabPanels.ToolbarSettings.Instance;

    protected override void OnPaint(PaintEventArgs e)
    {
      if (e.ClipRectangle.IsEmpty)
        return;

      if (e.ClipRectangle.IsZero)
        return;

      base.OnPaint(e);
    }
  }
}
