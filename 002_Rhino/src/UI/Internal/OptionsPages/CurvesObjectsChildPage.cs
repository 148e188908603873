/*
 * Builds the curve page of a display mode's options. It offers a curve color usage drop-down, a
 * color swatch, a curve width usage drop-down, and width and width scale fields, all two-way bound
 * to the DisplayAttributesOptionsViewModel set as DataContext. The constructor snapshots the view
 * model, builds and lays out the controls, then asks the view model to display its data. When the
 * view model raises PropertyChanged named "EnableDisableControls", the page compares its values
 * with CopyDisplayModeDescription, flags changed rows, switches which width row shows, and marks
 * the host navigation entry and list item. Apply writes the live values, Cancel writes the
 * snapshot back on Windows, and Defaults copies the reference values in before writing.
 */
#pragma warning disable 1591
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime;

namespace Rhino.UI.Internal.OptionsPages
{
  class CurvesObjectsChildPage : Panel, IOptionsPage, IInternalOptionsPage
  {
    /// <summary>
    /// Live view model shared with every binding; the page compares it against its
    /// CopyDisplayModeDescription to detect edits.
    /// </summary>
    DisplayAttributesOptionsViewModel m_viewModel;
    #region controls

    DropDown curve_color_usage_dd;
    SettingsRow curve_color_usage_row;
    ColorDrawable curve_color;
    SettingsRow curve_color_row;

    DropDown curve_width_usage_dd;
    SettingsRow curve_width_usage_row;

    SettingsRow curve_width_row;
    NumericUpDownWithUnitParsing curve_width_stepper;
    NumericUpDownWithUnitParsing curve_width_scale_stepper;
    SettingsRow curve_width_scale_row;
    #endregion

    /// <summary>
    /// Gets the display mode id.
    /// </summary>
    public Guid DisplayModeId
    {
      get
      {
        return this.ViewModel.DisplayModeDescription.Id;
      }
    }

    public string Name { get; set; }

    /// <summary>
    /// Snapshot cloned in the constructor; only OnCancel uses it.
    /// </summary>
    DisplayAttributesOptionsViewModel RestoreViewModel;

    /// <summary>
    /// Optional list entry whose Modified flag mirrors the page; stays null when the page comes
    /// from NewHost.
    /// </summary>
    DisplayModeListItem m_list_item;

    public DisplayAttributesOptionsViewModel ViewModel
    {
      get { return m_viewModel; }
    }
    /// <summary>
    /// The host receives a factory that builds the page from the host itself, vm and dmd, so the
    /// page can later recolor its own navigation entry.
    /// </summary>
    public static OptionsPageHost NewHost(uint doc_sn, Rhino.Display.DisplayModeDescription dmd, DisplayAttributesOptionsViewModel vm)
    {
      return new OptionsPageHost(OptionsDialogPage.PageType.Document, Localization.LocalizeString("Curves", 3905), "Curves", Rhino.Resources.ResourceIds.Tabs_TabDisplaySvg, true, false, (host) => new CurvesObjectsChildPage(host, vm, dmd), null);
    }
    public CurvesObjectsChildPage(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, DisplayModeDescription dmd, DisplayModeListItem item = null)
    {
      this.Host = host;
      DataContext = vm;
      RestoreViewModel = new DisplayAttributesOptionsViewModel();
      // The clone is taken before any control is created or bound, so it keeps the values the view
      // model held when the page was built.
      RestoreViewModel = (DisplayAttributesOptionsViewModel)vm.Clone();

      Name = "Curves";

      m_list_item = item;
      m_viewModel = vm;

      // Order matters: rows need the controls, and InitializeLayout subscribes to PropertyChanged
      // and calls EnableDisableControls, which reads those rows.
      InitializeControls();
      InitializeLayout();
      RegisterControls();
      PopulateControls();
    }

    void InitializeControls()
    {
      this.curve_color_usage_dd = new Eto.Forms.DropDown();
      // DataStore takes the list of descriptions and SelectedIndex the chosen position in it, so
      // the index only makes sense against that list.
      this.curve_color_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.CurveColorUsageDescriptions, DualBindingMode.TwoWay);
      this.curve_color_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.CurveColorUsageIndex, DualBindingMode.TwoWay);

