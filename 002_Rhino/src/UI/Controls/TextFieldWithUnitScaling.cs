/*
 * Builds a vertical stack for area and curve-length fields: a select button, the evaluated format
 * string, and a panel that shows the picked object's value in a chosen unit system. Everything
 * except the drop-down handler binds to the data context. The drop-down handler instead works on
 * the view model passed to the constructor: it computes the value through TextFields inside a
 * pushed context and writes it back to that view model.
 */
using System;
using System.Globalization;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.ViewModels;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Area and curve-length field options: a select button, the evaluated expression and, once an
  /// object is picked, its value in a chosen unit system. Same layout as the volume section without
  /// the open-objects choice.
  /// </summary>
  class TextFieldWithUnitScaling : StackLayout
  {
    public TextFieldWithUnitScaling(TextFieldViewModel vm)
    {
      // With a null view model the panel stays empty.
      if (vm == null)
        return;

      var lblPreview = new Label { TextAlignment = TextAlignment.Left };
      // Shows the view model's FormatString as the evaluated result.
      lblPreview.TextBinding.BindDataContext((TextFieldViewModel m) => m.FormatString, DualBindingMode.TwoWay);

      var btnSelect = new Button { Text = Localization.LocalizeString("Select Object", 444) };
      // Reads DataContext at click time, so the button follows a data context that was replaced
      // after construction.
      btnSelect.Click += (sender, e) => ((TextFieldViewModel)DataContext).SelectObjectButtonClicked(this);

      Spacing = 5;
      Items.Add(btnSelect);
      Items.Add(new Label { Text = Localization.LocalizeString("Evaluated result:", 440), TextAlignment = TextAlignment.Left });
      Items.Add(new Panel { Content = lblPreview, Padding = new Padding(10) });

      var pnlUnits = new Panel { Padding = 10 };
      // The unit panel is hidden while ShowUnitScaledResult is false.
      pnlUnits.BindDataContext(c => c.Visible, (TextFieldViewModel m) => m.ShowUnitScaledResult, DualBindingMode.TwoWay);

      var lbl_result_value = new Label { Text = "0.00", VerticalAlignment = VerticalAlignment.Center, TextAlignment = TextAlignment.Left };
      var dd_units = new UnitSystemDropDown(false, false);
      dd_units.BindDataContext((dd) => dd.SelectedIndex, (TextFieldViewModel m) => m.SelectedUnitListIndex, DualBindingMode.TwoWay, default(int), default(int));
      // The value is recomputed only when the unit selection changes, not when the selected object
      // changes.
      dd_units.SelectedIndexChanged += (sender, args) =>
      {
        try
        {
          // The push sits inside the try, so the finally block pops it on every path, including
          // the early return for an empty id.
          TextFields.PushContext(vm.Doc, vm.SelectedObject, null, null);
          if (vm.SelectedObjectId == Guid.Empty)
          {
            // With no object picked, the stored result becomes 0 but the label keeps its last
            // text.
            vm.SelectedObjectFunctionResultInDocUnits = 0;
            return;
          }
          var id = vm.SelectedObjectId.ToString();
          var units = dd_units.SelectedValue.ToString();
          // Only CurveLength calls TextFields.CurveLength; every other field type goes to
          // TextFields.Area.
          var res_val = Convert.ToDouble(vm.SelectedFieldType == TextFieldType.CurveLength ? TextFields.CurveLength(id, units) : TextFields.Area(id, units));
          vm.SelectedObjectFunctionResultInDocUnits = res_val;
          // The displayed value is rounded to six places with invariant formatting, so 12.3456789
          // shows as "12.345679" in every locale.
          lbl_result_value.Text = Math.Round(res_val, 6).ToString(CultureInfo.InvariantCulture);
        }
        finally
        {
          TextFields.PopContext();
        }
      };

      var tablayout_column = new TableLayout { Spacing = new Size(8, 8) };
      tablayout_column.Rows.Add(new TableRow(new TableCell(new Label { Text = Localization.LocalizeString("Model Space Units:", 837), VerticalAlignment = VerticalAlignment.Center, TextAlignment = TextAlignment.Left }, false),
          new TableCell(dd_units, false)));
      tablayout_column.Rows.Add(new TableRow(new TableCell(new Label { Text = Localization.LocalizeString("Result:", 406), VerticalAlignment = VerticalAlignment.Center, TextAlignment = TextAlignment.Left }, false),
          new TableCell(lbl_result_value, false)));
      pnlUnits.Content = tablayout_column;
      Items.Add(pnlUnits);
    }
  }
}
