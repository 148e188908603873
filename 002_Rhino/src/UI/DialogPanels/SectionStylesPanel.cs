/*
 * Lays out a panel that picks a section style from the document and edits its settings. The
 * panel's data context is a SectionStyleManagerViewModel, which feeds the search box and the style
 * dropdown. The hatch, boundary and open-object controls bind to SectionStyleViewModel members
 * instead. Those controls sit in two containers whose data context is replaced with a fresh
 * SectionStyleViewModel each time the dropdown selection changes, so they follow the chosen style.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;

namespace Rhino.UI.DialogPanels
{
  class SectionStylesPanel : Panel
  {
    RhinoDoc Doc { get; set; }
    public SectionStyleManagerViewModel ViewModel { get; set; }

    /// <summary>
    /// initializes a new instance of the section styles panel class
    /// </summary>
    public SectionStylesPanel(RhinoDoc doc)
    {
      Doc = doc;
      // The search box and the style dropdown bind to this panel-level context. The two option
      // containers override it later with a per-style view model.
      DataContext = ViewModel = new SectionStyleManagerViewModel(Doc);
      CreateUi();
    }

    void CreateUi()
    {
      Padding = new Padding(10);

      var layout = new RhinoTableLayout(RhinoLayout.PaddingType.RhinoPanel, RhinoLayout.SpacingType.Panel);

      var searchTextbox = new SearchBox
      {
        PlaceholderText = Localization.LocalizeString("Search styles", 3492)
      };
      searchTextbox.BindDataContext((SearchBox c) => c.Text, (SectionStyleManagerViewModel m) => m.FilterText);

      var sectionStyleDropdown = new DropDown();
      // The items are SectionStyleGridItem objects, which the selection handler below casts back
      // to reach the style.
      sectionStyleDropdown.BindDataContext(c => c.DataStore, (SectionStyleManagerViewModel m) => m.SectionStyleCollection);

      var hatch_pattern_dropdown = new DropDown();
      // This and the following option bindings name SectionStyleViewModel members. They only have
      // a matching model after a style is selected and options_list receives one as its data
      // context.
      hatch_pattern_dropdown.BindDataContext(c => c.DataStore, (SectionStyleViewModel m) => m.HatchCollection);
      hatch_pattern_dropdown.BindDataContext(c => c.SelectedIndex, (SectionStyleViewModel m) => m.HatchPatternSelectedIndex);

      var pattern_color = new DropDown();
      pattern_color.BindDataContext(c => c.DataStore, (SectionStyleViewModel m) => m.PatternColorItems);
      pattern_color.BindDataContext(c => c.SelectedIndex, (SectionStyleViewModel m) => m.PatternColorSelectedIndex);
      pattern_color.BindDataContext(c => c.Enabled, (SectionStyleViewModel m) => m.EnableSectionOptions);
      pattern_color.DropDownClosed += (_, _) => { ViewModel.PatternColorDropDownClosed(); };

      // Rotation has no minimum, while the scale box below is held at 0 or more. Both step by 1,
      // show one to two decimals and hide the localized alternate text once the value changes.
      var hatch_rotation = new NumericUpDownWithUnitParsing(true)
      {
        WantReturn = true,
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.Always,
        HideAlternateTextWhenValueChanges = true,
        Increment = 1,
        DecimalPlaces = 1,
        MaximumDecimalPlaces = 2,
        AlternateText = Localization.LocalizeString("(varies)", 337)
      };
      hatch_rotation.BindDataContext(c => c.Value, (SectionStyleViewModel m) => m.HatchRotation);
      hatch_rotation.BindDataContext(c => c.Enabled, (SectionStyleViewModel m) => m.EnableSectionOptions);

      var hatch_scale = new NumericUpDownWithUnitParsing(true)
      {
        WantReturn = true,
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.Always,
        HideAlternateTextWhenValueChanges = true,
        MinValue = 0,
        Increment = 1,
        DecimalPlaces = 1,
        MaximumDecimalPlaces = 2,
        AlternateText = Localization.LocalizeString("(varies)", 338)
      };
      hatch_scale.BindDataContext(c => c.Value, (SectionStyleViewModel m) => m.HatchScale);
      hatch_scale.BindDataContext(c => c.Enabled, (SectionStyleViewModel m) => m.EnableSectionOptions);

      var dd_backfill_color = new DropDown();
      dd_backfill_color.BindDataContext(c => c.DataStore, (SectionStyleViewModel m) => m.BackFillColorItems);
      dd_backfill_color.BindDataContext(c => c.SelectedIndex, (SectionStyleViewModel m) => m.BackFillColorSelectedIndex);
      // The pattern controls follow EnableSectionOptions, but the background dropdown is enabled
      // by its own EnableBackFillControls flag. The boundary controls below have no enabled
      // binding.
      dd_backfill_color.BindDataContext(c => c.Enabled, (SectionStyleViewModel m) => m.EnableBackFillControls);
      dd_backfill_color.DropDownClosed += (object sender, EventArgs args) =>
      {
        ViewModel.BackFillColorDropDownClosed();
        dd_backfill_color.Invalidate(true);
      };

      var boundary_control = new CheckBox();
      boundary_control.BindDataContext(c => c.Checked, (SectionStyleViewModel m) => m.BoundaryVisible);

      var boundary_linetype = new DropDown();
      boundary_linetype.BindDataContext(c => c.DataStore, (SectionStyleViewModel m) => m.BoundaryLinetypeItems);
      boundary_linetype.BindDataContext(c => c.SelectedIndex, (SectionStyleViewModel m) => m.BoundaryLinetypeSelectedIndex);
      boundary_linetype.DropDownClosed += (object sender, EventArgs args) => { ViewModel.BoundaryDropDownClosed(); };

      var boundary_color = new DropDown();
      boundary_color.BindDataContext(c => c.DataStore, (SectionStyleViewModel m) => m.BoundaryColorItems);
      boundary_color.BindDataContext(c => c.SelectedIndex, (SectionStyleViewModel m) => m.BoundaryColorSelectedIndex);
      boundary_color.DropDownClosed += (object sender, EventArgs args) => { ViewModel.BoundaryColorDropDownClosed(); };

      var section_open_fills_control = new CheckBox();
      section_open_fills_control.BindDataContext(c => c.Checked, (SectionStyleViewModel m) => m.AllowOpenFills);

      // Two sections: Hatch with five rows (pattern, color, rotation, scale, background) and
      // Boundary with three (show, linetype, color).
      var options_list = new OptionsList(padSections: true, OptionsList.PanelWidth.Wide);
      options_list.AddSection(Localization.LocalizeString("Hatch", 2301));
      options_list.AddSectionItem(Localization.LocalizeString("Pattern", 2302), hatch_pattern_dropdown);
      options_list.AddSectionItem(Localization.LocalizeString("Pattern Color", 2999), pattern_color);
      options_list.AddSectionItem(Localization.LocalizeString("Pattern Rotation", 3376), hatch_rotation);
      options_list.AddSectionItem(Localization.LocalizeString("Pattern Scale", 3377), hatch_scale);
      options_list.AddSectionItem(Localization.LocalizeString("Background", 2305), dd_backfill_color);
      options_list.AddSection(Localization.LocalizeString("Boundary", 2991));
      options_list.AddSectionItem(Localization.LocalizeString("Show", 2996), boundary_control);
      options_list.AddSectionItem(Localization.LocalizeString("Linetype", 2094), boundary_linetype);
      options_list.AddSectionItem(Localization.LocalizeString("Color", 2998), boundary_color);

      var more_controls_layout = new TableLayout
      {
        Spacing = new Size(8, 8),
      };
      // The open-objects checkbox lives outside the options list, so this layout needs its own
      // data context, which is set alongside options_list when the selection changes.
      more_controls_layout.Rows.Add(new TableRow(new TableCell(new Label { Text = Localization.LocalizeString("Section open objects: ", 1121) }, false), new TableCell(section_open_fills_control, false)));

      // The option controls edit the style chosen in the dropdown, so they take a style view model of it as their data context.
      sectionStyleDropdown.SelectedValueChanged += (_, _) =>
      {
        // With nothing selected, or an item that is not a grid item, the cast yields null and
        // style is null. A view model is still built with it.
        var style = (sectionStyleDropdown.SelectedValue as SectionStyleGridItem)?.SectionStyle;
        // One new view model is shared by both containers, so the two stay in step, and each
        // selection drops the previous one from the bindings. It receives the document's runtime
        // serial number rather than the document object.
        options_list.DataContext = more_controls_layout.DataContext = new SectionStyleViewModel(Doc.RuntimeSerialNumber, style, null, null, null, SectionStyleDialogMode.Objects);
      };

      //actual layout
      layout.Rows.Add(new TableRow(new TableCell(searchTextbox, false)));
      layout.Rows.Add(new TableRow(new TableCell(sectionStyleDropdown, false)));
      // Only the options list scales in width with the panel.
      layout.Rows.Add(new TableRow(new TableCell(options_list, true)));
      layout.Rows.Add(new TableRow(new TableCell(more_controls_layout, false)));

      // This empty label row takes all extra height, so the rows above keep their natural size and
      // stay at the top.
      layout.Rows.Add(new TableRow(new TableCell(new Label(), false)) { ScaleHeight = true });

      Content = layout;
    }
  }
}
