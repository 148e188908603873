/*
 * An Eto options page for a document's grid settings, which offers the same settings both as a
 * dialog panel and as a command-line prompt. NewHost creates one view model per document serial
 * number and gives the page host a factory that builds pages around it. The panel binds its
 * controls to view-model properties. RunScript copies each chosen option into the model and calls
 * UpdateViews after every change. OnShowPage rebuilds the viewport list before refreshing
 * bindings, and cancelling from either path calls Cancel(true) on the model.
 */
using Eto.Forms;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using System;
using Eto.Drawing;
using System.Linq;

namespace Rhino.UI.Internal.OptionsPages
{
  public class GridSettingsPage : Panel, IOptionsPage, IHelp
  {
    Panel ContentPanel { get; } = new Panel();
    /// <summary>
    /// The view model is created once here and captured by the factory lambda, so every page the
    /// host builds for this document shares the same model.
    /// </summary>
    static internal OptionsPageHost NewHost(uint doc_sn)
    {
      var vm = new GridSettingsViewModel(doc_sn);
      var host = new OptionsPageHost(OptionsDialogPage.PageType.Custom, Localization.LocalizeString("Grid",1514), "Grid", Resources.ResourceIds.CPlanesToggleCPlanePanelSvg, false, false,
        (h) => new GridSettingsPage(h, vm));
      return host;
    }
    
    OptionsPageHost Host { get; }
    /// <summary>
    /// DataContext is assigned before GridPanel runs so the bindings created there resolve against
    /// vm. On macOS the panel sits between two stretching empty cells in a 900-wide table, which
    /// centres it; elsewhere it fills the page directly.
    /// </summary>
    public GridSettingsPage(OptionsPageHost host, GridSettingsViewModel vm)
    {
      DataContext = vm;
      Host = host;
      if (HostUtils.RunningOnOSX)
      {
        var table = new RhinoTableLayout(RhinoLayout.PaddingType.RhinoPanel, RhinoLayout.SpacingType.Panel);
        table.Rows.Add(new TableRow(new TableCell(null, true), new TableCell(GridPanel(), false), new TableCell(null, true)));
        table.Width = 900;
        Content = table;
      }
      else
      {
        Content = GridPanel();
      }
    }

    /// <summary>
    /// No extra work is done on apply; returning true lets the apply go ahead.
    /// </summary>
    public bool OnApply()
    {
      return true;
    }

    /// <summary>
    /// Uses the same Cancel(true) call as the Esc path in RunScript.
    /// </summary>
    public void OnCancel()
    {
      ViewModel.Cancel(true);
    }

    public void OnDefaults()
    {
    }

    public void OnHelp()
    {
      RhinoHelp.Show(HelpUrl);
    }

    public string HelpUrl => "DocumentProperties/Grid.htm";

    public bool OnHidePage()
    {
      return true;
    }

    /// <summary>
    /// The viewport list is rebuilt first so the active-viewport title and other bound values are
    /// current when UpdateBindings pushes model values into the controls.
    /// </summary>
    public bool OnShowPage()
    {
      ViewModel.BuildViewportList();
      UpdateBindings(BindingUpdateMode.Destination);
      return true;
    }

    /// <summary>
    /// Prompts in a loop until the user presses Enter, which returns Success, or Esc, which calls
    /// Cancel(true) and returns Cancel. Each chosen option is written to the model and the views
    /// are updated before prompting again.
    /// </summary>
    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      // OptionToggle takes the false label before the true label, so the toggles below show "No"
      // for false and "Yes" for true.
      var on = Localization.LocalizeCommandOptionValue("No",1545);
      var off = Localization.LocalizeCommandOptionValue("Yes",1546);

      GetOption go = new GetOption();
      go.SetCommandPrompt(Localization.LocalizeString("Choose grid property",1515));
      go.AcceptNothing(true);
      go.AcceptString(false);
      
      OptionDouble op_snap = new OptionDouble(ViewModel.SnapSpacing);
      int idx_snap = go.AddOptionDouble(Localization.LocalizeCommandOptionName("SnapSpacing",1537), ref op_snap, Localization.LocalizeString("Grid snap spacing",1516));

      OptionDouble op_minor = new OptionDouble(ViewModel.GridSpacing);
      int idx_minor = go.AddOptionDouble(Localization.LocalizeCommandOptionName("MinorLineSpacing",1538), ref op_minor, Localization.LocalizeString("Minor grid line spacing",1517));

      OptionInteger op_th_freq = new OptionInteger(ViewModel.GridThickLineFrequency);
      int idx_th_freq = go.AddOptionInteger(Localization.LocalizeCommandOptionName("MajorLineInterval",1539), ref op_th_freq, Localization.LocalizeString("Major grid line interval",1518));

      // Only the line count is bounded, to 0..100000; the other numeric options take any value
      // here.
      OptionInteger op_count = new OptionInteger(ViewModel.GridLineCount, 0, 100000);
      int idx_count = go.AddOptionInteger(Localization.LocalizeCommandOptionName("GridLineCount",1542), ref op_count, Localization.LocalizeString("Grid line count",1519));

