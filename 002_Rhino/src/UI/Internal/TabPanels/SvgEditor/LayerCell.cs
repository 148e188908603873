/*
 * Shows each row's InteractiveItem name in a left-aligned, character-wrapped label. Each created
 * cell gets a fresh label bound to Name, and OnConfigureCell points it at the current row's item.
 */
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

internal class LayerCell : CustomCell
{
  /// <summary>
  /// Holds only the most recently created label, because OnCreateCell replaces it for every new
  /// cell.
  /// </summary>
  public Label Label { get; set; } = null!;

  private void InitLayout()
  {
    Label = new()
    {
      VerticalAlignment = Eto.Forms.VerticalAlignment.Center,
      Height = 20,
      TextAlignment = TextAlignment.Left,
      Wrap = WrapMode.Character
    };
  }

  private void InitBindings()
  {
    Label.BindDataContext((Label l) => l.Text, (InteractiveItem item) => item.Name);
  }

  protected override Control OnCreateCell(CellEventArgs args)
  {
    InitLayout();
    InitBindings();

    return Label;
  }

  protected override void OnConfigureCell(CellEventArgs args, Control control)
  {
    control.DataContext = args.Item;
  }
}
