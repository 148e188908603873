/*
 * Builds the document Units options page as a panel holding two tabs, one for model units and one
 * for layout units, each backed by its own UnitsSettingsViewModel that holds the values being
 * edited. The dialog host creates the page through NewHost and then forwards show, apply and
 * cancel to both view models in turn, model first. Scripted use goes through RunScript, which
 * loops on a command-line prompt so the user can edit either set, then applies both. Each tab lays
 * out the same option list with its controls bound to its view model, so edits flow into the view
 * model until apply or cancel.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Runtime;
using System;
using System.Collections.Generic;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Command = Rhino.Commands.Command;

namespace Rhino.UI.Internal.OptionsPages
{
  public class UnitsSettingsPage : Panel, IOptionsPage, IHelp
  {
    /// <summary>
    /// Registers this as a document page; the lambda delays building the page until the host asks
    /// for it and captures doc_sn so both tabs target that document.
    /// </summary>
    internal static OptionsPageHost NewHost(uint doc_sn)
    {
      var host = new OptionsPageHost(OptionsDialogPage.PageType.Document,
        Localization.LocalizeString("Units", 1244),
        "Units",
        Rhino.Resources.ResourceIds.Svg_SettingsMacUnitsSvg,
        false,
        false,
        h => new UnitsSettingsPage(h, doc_sn),
        null);
      return host;
    }

    public bool OnApply()
    {
      // False marks an interactive apply, while RunScript passes true for the same calls.
      ModelTabPage.ViewModel.OnApply(false);
      PageTabPage.ViewModel.OnApply(false);
      return true;
    }

    private OptionsPageHost Host { get; }

    public void OnCancel()
    {
      ModelTabPage.ViewModel.OnCancel();
      PageTabPage.ViewModel.OnCancel();
    }

    public void OnDefaults()
    {
    }

    public void OnHelp()
    {
      RhinoHelp.Show(HelpUrl);
    }

    public bool OnShowPage()
    {
      ModelTabPage.ViewModel.OnShowPage();
      PageTabPage.ViewModel.OnShowPage();
      // On macOS the controls are refreshed from the view models after OnShowPage has reloaded
      // them, so they show current document values.
      if (HostUtils.RunningOnOSX)
        UpdateBindings(BindingUpdateMode.Destination);
      return true;
    }

    public bool OnHidePage()
    {
      return true;
    }

    public Commands.Result RunScript(RhinoDoc doc, RunMode mode)
    {
      // Both view models are applied in scripted mode once the prompt loop ends, and the loop's
      // result is returned unchanged.
      var rc = PageSelect();
      ModelTabPage.ViewModel.OnApply(bScripted: true);
      PageTabPage.ViewModel.OnApply(bScripted: true);
      return rc;
    }

    private Commands.Result PageSelect()
    {
      var rc = GetResult.Option;
      // The loop repeats while the user picks an option: choosing ModelUnits whose sub-script
      // succeeds leaves rc as Option and prompts again, while pressing Enter gives Nothing and
      // ends it.
      while (GetResult.Option == rc)
      {
        // A fresh GetOption on each pass rebuilds the option list, so the indexes captured below
        // match this prompt only.
        var go = new GetOption();
        go.SetCommandPrompt(Localization.LocalizeString("Units to edit", 3216));
        // Lets Enter end the loop with Nothing, which is the only way to finish with Success.
        go.AcceptNothing(true);
        var modelUnitOption = go.AddOption(Localization.LocalizeCommandOptionName("ModelUnits", 1578));
        var pageUnitOption = go.AddOption(Localization.LocalizeCommandOptionName("PageUnits", 1579));
        rc = go.Get();
        if (GetResult.Option == rc)
        {
          var index = go.OptionIndex();
          if (modelUnitOption == index)
          {
            // A failing sub-script forces Cancel so the loop stops instead of prompting again.
            if (ModelTabPage.ViewModel.RunScript() != Commands.Result.Success)
              rc = GetResult.Cancel;
          }
          else if (pageUnitOption == index)
          {
            if (PageTabPage.ViewModel.RunScript()!=Commands.Result.Success)
              rc = GetResult.Cancel;
          }
        }
      }
      // Nothing maps to Success; Cancel and any other result map to Cancel.
      return rc == GetResult.Nothing ? Commands.Result.Success : Commands.Result.Cancel;
    }

    public UnitsSettingsPage(OptionsPageHost host, uint docRuntimeSerialNumber)
    {
      Host = host;

      // Both tabs share the host and document serial number and differ only in the isPageSettings
      // flag.
      ModelTabPage = new UnitsSettingsTabPage(host, docRuntimeSerialNumber, false);
      PageTabPage = new UnitsSettingsTabPage(host, docRuntimeSerialNumber, true);
      Content = new TabControl
      {
        Pages =
        {
          ModelTabPage,
          PageTabPage
        }
      };
    }

    UnitsSettingsTabPage ModelTabPage { get; }

    UnitsSettingsTabPage PageTabPage { get; }

    public string HelpUrl => $"DocumentProperties/Units.htm";
  }

  public class UnitsSettingsTabPage : TabPage
  {
    public UnitsSettingsTabPage(OptionsPageHost host, uint doc_sn, bool isPageSettings)
    {
      Text = isPageSettings ? Localization.LocalizeString("Layout", 1520) : Localization.LocalizeString("Model", 1553);
      // DataContext must be set before the content is built, because ViewModel reads it and
      // UnitsPanel uses ViewModel.IsPageSettings and ViewModel.UnitsString straight away.
      DataContext = new UnitsSettingsViewModel(host, this, doc_sn, isPageSettings);

      if (HostUtils.RunningOnOSX)
      {
        // On macOS the panel sits between two empty scaling cells, which centres it within the
        // 900-wide table.
        var table = new RhinoTableLayout(RhinoLayout.PaddingType.RhinoPanel, RhinoLayout.SpacingType.Panel);
        table.Rows.Add(
          new TableRow(new TableCell(null, true), new TableCell(UnitsPanel()), new TableCell(null, true)));
        table.Width = 900;
        Content = table;
      }
      else
      {
        Content = UnitsPanel();
      }
      // The view model's tolerance message boxes are raised only after the tab has finished
      // loading, not during construction.
      LoadComplete += OnLoadComplete;
    }

    private void OnLoadComplete(object sender, EventArgs e)
    {
      ViewModel.DisplayAbsoluteToleranceMessagebox();
      ViewModel.DisplayAngleToleranceMessagebox();
    }

    /// <summary>
    /// Yields null if DataContext holds anything other than a UnitsSettingsViewModel.
    /// </summary>
    public UnitsSettingsViewModel ViewModel => DataContext as UnitsSettingsViewModel;

    /// <summary>
    /// Shared defaults for every numeric edit made by MakeEditBox.
    /// </summary>
    int m_edit_max_decimal_places = 10;
    int m_edit_max_length = 10;
    int m_edit_width = 50;

    /// <summary>
    /// Hides the stepper, sets a floor of zero and commits the value only on Enter or loss of
    /// focus, so the bound view model sees finished entries rather than each keystroke; callers may
    /// raise MinValue afterwards.
    /// </summary>
    NumericUpDownWithUnitParsing MakeEditBox()
    {
      var edit = new NumericUpDownWithUnitParsing(true)
      {
        ShowStepper = false,
        Width = m_edit_width,
        MaximumDecimalPlaces = m_edit_max_decimal_places,
        MaxLength = m_edit_max_length,
        MinValue = 0.0,
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus
      };
      return edit;
    }

    OptionsList UnitsPanel()
    {
      const bool expand_sections = false;
      var system_list = new OptionsList(expand_sections, 10, false);
      system_list.AddSection(Localization.LocalizeString("Units and tolerances", 1959));

      // The model tab uses a UnitSystemDropDown, the layout tab takes its list from the view
      // model, and both bind the selection to Units.
      EnumDropDown<UnitSystem> unitSystemDropDown = null;
      if (!ViewModel.IsPageSettings)
        unitSystemDropDown = new UnitSystemDropDown(true);
      else
      {
        unitSystemDropDown = ViewModel.LayoutsDropDown();
      }
      unitSystemDropDown.BindDataContext(c => c.SelectedValue, (UnitsSettingsViewModel m) => m.Units);
      var unitSystemDropDownLayout = TableLayout.Horizontal(unitSystemDropDown, null);
      // Only the row label differs between the model and layout tabs.
      if (!ViewModel.IsPageSettings)
        system_list.AddSectionItem(string.Format(Localization.LocalizeString("Model units:", 2017), Array.Empty<object>()), unitSystemDropDownLayout, expand_sections);
      else
      {
        system_list.AddSectionItem(string.Format(Localization.LocalizeString("Layout units:", 2231), Array.Empty<object>()), unitSystemDropDownLayout, expand_sections);
      }

      var absToleranceEdit = MakeEditBox();
      absToleranceEdit.ValueBinding.BindDataContext((UnitsSettingsViewModel m) => m.AbsoluteTolerance, DualBindingMode.TwoWay);
      // Replaces the zero floor from MakeEditBox with a small positive minimum for absolute
      // tolerance.
      absToleranceEdit.MinValue = 0.0000000149011611938477;
      system_list.AddSectionItem(Localization.LocalizeString("Absolute tolerance:", 1963),
        new TableLayout
        {
          Padding = new Padding(0),
          Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog),
          Rows = { new TableRow(absToleranceEdit, new TableCell(new StaticAlignedLabel { Text = Localization.LocalizeString("units", 1966) }, true)) }
        }, expand_sections);

      var angle_tol_edit = MakeEditBox();
      angle_tol_edit.ValueBinding.BindDataContext((UnitsSettingsViewModel m) => m.AngleToleranceInDegrees, DualBindingMode.TwoWay);
      // Angle tolerance is held in degrees with a floor of 0.01.
      angle_tol_edit.MinValue = 0.01;
      system_list.AddSectionItem(Localization.LocalizeString("Angle tolerance:", 1965),
        new TableLayout
        {
          Padding = new Padding(0),
          Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog),
          Rows = { new TableRow(angle_tol_edit, new TableCell(new StaticAlignedLabel { Text = Localization.LocalizeString("degrees", 2013) }, true)) }
        }, expand_sections);

      system_list.AddSection(Localization.LocalizeString("Custom units", 2027));
      // The box starts with UnitsString, then the two-way binding ties it to CustomUnitsString; it
      // is enabled only while CustomEnabled is true.
      var customNameTextBox = new TextBox { Text = ViewModel.UnitsString, Width = 165 };
      customNameTextBox.TextBinding.BindDataContext((UnitsSettingsViewModel m) => m.CustomUnitsString, DualBindingMode.TwoWay);
      customNameTextBox.BindDataContext(c => c.Enabled, (UnitsSettingsViewModel m) => m.CustomEnabled);
      var customNameLayout = TableLayout.Horizontal(customNameTextBox, null);
      system_list.AddSectionItem(Localization.LocalizeString("Name:", 2040), customNameLayout, expand_sections);
      var mpcuEdit = MakeEditBox();
      mpcuEdit.ValueBinding.BindDataContext((UnitsSettingsViewModel m) => m.MetersPerCustomUnit, DualBindingMode.TwoWay);
      mpcuEdit.BindDataContext(c => c.Enabled, (UnitsSettingsViewModel m) => m.CustomEnabled);
      var metersPerCustomUnitLayout = TableLayout.Horizontal(mpcuEdit, null);
      system_list.AddSectionItem(Localization.LocalizeString("Meters per Custom Unit:", 991), metersPerCustomUnitLayout, expand_sections);

      system_list.AddSection(Localization.LocalizeString("Distance display", 2075));
      var decimalRb = new RadioButton { Text = Localization.LocalizeString("Decimal", 2076) };
      decimalRb.BindDataContext(c => c.Checked, (UnitsSettingsViewModel m) => m.DisplayDecimal);
      system_list.AddSectionItem("", decimalRb, expand_sections);

      // Passing decimalRb puts this button in the same group, so Decimal, Fractional and Feet &
      // Inches exclude one another.
      var fractionRb = new RadioButton(decimalRb) { Text = Localization.LocalizeString("Fractional", 2081) };
      fractionRb.BindDataContext(c => c.Checked, (UnitsSettingsViewModel m) => m.DisplayFractional);
      system_list.AddSectionItem("", fractionRb, expand_sections);

      // The doubled ampersand shows a literal & rather than marking a mnemonic; this choice is
      // enabled only while AllowFeetAndInches is true.
      var feetInchesRb = new RadioButton(fractionRb) { Text = Localization.LocalizeString("Feet && Inches", 2083) };
      feetInchesRb.BindDataContext(c => c.Checked, (UnitsSettingsViewModel m) => m.DisplayFeetAndInches);
      feetInchesRb.BindDataContext(c => c.Enabled, (UnitsSettingsViewModel m) => m.AllowFeetAndInches);
      system_list.AddSectionItem("", feetInchesRb, expand_sections);


      var precisionDropDown = new DropDown();
      // The items are bound by property name to DisplayPrecisionList, and DisplayPrecision is
      // bound two-way to the selected index, so it holds a position in that list.
      precisionDropDown.BindDataContext<IEnumerable<object>>("DataStore", "DisplayPrecisionList");
      precisionDropDown.SelectedIndexBinding.BindDataContext((UnitsSettingsViewModel m) => m.DisplayPrecision, DualBindingMode.TwoWay);
      var precisionLayout = TableLayout.Horizontal(precisionDropDown, null);
      system_list.AddSectionItem(Localization.LocalizeString("Display precision:", 2084), precisionLayout, expand_sections);

      return system_list;
    }
  }
}