      OptionToggle tog_grid = new OptionToggle(ViewModel.ShowGridLines, on, off);
      int t_idx_grid = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ShowGrid",1543), ref tog_grid);

      OptionToggle tog_axh = new OptionToggle(ViewModel.ShowGridAxes, on, off);
      int tog_idx_axh = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ShowGridAxes",1259), ref tog_axh);

      OptionToggle tog_axw = new OptionToggle(ViewModel.ShowWorldAxes, on, off);
      int tog_idx_axw = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ShowWorldAxes",1261), ref tog_axw);

      // False shows ActiveViewport and true shows AllViewports.
      OptionToggle tog_apply = new OptionToggle(ViewModel.ApplyToAll, Localization.LocalizeCommandOptionValue("ActiveViewport",1547), Localization.LocalizeCommandOptionValue("AllViewports",1548));
      int tog_idx_apply = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ApplyTo",1544), ref tog_apply);

      // Starting at Option makes the loop run at least once. Any other result that reaches the
      // while test ends the loop and returns Failure, including the "continue" taken after an
      // invalid result type.
      GetResult result = GetResult.Option;
      while (result == GetResult.Option)
      {
        result = go.Get();
        if (result == GetResult.Cancel)
        {
          ViewModel.Cancel(true);
          return Result.Cancel;
        }
        if (result == GetResult.Nothing)
        {
          return Result.Success;
        }
        if (result != GetResult.Option)
        {
          RhinoApp.WriteLine(Localization.LocalizeString("Invalid command option type",1522));
          continue;
        }
        // A null option keeps result at Option, so the message is followed by a fresh prompt.
        var idx = go.Option();
        if (idx == null)
        {
          RhinoApp.WriteLine(Localization.LocalizeString("Command option error",1523));
          continue;
        }

        // GetOption updates each registered option's CurrentValue through the ref passed at
        // registration, so the matched option already holds the typed value.
        if (idx_snap == idx.Index)
        {
          ViewModel.SnapSpacing = op_snap.CurrentValue;
        } else if (idx_minor == idx.Index)
        {
          ViewModel.GridSpacing = op_minor.CurrentValue;
        }
        else if (idx_th_freq == idx.Index)
        {
          ViewModel.GridThickLineFrequency = op_th_freq.CurrentValue;
        }
        else if (idx_count == idx.Index)
        {
          ViewModel.GridLineCount = op_count.CurrentValue;
        }
        else if (t_idx_grid == idx.Index)
        {
          ViewModel.ShowGridLines = tog_grid.CurrentValue;
        }
        else if (tog_idx_axh == idx.Index)
        {
          ViewModel.ShowGridAxes = tog_axh.CurrentValue;
        }
        else if (tog_idx_axw == idx.Index)
        {
          ViewModel.ShowWorldAxes = tog_axw.CurrentValue;
        }
        else if (tog_idx_apply == idx.Index)
        {
          ViewModel.ApplyToAll = tog_apply.CurrentValue;
        }

        // Runs after every option, including one whose index matched none of the branches above.
        ViewModel.UpdateViews(true);
      }
      return Result.Failure;
    }

    /// <summary>
    /// Evaluates to null if DataContext holds anything other than a GridSettingsViewModel.
    /// </summary>
    GridSettingsViewModel ViewModel => DataContext as GridSettingsViewModel;

    /// <summary>
    /// Shared setup for every numeric editor. MinValue 0 rejects negative entries, and values reach
    /// the model only on Enter or loss of focus, not on each keystroke.
    /// </summary>
    NumericUpDownWithUnitParsing MakeEditBox()
    {
      return new NumericUpDownWithUnitParsing(true)
      {
        ShowStepper = true,
        Width = m_edit_width,
        MaximumDecimalPlaces = m_edit_max_decimal_places,
        MaxLength = m_edit_max_length,
        MinValue = 0.0,
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus
      };
    }

    public RhinoDoc Document => ViewModel.Document;

    /// <summary>
    /// Field initializers run before the constructor body, so these values are set by the time
    /// GridPanel calls MakeEditBox.
    /// </summary>
    int m_edit_max_decimal_places = 10;
    int m_edit_max_length = 10;
    int m_edit_width = 70;

    Control GridPanel()
    {
      Label NewLabel(string text)
      {
        return new Label() { Text = text, VerticalAlignment = VerticalAlignment.Center };
      }
      var spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog);

      // VIEW SELECTION
      var activeviewport_radio = new RadioButton();
      activeviewport_radio.TextBinding.BindDataContext((GridSettingsViewModel m) => m.ActiveViewportTitle);
      // The second radio button is built with this one as its controller, which puts both in one
      // group, so checking one unchecks the other. Each is bound to its own model flag.
      activeviewport_radio.BindDataContext((RadioButton c) => c.Checked, (GridSettingsViewModel m) => m.ApplyToActive);
      var allviewports_radio = new RadioButton(activeviewport_radio) { Text = Localization.LocalizeString("All viewports",1526) };
      allviewports_radio.BindDataContext((RadioButton c) => c.Checked, (GridSettingsViewModel m) => m.ApplyToAll);

