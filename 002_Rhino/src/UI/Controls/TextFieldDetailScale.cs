/*
 * Lays out the detail scale field editor as table rows, with every control bound to the
 * TextFieldViewModel data context. The rows hold a button that starts detail object selection and
 * a label showing the format string. Below them are a list of scale formats, a check box for using
 * the detail's attribute name and a label with the formatted scale.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.ViewModels;

namespace Rhino.UI.Controls
{
  internal class TextFieldDetailScale : TableLayout
  {
    public TextFieldDetailScale()
    {
      Spacing = new Size(8, 8);

      Button button = new Button
      {
        Text = Localization.LocalizeString("Select Detail Object", 393),
      };

      // DataContext is cast directly when the button is clicked, and this control is passed to the
      // view model's selection handler.
      button.Click += (sender, e) =>
      {
        var vm = (TextFieldViewModel)DataContext;
        vm.SelectObjectButtonClicked(this);
      };

      Label formatted_output_title = new Label
      {
        VerticalAlignment = VerticalAlignment.Center,
        TextAlignment = TextAlignment.Left
      };

      formatted_output_title.TextBinding.BindDataContext((TextFieldViewModel m) => m.FormatString);

      Rows.Add(new TableLayout(
        new TableRow(
          new TableCell(
            TableLayout.AutoSized(button, centered: true),
            false),
          new TableCell(
            formatted_output_title,
            false))
        )
      { Spacing = new Size(8, 8) });

      // A row holding a null cell leaves a blank gap above the separator.
      Rows.Add(new TableRow(new TableCell(null, false)));
      Rows.Add(new TableRow(new TableCell(new LabelSeparator
      {
        Text = Localization.LocalizeString("Select detail scale formatting", 394)
      })));

      ListBox list_box = new ListBox();
      Label detail_scale_label = new Label
      {
        TextAlignment = TextAlignment.Left
      };
      detail_scale_label.BindDataContext(c => c.Text, (TextFieldViewModel m) => m.DetailScaleFormattedString);

      list_box.BindDataContext(c => c.DataStore, (TextFieldViewModel m) => m.DetailScaleList);
      list_box.BindDataContext(c => c.SelectedIndex, (TextFieldViewModel m) => m.DetailScaleListSelectedIndex);

      CheckBox use_detail_name_checkbox = new CheckBox
      {
        Text = Localization.LocalizeString("Use detail attribute name", 395)
      };

      use_detail_name_checkbox.BindDataContext(c => c.Checked, (TextFieldViewModel m) => m.UseDetailName);

      // ScaleHeight gives this row the table's spare height, so the scale list grows with the
      // container while the check box and result rows keep their natural size.
      Rows.Add(new TableRow(new TableCell(list_box)) { ScaleHeight = true });
      Rows.Add(new TableRow(new TableCell(use_detail_name_checkbox)));
      Rows.Add(new TableRow(new TableCell(detail_scale_label)));
    }
  }
}
