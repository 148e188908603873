/*
 * Builds the property panel for radial dimensions by extending the shared dimension panel layout
 * from its constructor. The constructor first adds a four-way horizontal alignment selector to the
 * text area. It then appends two expanders to the expander table, one for leader arrowheads and
 * one for radial text placement. Every control exchanges values with a RadialDimensionViewModel
 * through data-context bindings, so the panel only shows data once its DataContext is such a view
 * model. The arrow size box also commits its value to RadialDimension objects when it loses focus,
 * and labels and borders are emphasized when the matching view-model flag reports an override.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Geometry;
using Rhino.PlugIns;
using Rhino.UI.Annotations;
using Rhino.UI.ViewModels;
using System;

namespace Rhino.UI.Controls
{
  class RadialDimensionPanel : DimensionPanel
  {
    /// <summary>
    /// The base constructor runs before this body, so TextAreaLayout, ExpanderTableLayout and
    /// m_textarea already exist and the code below only extends them.
    /// </summary>
    public RadialDimensionPanel(bool inPanel)
      : base(true, true, false, false, false, inPanel, true)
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
      // Segment order matters: indices 0 to 2 are left, center and right, and 3 is Auto, and the
      // index is exchanged directly with HorizontalAlignmentIndex, so reordering the items changes
      // what each index means.
      alignment_button.BindDataContext((SegmentedButton c) => c.SelectedIndex, (RadialDimensionViewModel m) => m.HorizontalAlignmentIndex);

      var alignment_button_container = new EmphasizedBorderControl<SegmentedButton>(alignment_button);
      alignment_button_container.BindDataContext(c => c.Emphasize, (RadialDimensionViewModel m) => m.HorizontalAlignmentIsOverridden);

      // Registered in the base class's control list in addition to being placed in the layout
      // below.
      m_eto_controls.Add(alignment_button_container);

      var second_text_area_row = new TableRow();
      second_text_area_row.Cells.Add(alignment_button_container);
      // The empty second cell takes the spare width, so the segmented button keeps its natural
      // size.
      second_text_area_row.Cells.Add(null);

      // Change the layout of the second text area
      var second_text_area_container = new TableLayout();
      second_text_area_container.Rows.Add(new TableLayout(new TableRow(second_text_area_row)));
      // Inserted three rows before the end of the base text area layout; with five rows it lands
      // at index 2 and the last three rows move down, and with fewer than three rows the negative
      // index makes Insert throw.
      TextAreaLayout.Rows.Insert(TextAreaLayout.Rows.Count - 3, second_text_area_container);

      #region Leader arrows related
      var arrowhead_label = NewEmphasizedLabel(Localization.LocalizeString("Arrowhead", 140));
      arrowhead_label.BindDataContext(e => e.Emphasize, (RadialDimensionViewModel m) => m.ArrowheadTypeIsOverridden);

      var arrowhead_dropdown = new DropDown();
      arrowhead_dropdown.BindDataContext(e => e.DataStore, (RadialDimensionViewModel m) => m.ArrowListItems);
      // Bound by the property name string, so renaming ArrowheadType on the view model breaks this
      // binding without a compile error.
      arrowhead_dropdown.SelectedKeyBinding.BindDataContext("ArrowheadType");

      var user_arrow_dropdown = new DropDown();
      user_arrow_dropdown.BindDataContext(e => e.DataStore, (RadialDimensionViewModel m) => m.ArrowBlockNames);
      user_arrow_dropdown.SelectedValueBinding.BindDataContext("UserArrow");
      // The block-name list is enabled only while the arrowhead type is a user arrow, though its
      // selection stays bound either way.
      user_arrow_dropdown.BindDataContext(e => e.Enabled, (RadialDimensionViewModel m) => m.ArrowheadTypeIsUserArrow);

      var arrow_size_label = NewEmphasizedLabel(Localization.LocalizeString("Arrow size", 141));
      arrow_size_label.BindDataContext(e => e.Emphasize, (RadialDimensionViewModel m) => m.ArrowSizeIsOverridden);
      var arrow_size = new NumericUpDownWithUnitParsing(true);
      controlsToAlign.Add(arrow_size);
      // The size is committed on focus loss rather than on each edit, with EpsilonEquals supplied
      // as the equality test; if DataContext is not an AnnotationViewModel the null-conditional
      // skips the commit entirely.
      arrow_size.LostFocus += (s, e) =>
      {
        (DataContext as AnnotationViewModel)?.CommitProperty(
          (RadialDimension a) => a.LeaderArrowSize,
          Annotations.Functions.EpsilonEquals,
          Localization.LocalizeString("Leader Arrow Size property change", 239));
      };

      arrow_size.DecimalPlaces = 3;
      arrow_size.Increment = 0.1;
      arrow_size.AlternateText = AnnotationViewModel.VariesString;
      arrow_size.MinValue = 0;
      arrow_size.BindDataContext(c => c.HideAlternateTextWhenValueChanges, (RadialDimensionViewModel m) => m.ArrowSizeIsInvalid);
      arrow_size.BindDataContext(c => c.Value, (RadialDimensionViewModel m) => m.ArrowSize);

      var arrowhead_layout = new TableLayout
      {
        Spacing = new Size(5, 5),
        Padding = new Padding(0),
        Rows =
          {
            new TableRow(tc(arrowhead_label), tc(arrowhead_dropdown)),
            new TableRow(tc(arrow_size_label), tc(arrow_size))
          }
      };
      var arrowhead_expander = NewEmphasizedExpander(Localization.LocalizeString("Leader arrows", 144), null, arrowhead_layout);
      arrowhead_expander.BindDataContext(e => e.Emphasize, (RadialDimensionViewModel m) => m.ArrowsIsOverridden);
      ExpanderTableLayout.Rows.Add(arrowhead_expander);
      #endregion Arrowhead

      #region the radial dimension text options
      var horizontal_to_view = new EmphasizedCheckBox { Text = Localization.LocalizeString("Horizontal to view", 76) };
      horizontal_to_view.BindDataContext(e => e.Emphasize, (RadialDimensionViewModel m) => m.HorizontalToViewIsOverridden);
      horizontal_to_view.BindDataContext(e => e.Checked, (RadialDimensionViewModel m) => m.HorizontalToView);

      var text_location = new DropDown();
      text_location.BindDataContext(e => e.DataStore, (RadialDimensionViewModel m) => m.TextLocations);
      text_location.SelectedValueBinding.BindDataContext("TextLocation");
      // Location and angle share TextLocationAndTextAngleTypeTakeEffect, so they are always
      // enabled or disabled together.
      text_location.BindDataContext(e => e.Enabled, (RadialDimensionViewModel m) => m.TextLocationAndTextAngleTypeTakeEffect);

      var text_angle = new DropDown();
      text_angle.BindDataContext(e => e.DataStore, (RadialDimensionViewModel m) => m.TextAngleTypes);
      text_angle.SelectedValueBinding.BindDataContext("TextAngleType");
      text_angle.BindDataContext(e => e.Enabled, (RadialDimensionViewModel m) => m.TextLocationAndTextAngleTypeTakeEffect);

      // The trailing null row is an empty spacer row beneath the two option rows.
      var dt_layout = new TableLayout
      {
        Spacing = new Size(5, 5),
        Padding = new Padding(0),
        Rows =
          {
            new TableRow(horizontal_to_view, "", null),
            new TableRow(tc(text_location), tc(text_angle)),
            null
          }
      };

      var radial_text_expander = NewEmphasizedExpander(Localization.LocalizeString("Radial dimension text", 77), null, dt_layout);
      radial_text_expander.BindDataContext(e => e.Emphasize, (RadialDimensionViewModel m) => m.DimensionTextIsOverridden);

      ExpanderTableLayout.Rows.Add(radial_text_expander);
      #endregion

      // Reads EtoHorizontalAlignment from the same view model whose HorizontalAlignmentIndex the
      // segmented button edits.
      m_textarea.RichTextArea.BindDataContext(c => c.TextAlignment, (RadialDimensionViewModel m) => m.EtoHorizontalAlignment);
    }
  }
}
