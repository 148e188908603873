/*
 * An image-view button that shows a gear icon at the given square size and swaps in a hot variant
 * while the mouse is over it. Both icons are looked up once, at construction, from the Rhino asset
 * icons.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;

namespace Rhino.UI.TabPanels
{
  class TabPanelGearButton : ImageView
  {
    public TabPanelGearButton(int iconSize)
    {
      var iconDimmesions = new Size(iconSize, iconSize);
      _normalImage = Assets
                       .Rhino
                       .Eto
                       .Icons
                       .TryGet(ResourceIds.IcoGearIco, iconDimmesions);
      _hotImage = Assets
                       .Rhino
                       .Eto
                       .Icons
                       .TryGet(ResourceIds.IcoGearHotIco, iconDimmesions);

      Image = _normalImage;
    }

    Icon _hotImage;
    Icon _normalImage;

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      // The hot image is shown on enter and the normal image is restored on leave. The owner
      // attaches the click action through MouseDown.
      Image = _hotImage;
    }
    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      Image = _normalImage;
    }
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
    }
  }
}
