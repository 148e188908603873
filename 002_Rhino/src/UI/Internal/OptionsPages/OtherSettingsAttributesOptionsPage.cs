/*
 * Provides a page in the options dialog that edits a display mode's menu inclusion, Shade command
 * inclusion, draw-order handling, viewport scale and realtime engine through Eto data binding to a
 * DisplayAttributesOptionsViewModel. Controls and layout are built on the first OnShowPage call,
 * and later shows only call PopulateControls again. When the view model raises PropertyChanged
 * named "EnableDisableControls", each row is compared with CopyDisplayModeDescription, and both
 * the host's navigation text and the optional list item are flagged. A clone of the view model
 * taken at construction is written back by OnCancel. OnApply and OnDefaults push the live values
 * through ModifyViewportProperties.
 */
using Eto.Forms;
using Rhino.Commands;
using Rhino.Display;
using Rhino.Runtime;
using Rhino.UI.Controls;
using System;
using System.ComponentModel;
using System.Drawing;

namespace Rhino.UI.Internal.OptionsPages
{
  class OtherSettingsAttributesOptionsPage : Panel, IOptionsPage, IInternalOptionsPage
  {
    /// <summary>
    /// May be null, in which case CheckModified and EnableDisableControls skip styling the
    /// navigation text.
    /// </summary>
    private OptionsPageHost Host { get; }

    /// <summary>
    /// Reads through ViewModel, which the constructor sets, so it works before the page is first
    /// shown.
    /// </summary>
    public Guid DisplayModeId
    {
      get
      {
        return ViewModel.DisplayModeDescription.Id;
      }
    }

    private DisplayAttributesOptionsViewModel m_viewModel;

    /// <summary>
    /// Snapshot of the view model as it was when the page was constructed. Later edits to
    /// m_viewModel do not reach it, so OnCancel can write back the opening values.
    /// </summary>
    private DisplayAttributesOptionsViewModel RestoreViewModel;

    public string Name { get; set; }

    CheckBox include_in_views_display_mode_menu_chk;
    SettingsRow include_in_views_display_mode_menu_row;

    CheckBox include_in_shade_command_modes_chk;
    SettingsRow iinclude_in_shade_command_modes_row;

    CheckBox honor_draw_order_chk;
    SettingsRow honor_draw_order_row;

    SettingsRow horizontal_row;
    NumericUpDownWithUnitParsing horizontal_stepper;

    SettingsRow vertical_row;
    NumericUpDownWithUnitParsing vertical_stepper;

    SettingsRow separator3_row;

    SettingsRow real_time_display_mode_row;
    DropDown real_time_display_mode_dd;

    /// <summary>
    /// Optional. When present, its Modified flag mirrors the page's modified state.
    /// </summary>
    DisplayModeListItem m_list_item;

    /// <summary>
    /// Guards RegisterControls and UnRegisterControls so that each only flips the flag when the
    /// state actually changes.
    /// </summary>
    bool m_control_hook = false;

    /// <summary>
    /// Set after the first OnShowPage has built the controls and layout.
    /// </summary>
    bool created;

    public DisplayAttributesOptionsViewModel ViewModel { get { return m_viewModel; } }

    public static OptionsPageHost NewHost(uint doc_sn, DisplayModeDescription dmd, DisplayAttributesOptionsViewModel vm)
    {
        // The factory builds the page only when the host asks for it, with no list item, so only
        // the host's navigation text reflects changes.
        return new OptionsPageHost(OptionsDialogPage.PageType.Content, Localization.LocalizeString("Other Settings", 3840), "Other Settings", Rhino.Resources.ResourceIds.Tabs_TabDisplaySvg, true, false, (host) => new OtherSettingsAttributesOptionsPage(host, vm, dmd), null);
    }

