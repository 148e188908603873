/*
 * Lets the user pick a layer from a drop-down whose entries and selected index are bound to the
 * view model's layer names and selected layer index. The view model's format string is shown under
 * an evaluated-result caption.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.ViewModels;

namespace Rhino.UI.Controls
{
  internal class TextFieldLayerName : StackLayout
  {
    public TextFieldLayerName()
    {
      Label result_text_block = new Label
      {
        VerticalAlignment = VerticalAlignment.Center,
        TextAlignment = TextAlignment.Left
      };

      result_text_block.TextBinding.BindDataContext((TextFieldViewModel m) => m.FormatString);

      Spacing = 5;
      HorizontalContentAlignment = HorizontalAlignment.Stretch;

      Items.Add(new StackLayout
      {
        Orientation = Orientation.Horizontal,
        Spacing = 5
      });

      DropDown dd = new DropDown();
      dd.BindDataContext(c => c.DataStore, (TextFieldViewModel m) => m.LayerNames);
      dd.BindDataContext(c => c.SelectedIndex, (TextFieldViewModel m) => m.SelectedLayerNameIndex);

      // The localized separator serves as the heading for the layer drop-down.
      Items.Add(new LabelSeparator
      {
        Text = Localization.LocalizeString("Select layer", 392)
      });
      Items.Add(dd);

      // An empty label adds a blank line between the drop-down and the result caption.
      Items.Add(new Label());
      Items.Add(new Label()
      {
        Text = Localization.LocalizeString("Evaluated result:", 440),
        TextAlignment = TextAlignment.Left
      });

      Items.Add(result_text_block);
    }
  }
}
