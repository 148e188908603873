/*
 * A square button, one tab height on each side, drawn as a filled circle with a translucent hover
 * fill. A click opens a GearMenu for its container and the dock position.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanelForms;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.Extensions;

namespace Rhino.UI.Internal.TabPanels.Flex;

class GearSettingsButton : InteractiveFlexControl
{
  public ContainerData? Container => Data as ContainerData;
  public GearSettingsButton(FlexControl parent, ContainerData container, FlexiContainer flexi) : base(parent, flexi)
  {
    DataModel = DataNodeViewModel.NodeToModel(container, null);
    Sizing = new FSize(FDimension.Fixed(Settings.Tabs.TabHeight), FDimension.Fixed(Settings.Tabs.TabHeight));
  }
  protected override void OnPaint(PaintEventArgs e)
  {
    var bounds = e.ClipRectangle;
    if (MouseIsOver)
    {
      var hover = Settings.Style.HoverBackground;
      hover.Ab = 120;
      e.Graphics.FillRectangle(hover, bounds);
    }

    bounds = e.ClipRectangle;
    // The circle is inset 7 from the clip rectangle, so a 32-square clip gives an 18-wide dot.
    bounds.Inset(7);
    e.Graphics.FillEllipse(Settings.Style.Text.GetBrush(), bounds);
  }
  public override bool OnClick(MouseEventArgs e)
  {
    if (Host == null) return false;

    // The ?? binds before ?:, so a null Data or a failed TryGetParent gives
    // RhinoWorkspacePosition.None. Otherwise the dock site's Position is passed to the menu.
    var position = Data?.TryGetParent<OrientatedDockSite>(out var dockSite) ?? false ? dockSite.Position : RhinoWorkspacePosition.None;
    new GearMenu(Host.Instance, Container, position).Show();
    return false;
  }

  protected override bool CreateChildren() => false;
}