    /// <summary>
    /// Only stores state. No controls exist until OnShowPage, so the methods that touch rows must
    /// not run before it.
    /// </summary>
    public OtherSettingsAttributesOptionsPage(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, DisplayModeDescription dmd, DisplayModeListItem item = null)
    {
      Host = host;
      DataContext = vm;

      m_list_item = item;

      RestoreViewModel = new DisplayAttributesOptionsViewModel();
      RestoreViewModel = (DisplayAttributesOptionsViewModel)vm.Clone();

      Name = "Other Settings";
      m_viewModel = vm;

    }

    void InitializeControls()
    {
      include_in_views_display_mode_menu_chk = new CheckBox();
      // These bindings resolve against DataContext, which the constructor set to the same view
      // model.
      include_in_views_display_mode_menu_chk.BindDataContext((CheckBox c) => c.Checked, (DisplayAttributesOptionsViewModel m) => m.InMenu);

      include_in_shade_command_modes_chk = new CheckBox();
      include_in_shade_command_modes_chk.BindDataContext((CheckBox c) => c.Checked, (DisplayAttributesOptionsViewModel m) => m.SupportsShadeCommand);

      honor_draw_order_chk = new CheckBox();
      honor_draw_order_chk.BindDataContext((CheckBox c) => c.Checked, (DisplayAttributesOptionsViewModel m) => m.HonorDrawOrder);

      // Two decimal places with the stepper arrows hidden, so the scale is typed rather than
      // stepped.
      horizontal_stepper = new NumericUpDownWithUnitParsing(true);
      horizontal_stepper.DecimalPlaces = 2;
      horizontal_stepper.ShowStepper = false;
      horizontal_stepper.BindDataContext((NumericUpDownWithUnitParsing c) => c.Value, (DisplayAttributesOptionsViewModel m) => m.HorizontalViewportScale);

      vertical_stepper = new NumericUpDownWithUnitParsing(true);
      vertical_stepper.DecimalPlaces = 2;
      vertical_stepper.ShowStepper = false;
      vertical_stepper.BindDataContext((NumericUpDownWithUnitParsing c) => c.Value, (DisplayAttributesOptionsViewModel m) => m.VerticalViewportScale);

      real_time_display_mode_dd = new DropDown();
      // DataStore is bound before SelectedIndex so the index refers to the list of realtime modes.
      // The SelectedIndex binding is two-way and passes 0 as its default control value.
      real_time_display_mode_dd.BindDataContext((DropDown c) => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.RealTimeDisplayModeDescriptions);
      real_time_display_mode_dd.BindDataContext((DropDown c) => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.RealTimeDisplayModeIndex, DualBindingMode.TwoWay, 0);

    }

    void InitializeLayout()
    {
      // Uses the same section list builder as DisplayAttributesOptionsPage, which also supplies
      // ModifiedValues below.
      var table = DisplayAttributesOptionsPage.NewSectionList();

      table.AddHeader(Localization.LocalizeString("User Interface Options", 3847));
      include_in_views_display_mode_menu_row = table.AddCheckBox(Localization.LocalizeString("Include in View's display mode menu", 3841), include_in_views_display_mode_menu_chk);
      iinclude_in_shade_command_modes_row = table.AddCheckBox(Localization.LocalizeString("Include in Shade command modes", 3842), include_in_shade_command_modes_chk);

      table.AddHeader(Localization.LocalizeString("Object display options", 5489));
      honor_draw_order_row = table.AddCheckBox(Localization.LocalizeString("Honor object draw order", 5488), honor_draw_order_chk);

      table.AddHeader(Localization.LocalizeString("View scaling", 3848));
      horizontal_row = table.AddRow(Localization.LocalizeString("Horizontal scale", 3843), horizontal_stepper);
      vertical_row = table.AddRow(Localization.LocalizeString("Vertical scale", 3844), vertical_stepper);

      // The returned header row is kept so EnableDisableControls can hide it together with the
      // realtime row.
      separator3_row = table.AddHeader(Localization.LocalizeString("Realtime renderer assignment", 3849));
      real_time_display_mode_row = table.AddRow(Localization.LocalizeString("Realtime display engine", 3845), real_time_display_mode_dd);

      var scroll = new Scrollable { Content = table };
      Content = scroll;

      // Subscribes only after every row field exists, because the handler reads them. Since
      // InitializeLayout runs once, the handler is attached only once.
      m_viewModel.PropertyChanged += ViewModelChanged;

      EnableDisableControls();
    }

