/*
 * Builds the radial dimension property panel on DimensionV9Panel, laid out like the older panel
 * but bound to RadialDimensionV9ViewModel. The constructor inserts a horizontal alignment selector
 * into the text area. It then adds expanders for leader arrows and for radial text placement, and
 * registers each expander's table in DialogSectionTables. The arrow size box writes to
 * RadialDimension objects when it loses focus, through an AnnotationV9ViewModel data context,
 * while the other controls exchange values only through bindings. When the panel is not hosted in
 * a panel, the numeric box gets the fixed dialog width.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.UI.Annotations;
using Rhino.UI.ViewModels;
using System;

namespace Rhino.UI.Controls
{
  class RadialDimensionV9Panel : DimensionV9Panel
  {
    public RadialDimensionV9Panel(bool inPanel)
      : base(true, true, false, false, false, inPanel)
    {
      // Change the style of the buttons 
      var alignment_button = new SegmentedButton
      {
        Items =
        {
          CreateButtonSegmentedItem(ToggleButtonType.AlignLeft),
          CreateButtonSegmentedItem(ToggleButtonType.AlignCenter),
          CreateButtonSegmentedItem(ToggleButtonType.AlignRight),
          new ButtonSegmentedItem { Text = Localization.LocalizeString("Auto", 758), },
        },
        SelectionMode = SegmentedSelectionMode.Single,
        Style = "nofocusnoborder",
      };
      // Indices 0 to 2 are left, center and right, and 3 is Auto; HorizontalAlignmentIndex
      // receives the raw index, so item order must not change.
      alignment_button.BindDataContext((SegmentedButton c) => c.SelectedIndex, (RadialDimensionV9ViewModel m) => m.HorizontalAlignmentIndex);

      var alignment_button_container = new EmphasizedBorderControl<SegmentedButton>(alignment_button);
      alignment_button_container.BindDataContext(c => c.Emphasize, (RadialDimensionV9ViewModel m) => m.HorizontalAlignmentIsOverridden);

      m_eto_controls.Add(alignment_button_container);

      var second_text_area_row = new TableRow();
      second_text_area_row.Cells.Add(alignment_button_container);
      // The empty second cell absorbs the spare width so the buttons keep their natural size.
      second_text_area_row.Cells.Add(null);

      // Change the layout of the second text area
      var second_text_area_container = new TableLayout();
      second_text_area_container.Rows.Add(new TableLayout(new TableRow(second_text_area_row)));
      // Placed three rows before the end of the base layout, for example at index 4 when there are
      // seven rows; fewer than three rows gives a negative index and Insert throws.
      TextAreaLayout.Rows.Insert(TextAreaLayout.Rows.Count - 3, second_text_area_container);

      #region Leader arrows related
      var arrowhead_label = NewEmphasizedLabel(Localization.LocalizeString("Arrowhead", 140));
      arrowhead_label.BindDataContext(e => e.Emphasize, (RadialDimensionV9ViewModel m) => m.ArrowheadTypeIsOverridden);

      var arrowhead_dropdown = new DropDown();
      arrowhead_dropdown.BindDataContext(e => e.DataStore, (RadialDimensionV9ViewModel m) => m.ArrowListItems);
      // String-named binding: renaming the view-model property silently breaks it.
      arrowhead_dropdown.SelectedKeyBinding.BindDataContext("ArrowheadType");

      var user_arrow_dropdown = new DropDown();
      user_arrow_dropdown.BindDataContext(e => e.DataStore, (RadialDimensionV9ViewModel m) => m.ArrowBlockNames);
      user_arrow_dropdown.SelectedValueBinding.BindDataContext("UserArrow");
      // Enabled only for the user-arrow arrowhead type.
      user_arrow_dropdown.BindDataContext(e => e.Enabled, (RadialDimensionV9ViewModel m) => m.ArrowheadTypeIsUserArrow);

      var arrow_size_label = NewEmphasizedLabel(Localization.LocalizeString("Arrow size", 141));
      arrow_size_label.BindDataContext(e => e.Emphasize, (RadialDimensionV9ViewModel m) => m.ArrowSizeIsOverridden);
      var arrow_size = new NumericUpDownWithUnitParsing(true);
      controlsToAlign.Add(arrow_size);

      // Commits LeaderArrowSize with EpsilonEquals as the equality test when focus leaves the box;
      // a DataContext of another type makes the null-conditional skip the commit.
      arrow_size.LostFocus += (s, e) =>
      {
        (DataContext as AnnotationV9ViewModel)?.CommitProperty(
          (RadialDimension a) => a.LeaderArrowSize,
          Annotations.Functions.EpsilonEquals,
          Localization.LocalizeString("Leader Arrow Size property change", 239));
      };

      // Only the dialog layout fixes the width; inside a panel the box keeps its default sizing.
      if (!m_in_panel)
        arrow_size.Width = DialogNumericWidth;

      arrow_size.DecimalPlaces = 3;
      arrow_size.Increment = 0.1;
      arrow_size.AlternateText = AnnotationV9ViewModel.VariesString;
      arrow_size.MinValue = 0;
      arrow_size.BindDataContext(c => c.HideAlternateTextWhenValueChanges, (RadialDimensionV9ViewModel m) => m.ArrowSizeIsInvalid);
      arrow_size.BindDataContext(c => c.Value, (RadialDimensionV9ViewModel m) => m.ArrowSize);

      var arrowhead_layout = new TableLayout
      {
        Spacing = new Size(5, 5),
        Padding = new Padding(0),
        Rows =
          {
            new TableRow(tc(arrowhead_label), tc(arrowhead_dropdown)),
            new TableRow(tc(arrow_size_label), NumericCell(arrow_size))
          }
      };
      // Registered so the base class can treat this table as a dialog section.
      DialogSectionTables.Add(arrowhead_layout);

      var arrowhead_expander = NewEmphasizedExpander(Localization.LocalizeString("Leader arrows", 144), null, arrowhead_layout);
      arrowhead_expander.BindDataContext(e => e.Emphasize, (RadialDimensionV9ViewModel m) => m.ArrowsIsOverridden);
      ExpanderTableLayout.Rows.Add(arrowhead_expander);
      #endregion Arrowhead

      #region the radial dimension text options
      var horizontal_to_view = new EmphasizedCheckBox { Text = Localization.LocalizeString("Horizontal to view", 76) };
      horizontal_to_view.BindDataContext(e => e.Emphasize, (RadialDimensionV9ViewModel m) => m.HorizontalToViewIsOverridden);
      horizontal_to_view.BindDataContext(e => e.Checked, (RadialDimensionV9ViewModel m) => m.HorizontalToView);

      var text_location = new DropDown();
      text_location.BindDataContext(e => e.DataStore, (RadialDimensionV9ViewModel m) => m.TextLocations);
      text_location.SelectedValueBinding.BindDataContext("TextLocation");
      // Both dropdowns hang on one flag, so location and angle are enabled together.
      text_location.BindDataContext(e => e.Enabled, (RadialDimensionV9ViewModel m) => m.TextLocationAndTextAngleTypeTakeEffect);

      var text_angle = new DropDown();
      text_angle.BindDataContext(e => e.DataStore, (RadialDimensionV9ViewModel m) => m.TextAngleTypes);
      text_angle.SelectedValueBinding.BindDataContext("TextAngleType");
      text_angle.BindDataContext(e => e.Enabled, (RadialDimensionV9ViewModel m) => m.TextLocationAndTextAngleTypeTakeEffect);

      var dt_layout = new TableLayout
      {
        Spacing = new Size(5, 5),
        Padding = new Padding(0),
        Rows =
          {
            new TableRow(tc(new Label()), tc(text_location)),
            new TableRow(tc(new Label()), tc(text_angle)),
            new TableRow(tc(new Label()), tc(horizontal_to_view)),
            null
          }
      };
      // Registered like the arrow table so the base class handles both sections alike.
      DialogSectionTables.Add(dt_layout);

      var radial_text_expander = NewEmphasizedExpander(Localization.LocalizeString("Radial dimension text", 77), null, dt_layout);
      radial_text_expander.BindDataContext(e => e.Emphasize, (RadialDimensionV9ViewModel m) => m.DimensionTextIsOverridden);

      ExpanderTableLayout.Rows.Add(radial_text_expander);
      #endregion

      // Editor text alignment follows EtoHorizontalAlignment on the same view model the alignment
      // buttons edit.
      this.BindEditorTextAlignment((RadialDimensionV9ViewModel m) => m.EtoHorizontalAlignment);
    }
  }
}
