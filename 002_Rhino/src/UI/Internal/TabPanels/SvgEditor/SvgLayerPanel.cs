/*
 * Lays out the layer editor as a row of command buttons above an SvgLayerView that fills the
 * remaining space. Each button is the button form of a registered SvgCommands command, given the
 * icon size, the view's model and the view, and each is created disabled. Group and ungroup
 * buttons are added only when the options force native deserialization, and InitBindings does
 * nothing.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.SvgEditor.Data;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

/// <summary>
/// Describes a panel that contains the layer editor for the svg
/// </summary>
class SvgLayerPanel : SvgTabPanel
{
  private SvgLayerView LayerView { get; set; }

  private DynamicLayout LayerControls { get; set; }

  private Size IconSize { get; } = new Size(20, 20);

  internal SvgLayerPanel(SvgView view, SvgViewOptions options) : base(view, options) { }

  protected override void InitLayout(SvgView view, SvgViewOptions options)
  {
    LayerControls = new DynamicLayout
    {
      Padding = 4,
      Spacing = new Size(8, 2),
    };

    // Passing false keeps the button row from stretching; the trailing AddSpace(true, true) takes
    // the leftover width so the buttons stay packed at the left.
    LayerControls.BeginHorizontal(false);

    var moveUp = SvgCommands.RegisteredCommands.BringForward.GetButtonRepresentation(
      IconSize, view.Model, view);
    moveUp.Enabled = false;
    LayerControls.Add(moveUp);

    var moveDown = SvgCommands.RegisteredCommands.SendBackward.GetButtonRepresentation(
      IconSize, view.Model, view);
    moveDown.Enabled = false;
    LayerControls.Add(moveDown);

    var delete = SvgCommands.RegisteredCommands.DeleteSelected.GetButtonRepresentation(
      IconSize, view.Model, view);
    delete.Enabled = false;
    LayerControls.Add(delete);

    if (options.ForceNativeDeserialization())
    {
      var group = SvgCommands.RegisteredCommands.GroupSelected.GetButtonRepresentation(
        IconSize, view.Model, view);
      group.Enabled = false;
      LayerControls.Add(group);

      var unGroup = SvgCommands.RegisteredCommands.UnGroupSelected.GetButtonRepresentation(
        IconSize, view.Model, view);
      unGroup.Enabled = false;
      LayerControls.Add(unGroup);
    }

    var duplicate = SvgCommands.RegisteredCommands.Duplicate.GetButtonRepresentation(
      IconSize, view.Model, view);
    duplicate.Enabled = false;
    LayerControls.Add(duplicate);

    LayerControls.AddSpace(true, true);
    LayerControls.EndHorizontal();

    LayerView = new SvgLayerView(view);

    var layout = new DynamicLayout
    {
      Spacing = new Size(4, 4),
      Padding = 0,
    };

    layout.BeginVertical();
    // The toolbar stretches horizontally only, while the layer list takes the remaining width and
    // height.
    layout.Add(LayerControls, true, false);
    layout.Add(LayerView, true, true);
    layout.EndVertical();

    Content = layout;
  }

  protected override void InitBindings(SvgView view, SvgViewOptions options) { }
}
