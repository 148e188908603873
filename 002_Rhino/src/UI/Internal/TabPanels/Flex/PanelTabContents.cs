/*
 * Hosts a panel tab's content area, built from either a panel item or a panel reference, spanning
 * full width and growing vertically.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.Extensions;

using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.Flex
{
  internal sealed class PanelTabContents : InteractiveFlexControl
  {
    public PanelViewModel Model => DataModel as PanelViewModel;
    public Option<PanelItem> Item => Option.Maybe(Model?.Panel);

    public PanelTabContents(PanelItem item, FlexControl parent, FlexiContainer flexi) : base(parent, flexi)
    {
      DataModel = new PanelViewModel(item);
      Sizing = new FSize(FDimension.Percentage(100), FDimension.Grow(20));

      // Always show contents above everything
      ZIndex = 10;
    }

    public PanelTabContents(ReferencedPanel panelRef, FlexControl parent, FlexiContainer flexi) : base(parent, flexi)
    {
      DataModel = new PanelViewModel(panelRef);
      Sizing = new FSize(FDimension.Percentage(100), FDimension.Grow(20));
      // Same layer as the item constructor, so both kinds of content stay above sibling controls.
      ZIndex = 10;
    }

    public override bool OnClick(MouseEventArgs e) => false;

    protected override void OnPaint(PaintEventArgs e)
    {
      // Fills only the clip rectangle with the background; clicks pass through and no children are
      // created here.
      e.Graphics.FillRectangle(
        Settings.Style.Background.GetBrush(),
        e.ClipRectangle);
    }

    protected override bool CreateChildren()
    {
      return false;
    }
  }
}
