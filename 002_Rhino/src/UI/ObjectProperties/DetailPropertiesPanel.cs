/*
 * Builds the detail properties panel. It creates a DetailPropertiesViewModel, binds checkboxes,
 * numeric fields, drop-downs and unit labels to it through the data context, and then lays them
 * out in a grid. The grid has a "Detail View" section and a "Scale Value" section. Most values
 * flow through two-way bindings. The name box writes back only on focus loss or Enter. The length
 * fields commit on Enter or focus loss. ScaleControlsEnabled disables the preset and both length
 * fields together.
 */
using System.Collections.Generic;
using System.Reflection;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.UI.Controls;
using Rhino.UI.ViewModels;

namespace Rhino.UI.ObjectProperties
{
  class DetailPropertiesPanel : Panel
  {
    DetailPropertiesViewModel ViewModel { get; set; }

    /// <summary>
    /// Passes a null page to the view model.
    /// </summary>
    public DetailPropertiesPanel() : this(null) { }

    public DetailPropertiesPanel(DetailPropertiesPage page)
    {
      // The same instance serves as DataContext for the bindings and as ViewModel for the name-box
      // handlers, so both read and write one object.
      DataContext = ViewModel = new DetailPropertiesViewModel(page);

      var asm = GetType().Assembly;

      #region Controls
      var lock_annotation = new CheckBox();
      // ThreeState follows LockedVaries, so the checkbox can show an indeterminate state when the
      // selected details differ. Checked is bound to the nullable Locked value.
      lock_annotation.Bind(c => c.ThreeState, ViewModel, m => m.LockedVaries);
      lock_annotation.CheckedBinding.BindDataContext<DetailPropertiesViewModel>(m => m.Locked);

      var show_background = new CheckBox();
      show_background.Bind(c => c.ThreeState, ViewModel, m => m.ShowBackgroundVaries);
      show_background.CheckedBinding.BindDataContext<DetailPropertiesViewModel>(m => m.ShowBackground);

      // The stepper is hidden and Increment is 0, so the value changes only by typing. Input is
      // pushed to PageLength on Enter or focus loss, not on each keystroke.
      var page_ui = new NumericUpDownWithUnitParsing(true)
      {
        ShowStepper = false,
        Increment = 0,
        MaximumDecimalPlaces = 3,
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus,
        Width = 80
      };
      page_ui.ValueBinding.BindDataContext<DetailPropertiesViewModel>(m => m.PageLength);
      page_ui.BindDataContext(c => c.Enabled, (DetailPropertiesViewModel m) => m.ScaleControlsEnabled);

      // Same setup as the layout field, plus the shared "varies" text, which is shown instead of a
      // number when ScaleVaries is true.
      var model_ui = new NumericUpDownWithUnitParsing(true)
      {
        AlternateText = DetailPropertiesViewModel.VariesString,
        ShowStepper = false,
        Increment = 0,
        MaximumDecimalPlaces = 3,
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus,
        Width = 80
      };
      model_ui.ValueBinding.BindDataContext<DetailPropertiesViewModel>(m => m.ScaledModelLength);
      model_ui.BindDataContext(c => c.Enabled, (DetailPropertiesViewModel m) => m.ScaleControlsEnabled);
      model_ui.BindDataContext(c => c.IsAlternateTextVisible, (DetailPropertiesViewModel m) => m.ScaleVaries);

      var detail_name_edit = new TextBox();
      // The text binding below is one-way, so these two handlers are the only path that writes a
      // typed name back to the view model.
      detail_name_edit.LostFocus += (s, e) => {
        ViewModel.DetailName = detail_name_edit.Text;
      };
      detail_name_edit.KeyDown += (s, e) =>
      {
        if (e.Key == Keys.Enter)
        {
          ViewModel.DetailName = detail_name_edit.Text;
          // Marks Enter as handled after committing the name.
          e.Handled = true;
        }
      };
      detail_name_edit.TextBinding.BindDataContext((DetailPropertiesViewModel m) => m.DetailName, DualBindingMode.OneWay);

      var display_mode_combobox = new DropDown();
      // Each drop-down fills its items from a description list and tracks the selection by index,
      // so the index must match the list order in the view model.
      display_mode_combobox.BindDataContext<DropDown, DetailPropertiesViewModel, IEnumerable<object>>(c => c.DataStore, m => m.DisplayModeDescriptions);
      display_mode_combobox.BindDataContext(c => c.SelectedIndex, (DetailPropertiesViewModel m) => m.SelectedDisplayModeIndex);

      var scale_combobox = new DropDown();
      scale_combobox.BindDataContext<DropDown, DetailPropertiesViewModel, IEnumerable<object>>(c => c.DataStore, m => m.StandardScaleDescriptions);
      scale_combobox.BindDataContext(c => c.SelectedIndex, (DetailPropertiesViewModel m) => m.SelectedStandardScaleIndex);
      scale_combobox.BindDataContext(c => c.Enabled, (DetailPropertiesViewModel m) => m.ScaleControlsEnabled);
      #endregion

      var page_units_label = new Label();
      page_units_label.TextBinding.BindDataContext((DetailPropertiesViewModel m) => m.PageUnitsString);

      var model_units_label = new Label();
      model_units_label.TextBinding.BindDataContext((DetailPropertiesViewModel m) => m.ModelUnitsString);

      // The numeric field keeps its fixed width and the unit label takes the remaining width. Only
      // horizontal spacing is applied, taken from the properties-page spacing.
      var table_layout_scale_label = new TableLayout
      {
        Padding = 0,
        Spacing = new Size(RhinoLayout.Spacing(RhinoLayout.SpacingType.PropertiesPage).Width, 0),
        Rows = {
          new TableRow(new TableCell(page_ui, false), new TableCell(page_units_label, true))
        }
      };

      var table_layout_model_model = new TableLayout
      {
        Padding = 0,
        Spacing = new Size(RhinoLayout.Spacing(RhinoLayout.SpacingType.PropertiesPage).Width, 0),
        Rows = {
          new TableRow(new TableCell(model_ui, false), new TableCell(model_units_label, true))
        }
      };


      // A single non-collapsible grid with lines. Each AddRow pairs a localized label with a
      // control spanning one column.
      var properties = new PropertyPanelControl(false)
      {
        Collapsible = false,
        ShowGridLines = true
      };

      properties.AddHeaderRow(Localization.LocalizeString("Detail View", 279));
      properties.AddRow(Localization.LocalizeString("Name", 2664), detail_name_edit, 1);
      properties.AddRow(Localization.LocalizeString("Display mode", 1302), display_mode_combobox, 1);
      properties.AddRow(Localization.LocalizeString("Lock Viewport", 3359), lock_annotation, 1);
      properties.AddRow(Localization.LocalizeString("Background", 4306), show_background, 1);

      // This header is localized through this assembly, while the other labels use the default
      // lookup.
      properties.AddHeaderRow(Localization.LocalizeString("Scale Value", asm, 261));
      properties.AddRow(Localization.LocalizeString("Scale Preset", 5541), scale_combobox, 1);
      properties.AddRow(Localization.LocalizeString("Layout", 5411), table_layout_scale_label, 1);
      properties.AddRow(Localization.LocalizeString("Model", 5412), table_layout_model_model, 1);

      Content = new RhinoPropertiesPageTableLayout
      {
        Spacing = new Size(0, 0),
        Rows = {
          new TableRow(properties)
        }
      };
    }

    /// <summary>
    /// Lets callers push a new document and selection straight to the view model without going
    /// through the page. It does nothing if there is no view model.
    /// </summary>
    public void UpdateSelectedObjects(uint documentRuntimeSerial, RhinoObject[] selectedObjects) => ViewModel?.UpdateSelection(documentRuntimeSerial, selectedObjects);

  }
}
