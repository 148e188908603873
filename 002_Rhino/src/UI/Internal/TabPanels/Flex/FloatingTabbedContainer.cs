/*
 * Wraps a floating dock site as a control that ignores clicks and paints nothing. Its only child
 * is a TabbedControl for the site's container, built when the site holds one.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO.Helpers;


namespace Rhino.UI.Internal.TabPanels.Flex;

class FloatingTabbedContainer : InteractiveFlexControl
{
  public FloatingDataViewModel? Model => DataModel as FloatingDataViewModel;
  public FloatingDockSite? DockSite => Model?.Container;

  public FloatingTabbedContainer(FloatingDockSite data, FlexControl parent, FlexiContainer flexi) : base(parent, flexi)
  {
    DataModel = DataNodeViewModel.NodeToModel(data, null);
    Sizing = FSize.Grow(Settings.Buttons.TotalButtonSize);
  }

  public override bool OnClick(MouseEventArgs e) => false;

  protected override void OnPaint(PaintEventArgs e) { }

  protected override bool CreateChildren()
  {
    // Returns false when children already exist or the site's Child is not Some ContainerData.
    // Returns true after adding the single TabbedControl.
    if (Children.Count > 0) return false;
    if (DockSite.Child is not Some<ContainerData> container) return false;
    Add(new TabbedControl(container.Value, this, Host));
    return true;
  }
}
