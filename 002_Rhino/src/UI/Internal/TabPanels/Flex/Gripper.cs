/*
 * Drag handle at the edge of a tab container. It shows a move cursor and paints a background, a
 * top border and staggered dots. When the layout is locked it is hidden and sized to zero.
 * Painting happens only for top or bottom tab sides; left and right sides draw nothing.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.Extensions;

namespace Rhino.UI.Internal.TabPanels.Flex;

class Gripper : InteractiveFlexControl
{
  private FlexExtensions.TabRenderSide TabSide { get; set; }
  public ContainerViewModel? Model => DataModel as ContainerViewModel;
  public ContainerData? Container => Model?.Container as ContainerData;

  public Gripper(ContainerViewModel model, FlexControl parent, FlexiContainer flexi) : base(parent, flexi)
  {
    DataModel = model;
    TabSide = Container.ResolveTabSide();
    Visible = !Settings.Tabs.LockLayout;

    // Unlocked, the gripper is a fixed 20 wide, with a Grow height built from TotalButtonSize.
    Sizing = Settings.Tabs.LockLayout ? new FSize(FDimension.Fixed(0), FDimension.Fixed(0)) : new FSize(FDimension.Fixed(20), FDimension.Grow(Settings.Buttons.TotalButtonSize));
  }

  public override bool OnClick(MouseEventArgs e) => false;
  public override Option<Cursor> GetCursor() => new Some<Cursor>(Cursors.Move);
  protected override void OnPaint(PaintEventArgs e)
  {
    switch (TabSide)
    {
      case FlexExtensions.TabRenderSide.Top:
      case FlexExtensions.TabRenderSide.Bottom:
        PaintHorizontal(e);
        break;
    }
  }
  private void PaintHorizontal(PaintEventArgs e)
  {
    var bounds = new RectangleF(0, 0, Sizing.WidthValue, Sizing.HeightValue);

    e.Graphics.FillRectangle(Settings.Style.Background.GetBrush(), bounds);
    // The border line stops half a tab radius short of the right edge.
    e.Graphics.DrawLine(Settings.Style.Border.GetPen(1), bounds.TopLeft, new(bounds.Right - (Settings.Tabs.TabRadius / 2), bounds.Top));

    if (Settings.Tabs.LockLayout == false)
      using(e.Graphics.SaveTransformState())
      {
        // Rotating by -90 degrees about the centre turns the horizontal dot rows from
        // GripperDrawing into vertical ones.
        var rot = Matrix.FromRotationAt(-90, bounds.Center);
        e.Graphics.MultiplyTransform(rot);
        // Draw dots 
        GripperDrawing.DrawDots(bounds, e);
      }
  }

  protected override bool CreateChildren() => false;
}
