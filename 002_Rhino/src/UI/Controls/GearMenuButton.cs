using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Shows a button with a small arrow pop out button to reveal a menu
  /// </summary>
  class GearMenuButton : Button
  {
    static Rhino.Resources.ResourceCache<Eto.Drawing.Icon, Eto.Drawing.Size> Icons => Rhino.Resources.Assets.Rhino.Eto.Icons;
    public GearMenuButton()
    {
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
        Style = "mac-popup-gear";
      else
      {
        ImagePosition = ButtonImagePosition.Left;
        Image = Icons.TryGet(ResourceIds.IcoGearHotIco, new Size(16, 16));
        Text = "˅";
        Width = 32;
      }
    }
    protected override void OnClick(EventArgs e)
    {
      base.OnClick(e);
      // Opens the menu just below the button; nothing happens if Menu is unset.
      Menu?.Show(this, new PointF(0, Height));
    }


    public ContextMenu Menu { get; set; }
  }
}
