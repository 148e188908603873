/*
 * Builds the points page of a display mode's options. It has three style drop-downs, for point
 * objects, point clouds and point cloud control points, each paired with a size field, and all are
 * two-way bound to the DisplayAttributesOptionsViewModel set as DataContext. The constructor
 * clones the view model for Cancel, creates the controls, lays them out under two headers, and
 * asks the view model to display its data. A PropertyChanged named "EnableDisableControls" makes
 * the page compare its six values with CopyDisplayModeDescription, flag changed rows, and color
 * the host navigation entry and list item. Apply writes the live values, Cancel writes the clone
 * back on Windows, and Defaults copies the reference values in before writing.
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
  class PointsObjectsChildPage : Panel, IOptionsPage, IInternalOptionsPage
  {
    /// <summary>
    /// Live view model behind every binding, compared with its CopyDisplayModeDescription to find
    /// edits.
    /// </summary>
    DisplayAttributesOptionsViewModel m_viewModel;
    #region controls

    DropDown point_style_dd;
    SettingsRow point_style_row;
    NumericUpDownWithUnitParsing point_style_size_stepper;
    SettingsRow point_style_size_row;

    DropDown point_cloud_style_dd;
    SettingsRow point_cloud_style_row;
    NumericUpDownWithUnitParsing point_cloud_style_size_stepper;
    SettingsRow point_cloud_style_size_row;

    DropDown point_cloud_cp_style_dd;
    SettingsRow point_cloud_cp_style_row;
    NumericUpDownWithUnitParsing point_cloud_cp_style_size_stepper;
    SettingsRow point_cloud_cp_style_size_row;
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
    /// Clone made at construction; OnCancel writes it back.
    /// </summary>
    DisplayAttributesOptionsViewModel RestoreViewModel;
    /// <summary>
    /// May be null; when set, its Modified flag follows the page.
    /// </summary>
    DisplayModeListItem m_list_item;

    public DisplayAttributesOptionsViewModel ViewModel
    {
      get { return m_viewModel; }
    }
    /// <summary>
    /// The factory handed to the host builds the page with that host, so no list item is passed and
    /// m_list_item stays null.
    /// </summary>
    public static OptionsPageHost NewHost(uint doc_sn, Rhino.Display.DisplayModeDescription dmd, DisplayAttributesOptionsViewModel vm)
    {
      return new OptionsPageHost(OptionsDialogPage.PageType.Document, Localization.LocalizeString("Points", 3912), "Points", Rhino.Resources.ResourceIds.Tabs_TabDisplaySvg, true, false, (host) => new PointsObjectsChildPage(host, vm, dmd), null);
    }
    public PointsObjectsChildPage(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, DisplayModeDescription dmd, DisplayModeListItem list_item = null)
    {
      this.Host = host;
      DataContext = vm;
      RestoreViewModel = new DisplayAttributesOptionsViewModel();
      // Cloned before the controls exist and are bound, so it holds the values from the moment the
      // page was built.
      RestoreViewModel = (DisplayAttributesOptionsViewModel)vm.Clone();
      m_list_item = list_item;

      Name = "Points";
      m_viewModel = vm;

      // InitializeLayout needs the controls, and it calls EnableDisableControls, which needs the
      // rows; these steps therefore run in this order.
      InitializeControls();
      InitializeLayout();
      RegisterControls();
      PopulateControls();
    }

    void InitializeControls()
    {
      this.point_style_dd = new Eto.Forms.DropDown();
      // The DataStore gets the list of descriptions; SelectedIndex is the position in that list.
      this.point_style_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.PointStyleDescriptions, DualBindingMode.TwoWay);
      this.point_style_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.PointStyleIndex, DualBindingMode.TwoWay);

      // Sizes are whole numbers from 1 to 10; the other two size fields use the same limits.
      this.point_style_size_stepper = new NumericUpDownWithUnitParsing(true)
      {
        MinValue = 1,
        MaxValue = 10,
        DecimalPlaces = 0,
      };
      point_style_size_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.PointStyleSize, DualBindingMode.TwoWay);


      this.point_cloud_style_dd = new Eto.Forms.DropDown();
      // All three drop-downs draw on the same PointStyleDescriptions list and differ only in which
      // index they bind.
      this.point_cloud_style_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.PointStyleDescriptions, DualBindingMode.TwoWay);
      this.point_cloud_style_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.PointCloudStyleIndex, DualBindingMode.TwoWay);

      this.point_cloud_style_size_stepper = new NumericUpDownWithUnitParsing(true)
      {
        MinValue = 1,
        MaxValue = 10,
        DecimalPlaces = 0,
      };
      point_cloud_style_size_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.PointCloudSize, DualBindingMode.TwoWay);

      this.point_cloud_cp_style_dd = new Eto.Forms.DropDown();
      this.point_cloud_cp_style_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.PointStyleDescriptions, DualBindingMode.TwoWay);
      this.point_cloud_cp_style_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.PointCloudControlPointIndex, DualBindingMode.TwoWay);

      this.point_cloud_cp_style_size_stepper = new NumericUpDownWithUnitParsing(true)
      {
        MinValue = 1,
        MaxValue = 10,
        DecimalPlaces = 0,
      };
      point_cloud_cp_style_size_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.PointCloudCPSize, DualBindingMode.TwoWay);
    }
    void InitializeLayout()
    {
      var settings = DisplayAttributesOptionsPage.NewSectionList();

      // Two headers split the rows: one row pair for point objects, then two pairs for point
      // clouds.
      settings.AddHeader(Localization.LocalizeString("Point object settings", 3919));

      point_style_row = settings.AddRow(Localization.LocalizeString("Point style", 3913), point_style_dd);
      point_style_size_row = settings.AddRow(Localization.LocalizeString("Size", 3914), point_style_size_stepper);

      settings.AddHeader(Localization.LocalizeString("PointCloud object settings", 3920));

      point_cloud_style_row = settings.AddRow(Localization.LocalizeString("PointCloud style", 3915), point_cloud_style_dd);
      point_cloud_style_size_row = settings.AddRow(Localization.LocalizeString("Size", 3916), point_cloud_style_size_stepper);

      point_cloud_cp_style_row = settings.AddRow(Localization.LocalizeString("PointCloud control point style", 3917), point_cloud_cp_style_dd);
      point_cloud_cp_style_size_row = settings.AddRow(Localization.LocalizeString("Size", 3918), point_cloud_cp_style_size_stepper);

      settings.Width = 1;

      var scrollable = new Scrollable { Content = settings };

      this.Content = scrollable;

      // After subscribing, one immediate call sets the row flags and navigation marking for the
      // current state.
      m_viewModel.PropertyChanged += ViewModelChanged;
      EnableDisableControls();
    }
    /// <summary>
    /// Only the notification named "EnableDisableControls" triggers a refresh.
    /// </summary>
    private void ViewModelChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName.Equals("EnableDisableControls"))
      {
        EnableDisableControls();
      }
    }
    /// <summary>
    /// Returns false for any non-built-in mode; for built-in ones, true as soon as any of the six
    /// values differs from the reference copy.
    /// </summary>
    public bool CheckModified()
    {
      if (m_viewModel.BuiltIn == false)
      {
        return false;
      }
      var modified = false;

      if (m_viewModel.CopyDisplayModeDescription.PointStyleIndex != m_viewModel.PointStyleIndex ||
          m_viewModel.CopyDisplayModeDescription.PointStyleSize != m_viewModel.PointStyleSize ||
          m_viewModel.CopyDisplayModeDescription.PointCloudStyleIndex != m_viewModel.PointCloudStyleIndex ||
          m_viewModel.CopyDisplayModeDescription.PointCloudSize != m_viewModel.PointCloudSize ||
          m_viewModel.CopyDisplayModeDescription.PointCloudControlPointIndex != m_viewModel.PointCloudControlPointIndex ||
          m_viewModel.CopyDisplayModeDescription.PointCloudCPSize != m_viewModel.PointCloudCPSize
      )
      {
        modified = true;
      }

      return modified;
    }
    /// <summary>
    /// Unlike the curve page, no row is ever hidden here; only the Modified flags and navigation
    /// marking change.
    /// </summary>
    void EnableDisableControls()
    {
      // For non-built-in modes, the row flags are left as they were.
      if (m_viewModel.BuiltIn)
      {
        point_style_row.Modified = m_viewModel.CopyDisplayModeDescription.PointStyleIndex != m_viewModel.PointStyleIndex;
        point_style_size_row.Modified = m_viewModel.CopyDisplayModeDescription.PointStyleSize != m_viewModel.PointStyleSize;
        point_cloud_style_row.Modified = m_viewModel.CopyDisplayModeDescription.PointCloudStyleIndex != m_viewModel.PointCloudStyleIndex;
        point_cloud_style_size_row.Modified = m_viewModel.CopyDisplayModeDescription.PointCloudSize != m_viewModel.PointCloudSize;
        point_cloud_cp_style_row.Modified = m_viewModel.CopyDisplayModeDescription.PointCloudControlPointIndex != m_viewModel.PointCloudControlPointIndex;
        point_cloud_cp_style_size_row.Modified = m_viewModel.CopyDisplayModeDescription.PointCloudCPSize != m_viewModel.PointCloudCPSize;

      }

      // The result comes from the flags set on rows under Content, and non-built-in modes override
      // it to false.
      bool is_modified = DisplayAttributesOptionsPage.ModifiedValues(this.Content);
      if (m_viewModel.BuiltIn == false)
      {
        is_modified = false;
      }
      if (Host != null)
      {
        if (is_modified)
        {
          // Built-in mode with edits: bold text, in lighter blue under dark mode and plain blue
          // otherwise.
          Host.NavigationTextColor = Rhino.Runtime.HostUtils.RunningInDarkMode ? System.Drawing.Color.FromArgb(72, 137, 255) : System.Drawing.Color.Blue;
          Host.NavigationTextIsBold = true;
        }
        else
        {
          // No edits: the color is reset to Color.Empty and bold is turned off.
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
    /// RegisterControls sets this flag and UnRegisterControls clears it, each only if it is not
    /// already in that state.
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
    /// <summary>
    /// Filling the controls is left to the view model's DisplayData; OnShowPage calls it again.
    /// </summary>
    void PopulateControls()
    {
      ViewModel.DisplayData();
    }

    #region Eto version of Rhino.UI.OptionsPage
    OptionsPageHost Host { get; }
    public string HelpUrl => "DocumentProperties/Display.htm";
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
    /// The flag is cleared just for this write and set back to true afterwards.
    /// </summary>
    public bool OnApply()
    {
      m_viewModel.do_not_write_data = false;
      m_viewModel.ModifyViewportProperties();
      m_viewModel.do_not_write_data = true;
      return true;
    }
    /// <summary>
    /// Has no effect off Windows; on Windows the construction-time clone is written with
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
    /// <summary>
    /// Returns at once unless BuiltInDefaults is true.
    /// </summary>
    public void OnDefaults()
    {
      if (m_viewModel.BuiltInDefaults == false)
      {
        return;
      }
      // All six values are copied from the reference while the flag is set, then one write follows
      // with the flag cleared and left false.
      m_viewModel.do_not_write_data = true;
      m_viewModel.PointStyleIndex = m_viewModel.CopyDisplayModeDescription.PointStyleIndex;
      m_viewModel.PointStyleSize = m_viewModel.CopyDisplayModeDescription.PointStyleSize;
      m_viewModel.PointCloudStyleIndex = m_viewModel.CopyDisplayModeDescription.PointCloudStyleIndex;
      m_viewModel.PointCloudSize = m_viewModel.CopyDisplayModeDescription.PointCloudSize;
      m_viewModel.PointCloudControlPointIndex = m_viewModel.CopyDisplayModeDescription.PointCloudControlPointIndex;
      m_viewModel.PointCloudCPSize = m_viewModel.CopyDisplayModeDescription.PointCloudCPSize;
      m_viewModel.do_not_write_data = false;
      m_viewModel.ModifyViewportProperties(null, true);
    }
    public void OnHelp()
    {
      RhinoHelp.Show("Options/View_Displaymode_Options.htm");
    }
    /// <summary>
    /// Performs nothing and returns Success.
    /// </summary>
    public Commands.Result RunScript(RhinoDoc doc, Commands.RunMode mode)
    {
      return Rhino.Commands.Result.Success;
    }
    #endregion
  }
}
#pragma warning restore 1591