      this.curve_color = new ColorDrawable("CurveColorEto")
      {
        DrawOutline = true,
        FullWidth = true,
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding)
      };

      this.curve_width_usage_dd = new Eto.Forms.DropDown();
      this.curve_width_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.CurveColorWidthDescriptions, DualBindingMode.TwoWay);
      // The selected index here also drives row visibility: 0 shows the scale row, 1 shows the
      // width row.
      this.curve_width_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.CurveColorWidthIndex, DualBindingMode.TwoWay);

      // Absolute width is limited to whole numbers from 1 to 100.
      this.curve_width_stepper = new NumericUpDownWithUnitParsing(true)
      {
        MinValue = 1,
        MaxValue = 100,
        DecimalPlaces = 0,
      };
      curve_width_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.CurveThickness, DualBindingMode.TwoWay);

      // The scale field shows two decimals and no stepper arrows, and sets no minimum or maximum
      // here.
      this.curve_width_scale_stepper = new NumericUpDownWithUnitParsing(true) { DecimalPlaces = 2, ShowStepper = false };
      curve_width_scale_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.CurveThicknessScale, DualBindingMode.TwoWay);
    }
    void InitializeLayout()
    {
      var settings = DisplayAttributesOptionsPage.NewSectionList();

      settings.AddHeader(Localization.LocalizeString("Curve Settings", 3911));
      curve_color_usage_row = settings.AddRow(Localization.LocalizeString("Curve color usage", 3906), curve_color_usage_dd);
      curve_color_row = settings.AddRow(Localization.LocalizeString("Curve color", 3907), this.curve_color);
      curve_width_usage_row = settings.AddRow(Localization.LocalizeString("Curve width usage", 3908), curve_width_usage_dd);
      curve_width_scale_row = settings.AddRow(Localization.LocalizeString("Scale", 3910), curve_width_scale_stepper);
      // Scale and width rows sit next to each other, but EnableDisableControls shows at most one
      // of them.
      curve_width_row = settings.AddRow(Localization.LocalizeString("Width", 3909), curve_width_stepper);

      settings.Width = 1;

      var scrollable = new Scrollable { Content = settings };

      this.Content = scrollable;

      m_viewModel.PropertyChanged += ViewModelChanged;
      EnableDisableControls();
    }
    /// <summary>
    /// Reacts only to the property name "EnableDisableControls"; every other change notification is
    /// ignored.
    /// </summary>
    private void ViewModelChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName.Equals("EnableDisableControls"))
      {
        EnableDisableControls();
      }
    }
    /// <summary>
    /// Non-built-in modes never count as modified; otherwise any one of the five values differing
    /// from the reference copy makes the result true.
    /// </summary>
    public bool CheckModified()
    {
      if (m_viewModel.BuiltIn == false)
      {
        return false;
      }
      var modified = false;

      if (m_viewModel.CopyDisplayModeDescription.CurveColorUsageIndex != m_viewModel.CurveColorUsageIndex ||
          m_viewModel.CopyDisplayModeDescription.CurveColorEto != m_viewModel.CurveColorEto ||
          m_viewModel.CopyDisplayModeDescription.CurveColorWidthIndex != m_viewModel.CurveColorWidthIndex ||
          m_viewModel.CopyDisplayModeDescription.CurveThickness != m_viewModel.CurveThickness ||
          m_viewModel.CopyDisplayModeDescription.CurveThicknessScale != m_viewModel.CurveThicknessScale
      )
      {
        modified = true;
      }

      return modified;
    }
    void EnableDisableControls()
    {
      // Row flags are only refreshed for built-in modes; for other modes they keep whatever value
      // they last had.
      if (m_viewModel.BuiltIn)
      {
        curve_color_usage_row.Modified = (m_viewModel.CopyDisplayModeDescription.CurveColorUsageIndex != m_viewModel.CurveColorUsageIndex);
        curve_color_row.Modified = (m_viewModel.CopyDisplayModeDescription.CurveColorEto != m_viewModel.CurveColorEto);
        curve_width_usage_row.Modified = (m_viewModel.CopyDisplayModeDescription.CurveColorWidthIndex != m_viewModel.CurveColorWidthIndex);
        curve_width_row.Modified = (m_viewModel.CopyDisplayModeDescription.CurveThickness != m_viewModel.CurveThickness);
        curve_width_scale_row.Modified = (m_viewModel.CopyDisplayModeDescription.CurveThicknessScale != m_viewModel.CurveThicknessScale);
      }

      // For example, index 0 shows Scale and hides Width, index 1 does the reverse, and any other
      // index hides both.
      curve_width_scale_row.Visible = m_viewModel.CurveColorWidthIndex == 0;
      curve_width_row.Visible = m_viewModel.CurveColorWidthIndex == 1;

      // Checks the flags set on the rows within Content, then forces the result to false for
      // non-built-in modes.
      bool is_modified = DisplayAttributesOptionsPage.ModifiedValues(this.Content);
      if (m_viewModel.BuiltIn == false)
      {
        is_modified = false;
      }
      if (Host != null)
      {
        if (is_modified)
        {
          // Dark mode uses a lighter blue.
          Host.NavigationTextColor = Rhino.Runtime.HostUtils.RunningInDarkMode ? System.Drawing.Color.FromArgb(72, 137, 255) : System.Drawing.Color.Blue;
          Host.NavigationTextIsBold = true;
        }
        else
        {
          // Color.Empty hands the navigation text color back to the host's default.
          Host.NavigationTextColor = System.Drawing.Color.Empty;
          Host.NavigationTextIsBold = false;
        }
      }
      if (m_list_item != null)
      {
        m_list_item.Modified = is_modified;
      }
    }
    /// <summary>
    /// Toggled by RegisterControls and UnRegisterControls; nothing else in this class reads it.
    /// </summary>
    bool m_control_hook;

    void RegisterControls()
    {
      if (m_control_hook == false)
      {
        m_control_hook = true;
      }
    }
    void UnRegisterControls()
    {
      if (m_control_hook == true)
      {
        m_control_hook = false;
      }
    }
    void PopulateControls()
    {
      ViewModel.DisplayData();
    }

    #region Eto version of Rhino.UI.OptionsPage
    OptionsPageHost Host { get; }
    public string HelpUrl => "DocumentProperties/Display.htm";
    /// <summary>
    /// Each time the page is shown, the view model redisplays its data.
    /// </summary>
    public bool OnShowPage()
    {
      this.PopulateControls();
      return true;
    }
    public bool OnHidePage()
    {
      return true;
    }
    /// <summary>
    /// do_not_write_data is cleared only around the write and set again afterwards, leaving it
    /// true.
    /// </summary>
    public bool OnApply()
    {
      m_viewModel.do_not_write_data = false;
      m_viewModel.ModifyViewportProperties();
      m_viewModel.do_not_write_data = true;
      return true;
    }
    /// <summary>
    /// Only on Windows, the snapshot from construction is written back with
    /// ModifyViewportProperties(null, true).
    /// </summary>
    public void OnCancel()
    {
      if (ObjectProperties.HostUtilsRunningOn.Windows)
      {
        RestoreViewModel.do_not_write_data = false;
        RestoreViewModel.ModifyViewportProperties(null, true);
        RestoreViewModel.do_not_write_data = true;
      }
    }
    public void OnDefaults()
    {
      // Nothing is reset unless the view model reports BuiltInDefaults.
      if (m_viewModel.BuiltInDefaults == false)
      {
        return;
      }
      // The five values are copied with the flag set, then it is cleared for a single write;
      // unlike OnApply, the flag is left false.
      m_viewModel.do_not_write_data = true;
      m_viewModel.CurveColorUsageIndex = m_viewModel.CopyDisplayModeDescription.CurveColorUsageIndex;
      m_viewModel.CurveColorEto = m_viewModel.CopyDisplayModeDescription.CurveColorEto;
      m_viewModel.CurveColorWidthIndex = m_viewModel.CopyDisplayModeDescription.CurveColorWidthIndex;
      m_viewModel.CurveThickness = m_viewModel.CopyDisplayModeDescription.CurveThickness;
      m_viewModel.CurveThicknessScale = m_viewModel.CopyDisplayModeDescription.CurveThicknessScale;
      m_viewModel.do_not_write_data = false;
      m_viewModel.ModifyViewportProperties(null, true);
    }
    public void OnHelp()
    {
      RhinoHelp.Show("Options/View_Displaymode_Options.htm");
    }
    /// <summary>
    /// Does no work and always reports success.
    /// </summary>
    public Commands.Result RunScript(RhinoDoc doc, Commands.RunMode mode)
    {
      return Rhino.Commands.Result.Success;
    }
    #endregion
  }
}
#pragma warning restore 1591