    void ViewModelChanged(object sender, PropertyChangedEventArgs e)
    {
      // Any other property notification is ignored here, because the bindings already update the
      // controls.
      if (e.PropertyName.Equals("EnableDisableControls"))
      {
        EnableDisableControls();
      }
    }

    /// <summary>
    /// For built-in modes, compares seven live properties with CopyDisplayModeDescription,
    /// including RegisteredPipelineIndex, which has no row on this page. For non-built-in modes it
    /// returns false without touching the host or the list item.
    /// </summary>
    public bool CheckModified()
    {
      if (!m_viewModel.BuiltIn)
        return false;

      var changed = false;

      if (m_viewModel.CopyDisplayModeDescription.InMenu != m_viewModel.InMenu
        || m_viewModel.CopyDisplayModeDescription.SupportsShadeCommand != m_viewModel.SupportsShadeCommand
        || m_viewModel.CopyDisplayModeDescription.HonorDrawOrder != m_viewModel.HonorDrawOrder
        || m_viewModel.CopyDisplayModeDescription.HorizontalViewportScale !=
      m_viewModel.HorizontalViewportScale || m_viewModel.CopyDisplayModeDescription.VerticalViewportScale != m_viewModel.VerticalViewportScale || m_viewModel.CopyDisplayModeDescription.RealTimeDisplayModeIndex != m_viewModel.RealTimeDisplayModeIndex || m_viewModel.CopyDisplayModeDescription.RegisteredPipelineIndex != m_viewModel.RegisteredPipelineIndex)
        changed = true;

      if (Host != null)
      {
        if (changed)
        {
          // Dark mode gets a lighter blue, RGB (72,137,255), so it stays readable on a dark
          // background.
          Host.NavigationTextColor = HostUtils.RunningInDarkMode ? Color.FromArgb(72, 137, 255) : Color.Blue;
          Host.NavigationTextIsBold = true;
        }
        else
        {
          Host.NavigationTextColor = Color.Empty;
          Host.NavigationTextIsBold = false;
        }
      }

      if (m_list_item != null)
        m_list_item.Modified = changed;

      return changed;
    }

    void EnableDisableControls()
    {
      // Per-row Modified flags are set only for built-in modes, where CopyDisplayModeDescription
      // is the reference. For example, if HorizontalViewportScale is 2.00 and the copy holds 1.00,
      // the horizontal row is marked.
      if (m_viewModel.BuiltIn)
      {
        include_in_views_display_mode_menu_row.Modified = !(m_viewModel.CopyDisplayModeDescription.InMenu == m_viewModel.InMenu);
        iinclude_in_shade_command_modes_row.Modified = !(m_viewModel.CopyDisplayModeDescription.SupportsShadeCommand == m_viewModel.SupportsShadeCommand);

        honor_draw_order_row.Modified = !(m_viewModel.CopyDisplayModeDescription.HonorDrawOrder == m_viewModel.HonorDrawOrder);

        horizontal_row.Modified = !(m_viewModel.CopyDisplayModeDescription.HorizontalViewportScale == m_viewModel.HorizontalViewportScale);
        vertical_row.Modified = !(m_viewModel.CopyDisplayModeDescription.VerticalViewportScale == m_viewModel.VerticalViewportScale);

        real_time_display_mode_row.Modified = !(m_viewModel.CopyDisplayModeDescription.RealTimeDisplayModeIndex == m_viewModel.RealTimeDisplayModeIndex);
      }

      // The realtime engine section appears only when the current display mode supports shading.
      real_time_display_mode_row.Visible = m_viewModel.DisplayModeDescription.SupportsShading;
      separator3_row.Visible = m_viewModel.DisplayModeDescription.SupportsShading;

      // Gathers the row flags from the laid-out Content, so it depends on InitializeLayout having
      // set Content.
      var modified = DisplayAttributesOptionsPage.ModifiedValues(Content);

      // Non-built-in modes never show as modified, which resets the host styling to plain.
      if (!m_viewModel.BuiltIn)
        modified = false;

      if (Host != null)
      {
        if (modified)
        {
          Host.NavigationTextColor = HostUtils.RunningInDarkMode ? Color.FromArgb(72, 137, 255) : Color.Blue;
          Host.NavigationTextIsBold = true;
        }
        else
        {
          Host.NavigationTextColor = Color.Empty;
          Host.NavigationTextIsBold = false;
        }
      }

      if (m_list_item != null)
        m_list_item.Modified = modified;
    }

