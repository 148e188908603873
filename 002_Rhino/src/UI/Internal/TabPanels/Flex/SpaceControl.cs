/*
 * Empty spacer that takes the size given at construction, paints nothing and never creates
 * children.
 */
using Eto.Drawing;
using Eto.Forms;

using Rhino.UI.Internal.TabPanels.IO;

namespace Rhino.UI.Internal.TabPanels.Flex
{
  internal class SpaceControl : FlexControl
  {
    public SpaceControl(FlexControl parent, FSize size, FlexiContainer flexi) : base(parent, flexi)
    {
      Sizing = size;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
    }

    protected override bool CreateChildren()
    {
      return false;
    }
  }
}
