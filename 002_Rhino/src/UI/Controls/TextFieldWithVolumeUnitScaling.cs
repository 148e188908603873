/*
 * Builds the volume field editor: a button that hands object selection to the view model, a
 * preview of the format string, and a panel where the selected object's volume is computed in a
 * chosen unit system. The panel is visible only while ShowUnitScaledResult is true. One handler,
 * updateResult, runs when the units change and when the allow-open-objects checkbox changes. It
 * pushes an evaluation context for the document and selected object, asks TextFields.Volume for
 * the value, stores it on the view model and shows it rounded. The handler uses the vm argument,
 * while the button reads the DataContext at click time.
 */
using System;
using System.Globalization;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Runtime;
using Rhino.UI.ViewModels;

namespace Rhino.UI.Controls
{
    class TextFieldWithVolumeUnitScaling : StackLayout
    {
        public TextFieldWithVolumeUnitScaling(TextFieldViewModel vm)
        {
            // With no view model the control stays empty: no children are added and no handlers
            // are attached.
            if (vm == null)
                return;

            var lblPreview = new Label { TextAlignment = TextAlignment.Left };
            lblPreview.TextBinding.BindDataContext((TextFieldViewModel m) => m.FormatString, DualBindingMode.TwoWay);
            var btnSelect = new Button { Text = Localization.LocalizeString("Select Object", 444) };

            btnSelect.Click += (sender, e) =>
            {
                // The cast throws if the data context is not a TextFieldViewModel at click time.
                var model = (TextFieldViewModel)DataContext;
                model.SelectObjectButtonClicked(this);
            };

            Spacing = 5;
            Items.Add(btnSelect);
            Items.Add(new Label { Text = Localization.LocalizeString("Evaluated result:", 440), TextAlignment = TextAlignment.Left });
            Items.Add(new Panel { Content = lblPreview, Padding = new Padding(10) });

            // Volume Section
            var pnlVolume = new Panel { Padding = 10 };
            pnlVolume.BindDataContext(c => c.Visible, (TextFieldViewModel m) => m.ShowUnitScaledResult, DualBindingMode.TwoWay);

            // Placeholder text, shown until updateResult first writes a value.
            var lbl_result_value = new Label { Text = "0.00", VerticalAlignment=VerticalAlignment.Center, TextAlignment = TextAlignment.Left };
            var dd_units = new UnitSystemDropDown(false, false);

            dd_units.BindDataContext((dd) => dd.SelectedIndex, (TextFieldViewModel m) => m.SelectedUnitListIndex, DualBindingMode.TwoWay, default(int), default(int));

            EventHandler<EventArgs> updateResult = (sender, args) =>
            {
                try
                {
                    // The context is pushed before the empty-id check. The finally block's
                    // PopContext therefore balances it on the early return and also if Volume
                    // throws.
                    TextFields.PushContext(vm.Doc, vm.SelectedObject, null, null);
                    if (vm.SelectedObjectId == Guid.Empty)
                    {
                        // With no object selected the stored result is set to zero, but the label
                        // keeps its previous text.
                        vm.SelectedObjectFunctionResultInDocUnits = 0;
                        return;
                    }
                    // Volume receives every argument as a string: the object id, the selected unit
                    // value and the flag as "True" or "False". Its result is converted to double.
                    var res_val = Convert.ToDouble(
                        TextFields.Volume(vm.SelectedObjectId.ToString(), dd_units.SelectedValue.ToString(), vm.AllowOpenObjects.ToString()));
                    // The view model keeps the unrounded value; only the label text is rounded.
                    vm.SelectedObjectFunctionResultInDocUnits = res_val;
                    // Example: 12.3456789 is shown as 12.345679, always with a period as the
                    // decimal separator.
                    lbl_result_value.Text = Math.Round(res_val, 6).ToString(CultureInfo.InvariantCulture);
                }
                finally
                {
                    TextFields.PopContext();
                }
            };

            // The handler is only attached to change events, not run here, so the label keeps 0.00
            // until a unit or checkbox change.
            dd_units.SelectedIndexChanged += updateResult;

            var chkbox_allow_openobj = new CheckBox() 
            { 
                Text = Localization.LocalizeString("Allow open objects", 800),
                ThreeState = false
            };

            chkbox_allow_openobj.BindDataContext((chkbox) => chkbox.Checked, (TextFieldViewModel m) => m.AllowOpenObjects, DualBindingMode.TwoWay, default(bool?), default(bool?));

            // The checkbox re-evaluates through the same handler as the units.
            chkbox_allow_openobj.CheckedChanged += updateResult;

            var tablayout_inner = new TableLayout {Spacing = new Size(8, 8) };
            tablayout_inner.Rows.Add(new TableRow(new TableCell(chkbox_allow_openobj, false)));

            var tablayout_column = new TableLayout { Spacing = new Size(8, 8) };
            tablayout_column.Rows.Add(new TableRow(new TableCell(new Label { Text = Localization.LocalizeString("Model Space Units:", 837), VerticalAlignment = VerticalAlignment.Center, TextAlignment = TextAlignment.Left }, false),
                new TableCell(dd_units, false)));
            tablayout_column.Rows.Add(new TableRow(new TableCell(new Label { Text = Localization.LocalizeString("Result:", 406), VerticalAlignment = VerticalAlignment.Center, TextAlignment = TextAlignment.Left }, false),
                new TableCell(lbl_result_value, false)));

            var tablayout_outercolumn = new TableLayout { Spacing = new Size(8, 8) };
            // Casting a layout to TableCell nests it, so the checkbox row sits above the
            // two-column grid of units and result.
            tablayout_outercolumn.Rows.Add(new TableRow((TableCell)tablayout_inner));
            tablayout_outercolumn.Rows.Add(new TableRow((TableCell)tablayout_column));

            pnlVolume.Content = tablayout_outercolumn;
            Items.Add(pnlVolume);
        }
    }
}