    void RegisterControls()
    {
      if (!m_control_hook)
      {

        m_control_hook = true;
      }
    }

    void UnRegisterControls()
    {
      if (m_control_hook)
      {
        m_control_hook = false;
      }
    }
    void PopulateControls()
    {
      ViewModel.DisplayData();
    }
    public string HelpUrl => "DocumentProperties/Display.htm";

    public bool OnShowPage()
    {

      // Controls must exist before the layout places them into rows. Layout must come before
      // PopulateControls, because refreshing the data can raise the notification that reads the
      // rows.
      if (!created)
      {
        InitializeControls();
        InitializeLayout();
        RegisterControls();
        PopulateControls();

        created = true;
      }
      else
      {
        PopulateControls();
      }

      return true;
    }

    public bool OnHidePage()
    {
      return true;
    }

    public bool OnApply()
    {
      // Clears do_not_write_data only for this call and sets it back to true afterwards, whatever
      // its earlier value was.
      m_viewModel.do_not_write_data = false;

      m_viewModel.ModifyViewportProperties(null, false);

      m_viewModel.do_not_write_data = true;

      return true;
    }

    public void OnCancel()
    {
      // Runs only on Windows. It writes back the construction-time snapshot, with true as the
      // second argument, in the same way OnApply uses its flag.
      if (ObjectProperties.HostUtilsRunningOn.Windows)
      {
        RestoreViewModel.do_not_write_data = false;
        RestoreViewModel.ModifyViewportProperties(null, true);
        RestoreViewModel.do_not_write_data = true;
      }
    }

    public void OnDefaults()
    {
      // Does nothing unless BuiltInDefaults is set.
      if (!m_viewModel.BuiltInDefaults)
        return;

      // The flag stays true while the seven properties are copied back from
      // CopyDisplayModeDescription. It is then cleared once, for the single
      // ModifyViewportProperties call, and stays false afterwards.
      m_viewModel.do_not_write_data = true;

      m_viewModel.InMenu = m_viewModel.CopyDisplayModeDescription.InMenu;
      m_viewModel.SupportsShadeCommand = m_viewModel.CopyDisplayModeDescription.SupportsShadeCommand;
      m_viewModel.HonorDrawOrder = m_viewModel.CopyDisplayModeDescription.HonorDrawOrder;
      m_viewModel.HorizontalViewportScale = m_viewModel.CopyDisplayModeDescription.HorizontalViewportScale;
      m_viewModel.VerticalViewportScale = m_viewModel.CopyDisplayModeDescription.VerticalViewportScale;
      m_viewModel.RealTimeDisplayModeIndex = m_viewModel.CopyDisplayModeDescription.RealTimeDisplayModeIndex;
      m_viewModel.RegisteredPipelineIndex = m_viewModel.CopyDisplayModeDescription.RegisteredPipelineIndex;

      m_viewModel.do_not_write_data = false;
      m_viewModel.ModifyViewportProperties(null, true);
    }

    public void OnHelp()
    {
      RhinoHelp.Show("Options/View_Displaymode_Options.htm");
    }

    /// <summary>
    /// Does no scripted work and always reports success.
    /// </summary>
    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      return Result.Success;
    }
  }
}