      // Settings
      NumericUpDownWithUnitParsing gridlinecount_edit = MakeEditBox(); gridlinecount_edit.ValueBinding.BindDataContext((GridSettingsViewModel m) => m.GridLineCount);
      NumericUpDownWithUnitParsing gridspacing_edit = MakeEditBox(); gridspacing_edit.ValueBinding.BindDataContext((GridSettingsViewModel m) => m.GridSpacing);
      var gridunits_label = NewLabel("units"); gridunits_label.TextBinding.BindDataContext((GridSettingsViewModel m) => m.GridUnits);
      // After the spacing changes, the unit label re-reads GridUnits from the model.
      gridspacing_edit.ValueChanged += (_, _) => { gridunits_label.UpdateBindings(BindingUpdateMode.Destination); };

      NumericUpDownWithUnitParsing gridthickfreq_edit = MakeEditBox(); gridthickfreq_edit.ValueBinding.BindDataContext((GridSettingsViewModel m) => m.GridThickLineFrequency);
      var showgridlines_check = new CheckBox()
      {
        Text = Localization.LocalizeString("Show grid lines",1531)
      };
      showgridlines_check.CheckedBinding.BindDataContext((GridSettingsViewModel m) => m.ShowGridLines);
      var showgridaxes_check = new CheckBox()
      {
        Text = Localization.LocalizeString("Show grid axes",1532)
      };
      showgridaxes_check.CheckedBinding.BindDataContext((GridSettingsViewModel m) => m.ShowGridAxes);
      var showworldaxes_check = new CheckBox()
      {
        Text = Localization.LocalizeString("Show world axes icon",1533)
      };
      showworldaxes_check.CheckedBinding.BindDataContext((GridSettingsViewModel m) => m.ShowWorldAxes);

      NumericUpDownWithUnitParsing gridsnap_edit = MakeEditBox(); gridsnap_edit.ValueBinding.BindDataContext((GridSettingsViewModel m) => m.SnapSpacing);
      var snapspacingunits_label = NewLabel("units"); snapspacingunits_label.TextBinding.BindDataContext((GridSettingsViewModel m) => m.SnapUnits);
      // Same refresh as for grid spacing, here for SnapUnits.
      gridsnap_edit.ValueChanged += (_, _) => { snapspacingunits_label.UpdateBindings(BindingUpdateMode.Destination); };

      var show_lines_label = NewLabel(Localization.LocalizeString("Grid line count",4445));
      var minor_spacing_label = NewLabel(Localization.LocalizeString("Minor grid line spacing",5377));
      var major_every_label = NewLabel(Localization.LocalizeString("Major lines every",5477));
      var snap_label = NewLabel(Localization.LocalizeString("Snap spacing",5490));

      // Rows have three columns: label, editor, and a stretching cell for the units text. A null
      // third cell leaves the line-count row without one.
      var gridlines = new TableLayout()
      {
        Spacing = spacing, Rows =
        {
          new TableRow(show_lines_label, gridlinecount_edit, null),
          new TableRow(minor_spacing_label, gridspacing_edit, new TableCell(gridunits_label, true)),
          new TableRow(major_every_label, gridthickfreq_edit, new TableCell(NewLabel(Localization.LocalizeString("minor grid lines",1534)), true))
        }
      };

      var gridsnap = new TableLayout
      {
        Spacing = spacing,
        Rows =
        {
          new TableRow(snap_label, gridsnap_edit, new TableCell(snapspacingunits_label, true))
        }
      };

      // Each "" row becomes an empty label that acts as a vertical gap, and the trailing null row
      // takes the leftover height so the content stays at the top.
      var view_apply = new TableLayout()
      {
        Spacing = spacing, Rows =
        {
          new Label() { Text = Localization.LocalizeString("Apply grid changes to", 1524) },
          activeviewport_radio,
          allviewports_radio,
          new TableRow(""),
          gridlines,
          showgridlines_check,
          showgridaxes_check,
          showworldaxes_check,
          new TableRow(""),
          gridsnap,
          null
        }
      };

      Label[] labels = { show_lines_label, minor_spacing_label, major_every_label, snap_label };
      // Preferred sizes are only measured after load. All four labels are then set to the widest
      // one, rounded up, so the editors in the separate tables line up; for widths 80.2 and 95.6,
      // every label becomes 96.
      view_apply.LoadComplete += (_, _) =>
      {
        var width = (int)Math.Ceiling(labels.Max(l => l.GetPreferredSize().Width));
        foreach (var l in labels) l.Width = width;
      };
      
      return view_apply;
    }
  }
}
