/*
 * Builds an Eto panel for editing text annotation settings: font, height, mask, margins, layout
 * scaling, bold and italic, alignment and the text itself. Each control is bound to a property of
 * the TextViewModel expected as the panel's DataContext, so the panel keeps no state of its own
 * and the view model is the single source for every value shown. The text fields and import
 * buttons cast DataContext to TextViewModel when clicked, so it must be a TextViewModel by then.
 * Controls are grouped into a settings table, a scaling check box, a button bar and a text area,
 * stacked vertically.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.UI.ViewModels;
using Rhino.Geometry;
using Eto.Forms;
using Eto.Drawing;
using Rhino.UI;
using Rhino.DocObjects;

namespace Rhino.UI.Controls
{
  public class TextPanel : Panel
  {
    /// <summary>
    /// Point size for the font shown in the text entry area. The view model font is converted at
    /// this fixed size, so the editor does not grow or shrink with TextHeight.
    /// </summary>
    const float FONT_SIZE = 10f;

    public TextPanel(bool addVaries)
    {
      var fontListItems = Eto.Drawing.Fonts.AvailableFontFamilies
        .Select(family => family.Name).ToList();
      fontListItems.Sort();
      if (addVaries)
        fontListItems.Add(TextViewModel.VariesString);

      // Items are font families sorted by name, and each item's key is its family name.
      // SelectedKey is bound two-way to FontFaceName, so a face name must match a family name
      // exactly for the drop-down to show a selection.
      DropDown font_list = new DropDown
      {
        DataStore = Fonts.AvailableFontFamilies.OrderBy((FontFamily r) => r.Name),
        ItemKeyBinding = Binding.Delegate((FontFamily m) => m.Name)
      };

      font_list.BindDataContext((DropDown c) => c.SelectedKey, (TextViewModel m) => m.FontFaceName, DualBindingMode.TwoWay);

      var height_up_down = new NumericUpDown
      {
        DecimalPlaces = 4,
        Increment = 0.10f,
      };
      // unable to use BindDataContext because the value and text can become
      // unbound, need to use LostFocus to update the view model.
      height_up_down.ValueBinding.WhenLostFocus().BindDataContext((TextViewModel m) => m.TextHeight, DualBindingMode.TwoWay);
      // The value binding only pushes on lost focus, so Enter forces an immediate push to the view
      // model. Marking the event handled keeps Enter from being processed further by the control
      // or dialog.
      height_up_down.KeyDown += (sender, e) => { // Enter key binding
        if (e.KeyData == Keys.Enter) {
          height_up_down.UpdateBindings(BindingUpdateMode.Source);
          e.Handled = true;
        }
      };

      var mask_type = new DropDown();
      // The items come from MaskTypeList, cast to IEnumerable<object> to fit DataStore.
      // SelectedIndex is bound separately, so SelectedMaskTypeIndex is a position in that list.
      mask_type.BindDataContext((DropDown c) => c.DataStore, (TextViewModel m) => (IEnumerable<object>)m.MaskTypeList, DualBindingMode.TwoWay);
      mask_type.BindDataContext((DropDown c) => c.SelectedIndex, (TextViewModel m) => m.SelectedMaskTypeIndex, DualBindingMode.TwoWay);

      var mask_color = new ColorPicker();
      mask_color.BindDataContext((ColorPicker c) => c.Value, (TextViewModel m) => m.EtoMaskColor, DualBindingMode.TwoWay);
      // Visibility follows EnableMarginColorControls, which is separate from EnableMarginControls.
      // The colour picker can therefore be hidden or shown independently of the offset and margin
      // label.
      mask_color.BindDataContext((ColorPicker c) => c.Visible, (TextViewModel m) => m.EnableMarginColorControls);

      var mask_offset = new NumericUpDown
      {
        DecimalPlaces = 4,
        Increment = 0.10f,
      };
      // unable to use BindDataContext because the value and text can become
      // unbound, need to use LostFocus to update the view model.
      mask_offset.ValueBinding.WhenLostFocus().BindDataContext((TextViewModel m) => m.MaskOffset, DualBindingMode.TwoWay);
      // The offset box, the margin label and the unit label all use EnableMarginControls, so the
      // margin row appears or hides as one.
      mask_offset.BindDataContext((NumericUpDown c) => c.Visible, (TextViewModel m) => m.EnableMarginControls);

      var marginLabel = new Label
      {
        Text = Rhino.UI.Localization.LocalizeString("Margins", 162)
      };
      marginLabel.BindDataContext((Label c) => c.Visible, (TextViewModel m) => m.EnableMarginControls);

      var height_unit_label = new Label();
      // Shows the unit system after the margin offset, and hides with the rest of the margin row.
      height_unit_label.BindDataContext((Label c) => c.Text, (TextViewModel m) => m.TextHeightUnitSystem);
      height_unit_label.BindDataContext((Label c) => c.Visible, (TextViewModel m) => m.EnableMarginControls);

      var annotativeControlsLabel = new Label();
      // Shows the same unit text beside the height box. It has no visibility binding, so it stays
      // visible when the margin row is hidden.
      annotativeControlsLabel.BindDataContext((Label c) => c.Text, (TextViewModel m) => m.TextHeightUnitSystem);

      var annotativeControl = new CheckBox
      {
        Text = Rhino.UI.Localization.LocalizeString("Layout Scaling", 163)
      };
      annotativeControl.BindDataContext((CheckBox c) => c.Checked, (TextViewModel m) => m.AnnotativeScalingEnabled);

      // Each row pairs a caption with its controls. The font cell is created with scaling on, so
      // the drop-down takes the spare width.
      var text_controls_layout = new TableLayout
      {
        Spacing = new Size(5, 5),
        Rows =
        {
          new TableRow(new Label { Text = Rhino.UI.Localization.LocalizeString("Font", 164)}, new TableCell(font_list, true)),
          new TableRow(new Label { Text = Rhino.UI.Localization.LocalizeString("Height", 165)}, height_up_down, annotativeControlsLabel),
          new TableRow{Cells = {new Label { Text = Rhino.UI.Localization.LocalizeString("Mask", 166)}, mask_type, mask_color}},
          new TableRow(marginLabel, mask_offset, height_unit_label)
        }
      };

      var bold_button = new ImageToggleButton
      {
        ToolTip = Rhino.UI.Localization.LocalizeString("Bold", 167),
        Image = Eto.Drawing.Bitmap.FromResource("Rhino.UI.Resources.bold-r.png")
      };
      bold_button.BindDataContext((ImageToggleButton c) => c.Checked, (TextViewModel m) => m.Bold);

      var italic_button = new ImageToggleButton
      {
        ToolTip = Rhino.UI.Localization.LocalizeString("Italic", 168),
        Image = Eto.Drawing.Bitmap.FromResource("Rhino.UI.Resources.italic-r.png")
      };
      italic_button.BindDataContext((ImageToggleButton c) => c.Checked, (TextViewModel m) => m.Italic);

      var left_align_button = new ImageToggleButton
      {
        ToolTip = Rhino.UI.Localization.LocalizeString("Left align text", 169),
        Image = Eto.Drawing.Bitmap.FromResource("Rhino.UI.Resources.align_left-r.png")
      };
      // ToBool(Left) makes the button checked only while HorizontalAlignment equals Left, and
      // checking it writes Left back. The three horizontal buttons share one property and so act
      // as a choice among Left, Center and Right. The others clear only when the view model
      // reports the change.
      left_align_button.BindDataContext((ImageToggleButton c) => c.Checked,
        Binding.Property((TextViewModel m) => m.HorizontalAlignment).ToBool(Rhino.Geometry.TextJustification.Left), DualBindingMode.TwoWay);

      var center_align_button = new ImageToggleButton
      {
        ToolTip = Rhino.UI.Localization.LocalizeString("Center align text", 170),
        Image = Eto.Drawing.Bitmap.FromResource("Rhino.UI.Resources.align_center-r.png")
      };
      center_align_button.BindDataContext((ImageToggleButton c) => c.Checked,
        Binding.Property((TextViewModel m) => m.HorizontalAlignment).ToBool(Rhino.Geometry.TextJustification.Center), DualBindingMode.TwoWay);

      var right_align_button = new ImageToggleButton
      {
        ToolTip = Rhino.UI.Localization.LocalizeString("Right align text", 171),
        Image = Eto.Drawing.Bitmap.FromResource("Rhino.UI.Resources.align_right-r.png")
      };
      right_align_button.BindDataContext((ImageToggleButton c) => c.Checked,
        Binding.Property((TextViewModel m) => m.HorizontalAlignment).ToBool(Rhino.Geometry.TextJustification.Right), DualBindingMode.TwoWay);

      var top_align_button = new ImageToggleButton
      {
        ToolTip = Rhino.UI.Localization.LocalizeString("Top align text", 172),
        Image = Eto.Drawing.Bitmap.FromResource("Rhino.UI.Resources.align_top-r.png")
      };
      // Same scheme as the horizontal buttons, applied to VerticalAlignment with Top, Middle and
      // Bottom.
      top_align_button.BindDataContext((ImageToggleButton c) => c.Checked,
        Binding.Property((TextViewModel m) => m.VerticalAlignment).ToBool(Rhino.Geometry.TextJustification.Top), DualBindingMode.TwoWay);

      var middle_align_button = new ImageToggleButton
      {
        ToolTip = Rhino.UI.Localization.LocalizeString("Middle align text", 173),
        Image = Eto.Drawing.Bitmap.FromResource("Rhino.UI.Resources.align_middle-r.png")
      };
      middle_align_button.BindDataContext((ImageToggleButton c) => c.Checked,
        Binding.Property((TextViewModel m) => m.VerticalAlignment).ToBool(Rhino.Geometry.TextJustification.Middle), DualBindingMode.TwoWay);

     var bottom_align_button = new ImageToggleButton
      {
        ToolTip = Rhino.UI.Localization.LocalizeString("Bottom align text", 174),
        Image = Eto.Drawing.Bitmap.FromResource("Rhino.UI.Resources.align_bottom-r.png")
      };
      bottom_align_button.BindDataContext((ImageToggleButton c) => c.Checked,
        Binding.Property((TextViewModel m) => m.VerticalAlignment).ToBool(Rhino.Geometry.TextJustification.Bottom), DualBindingMode.TwoWay);

      var _text_fields = new ImageButton
      {
        ToolTip = Rhino.UI.Localization.LocalizeString("Text fields", 175),
        Image = Eto.Drawing.Bitmap.FromResource("Rhino.UI.Resources.text_field-r.png")
      };
      // Passes this panel to the view model along with the call. The cast throws if DataContext is
      // not a TextViewModel.
      _text_fields.Click += (sender, e) => {
        ((TextViewModel)DataContext).ShowTextFieldsForm(this);
      };

      var _importTextFiele = new ImageButton
      {
        ToolTip = Rhino.UI.Localization.LocalizeString("Import text file", 176),
        Image = Eto.Drawing.Bitmap.FromResource("Rhino.UI.Resources.FileOpen-r.png"),
        Size = new Size(22, 22)
      };
      // Delegates the whole import to the view model. The cast has the same requirement on
      // DataContext as the text fields button.
      _importTextFiele.Click += (sender, e) => {
        ((TextViewModel)DataContext).ImportTextFile();
      };

      // One row of buttons with dividers between the style, horizontal, vertical and field groups.
      // The trailing null adds an empty cell after the last button.
      var text_format_layout = new TableLayout
      {
        Spacing = new Size(2, 2),
        Rows =
        {
          new TableRow(
            bold_button, italic_button, new Divider(),
            left_align_button, center_align_button, right_align_button, new Divider(),
            top_align_button, middle_align_button, bottom_align_button,
            new Divider(), _text_fields, _importTextFiele, null)
        }
      };

      var text_entry = new TextArea{
        SpellCheck = true
      };
      
      text_entry.BindDataContext((TextArea c) => c.Text, (TextViewModel m) => m.Text, DualBindingMode.TwoWay);
      // The view model font is converted with ToEto at FONT_SIZE. Face and style can follow the
      // model while the on-screen size stays fixed.
      text_entry.BindDataContext((TextArea c) => c.Font, Binding.Property((TextViewModel m) => m.Font).Convert(r => r.ToEto(FONT_SIZE)), DualBindingMode.TwoWay);
      // One-way from the model, so the editor mirrors the chosen horizontal alignment but cannot
      // change it.
      text_entry.BindDataContext((TextArea c) => c.TextAlignment, (TextViewModel m) => m.EtoTextAlignment);
      // OneWayToSource sends the caret selection into SelectedTextRange as a nullable Range<int>.
      // The view model can read what is selected, but it never moves the selection.
      text_entry.BindDataContext((TextArea c) => (Range<int>?)c.Selection, (TextViewModel m) => m.SelectedTextRange, DualBindingMode.OneWayToSource);
      text_entry.Focus();


      // Only the text entry row has ScaleHeight, so when the panel is resized all extra height
      // goes to the text area.
      Content = new TableLayout
      {
        Spacing = new Size(5, 5),
        Rows =
        {
          text_controls_layout,
          annotativeControl,
          text_format_layout,
          new TableRow{Cells = { text_entry }, ScaleHeight = true}
        }
      };
    }
  }
}
