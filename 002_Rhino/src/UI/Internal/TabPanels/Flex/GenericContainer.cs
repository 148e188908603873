/*
 * A plain grouping control, found by its ID, that creates no children itself. It paints an
 * optional background colour over the clip area.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal;
using Rhino.UI.Internal.TabPanels.Flex;

namespace Rhino.UI.Internal.TabPanels.Flex;

class GenericContainer : FlexControl
{
  public Color BackgroundColor { get; set; } = Colors.Transparent;

  public GenericContainer(FlexControl parent, FlexiContainer flexi) : base(parent, flexi) { }

  protected override bool CreateChildren() => false;
  protected override void OnPaint(PaintEventArgs e)
  {
    if (e.ClipRectangle.IsEmpty) return;
    // A fully transparent colour, which is the default, skips the fill entirely.
    if (BackgroundColor.Ab <= 0) return;
    e.Graphics.FillRectangle(BackgroundColor.GetBrush(), e.ClipRectangle);
  }

  public override string ToString() => string.Format(Localization.LocalizeString("GenericContainer - {0}", 4520), ID);
}
