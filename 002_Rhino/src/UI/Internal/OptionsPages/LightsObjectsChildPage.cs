/*
 * A Panel options page with one checkbox that sets whether lights in a display mode are drawn
 * using their light color. The checkbox binds to a shared view model through DataContext. When the
 * view model raises "EnableDisableControls", the page compares the live value with the view
 * model's CopyDisplayModeDescription and marks the row, host navigation text and list item as
 * modified. Apply writes through ModifyViewportProperties. Cancel replays a clone taken at
 * construction, and Defaults copies the value back from the description copy.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Result = Rhino.Commands.Result;
using Rhino.UI.Controls;
using Rhino.UI.ObjectProperties;

namespace Rhino.UI.Internal.OptionsPages
{
  class LightsObjectsChildPage : Panel, IOptionsPage, IInternalOptionsPage
  {
    /// <summary>
    /// Shared with the caller and bound to the checkbox, so checkbox edits land directly in this
    /// instance.
    /// </summary>
    private DisplayAttributesOptionsViewModel m_viewModel;

    private CheckBox draw_lights_using_light_color_chk;

    private SettingsRow draw_lights_using_light_color_row;

    private DisplayModeListItem m_list_item;

    /// <summary>
    /// Snapshot cloned from the view model when the page is built; OnCancel writes it back to undo
    /// edits made since then.
    /// </summary>
    private DisplayAttributesOptionsViewModel RestoreViewModel;

    /// <summary>
    /// Makes RegisterControls and UnRegisterControls each take effect once until the other runs.
    /// </summary>
    private bool m_control_hook;

    public Guid DisplayModeId
    {
      get
      {
        return this.ViewModel.DisplayModeDescription.Id;
      }
    }

    public string Name { get; set; }

    public DisplayAttributesOptionsViewModel ViewModel
    {
      get
      {
        return this.m_viewModel;
      }
    }
    /// <summary>
    /// The factory builds the page only when the host asks for it, and passes no list item, so
    /// list-item marking is skipped for these pages.
    /// </summary>
    public static OptionsPageHost NewHost(uint doc_sn, Rhino.Display.DisplayModeDescription dmd, DisplayAttributesOptionsViewModel vm)
    {
      return new OptionsPageHost(OptionsDialogPage.PageType.Document, Localization.LocalizeString("Lights", 4004), "Lights", Rhino.Resources.ResourceIds.Tabs_TabDisplaySvg, true, false, (host) => new LightsObjectsChildPage(host, vm, dmd, null), null);
    }

    public LightsObjectsChildPage(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, Rhino.Display.DisplayModeDescription dmd, DisplayModeListItem item = null)
    {
      Host = host;
      // Set before InitializeControls so the checkbox binding resolves against vm.
      DataContext = vm;
      RestoreViewModel = new DisplayAttributesOptionsViewModel();
      RestoreViewModel = (DisplayAttributesOptionsViewModel)vm.Clone();
      Name = "Lights";
      this.m_viewModel = vm;
      this.m_list_item = item;
      this.InitializeControls();
      // Must follow InitializeControls: layout places the checkbox, and its EnableDisableControls
      // call reads the row it creates.
      this.InitializeLayout();
      this.RegisterControls();
      this.PopulateControls();
    }

    private void InitializeControls()
    {
      this.draw_lights_using_light_color_chk = new CheckBox();
      this.draw_lights_using_light_color_chk.BindDataContext((CheckBox c) => c.Checked, (DisplayAttributesOptionsViewModel m) => m.DrawLightsUsingLightColor);
    }

    private void InitializeLayout()
    {
      SettingsList list = DisplayAttributesOptionsPage.NewSectionList(null);
      list.AddHeader(Localization.LocalizeString("Light Settings", 4006));
      this.draw_lights_using_light_color_row = list.AddCheckBox(Localization.LocalizeString("Draw lights using light color", 4005), this.draw_lights_using_light_color_chk);
      list.Width = 1;
      Scrollable sl = new Scrollable();
      sl.Content = list;
      this.Content = sl;

      this.m_viewModel.PropertyChanged += this.ViewModelChanged;
      this.EnableDisableControls();
    }

    private void ViewModelChanged(object sender, PropertyChangedEventArgs e)
    {
      // Other property names are ignored.
      if (e.PropertyName.Equals("EnableDisableControls"))
      {
        this.EnableDisableControls();
      }
    }

    /// <summary>
    /// Non-built-in modes never report changes; otherwise true only if the live value differs from
    /// the copy, e.g. copy true, live false gives true.
    /// </summary>
    public bool CheckModified()
    {
      if (!this.m_viewModel.BuiltIn)
      {
        return false;
      }
      bool flag = false;
      if (this.m_viewModel.CopyDisplayModeDescription.DrawLightsUsingLightColor != this.m_viewModel.DrawLightsUsingLightColor)
      {
        flag = true;
      }
      return flag;
    }

    private void EnableDisableControls()
    {
      // Row is flagged by itself, independent of BuiltIn; copy false and live true marks it.
      this.draw_lights_using_light_color_row.Modified = !(this.m_viewModel.CopyDisplayModeDescription.DrawLightsUsingLightColor == this.m_viewModel.DrawLightsUsingLightColor);
      // The page-wide flag is then forced false for non-built-in modes before driving the host and
      // list item.
      bool flag = DisplayAttributesOptionsPage.ModifiedValues(this.Content);
      if (!this.m_viewModel.BuiltIn)
      {
        flag = false;
      }
      if (this.Host != null)
      {
        if (flag)
        {
          // A lighter blue is used in dark mode so the bold label stays readable.
          Host.NavigationTextColor = Rhino.Runtime.HostUtils.RunningInDarkMode ? Color.FromArgb(72, 137, 255) : Color.Blue;
          Host.NavigationTextIsBold = true;
        }
        else
        {
          Host.NavigationTextColor = Color.Empty;
          Host.NavigationTextIsBold = false;
        }
      }
      if (this.m_list_item != null)
      {
        this.m_list_item.Modified = flag;
      }
    }

    private OptionsPageHost Host { get; }

    private void RegisterControls()
    {
      if (this.m_control_hook)
      {
        return;
      }

      this.m_control_hook = true;
    }

    private void UnRegisterControls()
    {
      if (!this.m_control_hook)
      {
        return;
      }

      this.m_control_hook = false;
    }

    private void PopulateControls()
    {
      this.ViewModel.DisplayData();
    }

    public string HelpUrl
    {
      get
      {
        return "DocumentProperties/Display.htm";
      }
    }

    public bool OnShowPage()
    {
      this.PopulateControls();
      return true;
    }

    public bool OnHidePage()
    {
      return true;
    }

    public bool OnApply()
    {
      // The flag is cleared only around the call so ModifyViewportProperties writes, then restored
      // to true.
      this.m_viewModel.do_not_write_data = false;
      this.m_viewModel.ModifyViewportProperties(null, false);
      this.m_viewModel.do_not_write_data = true;
      return true;
    }

    public void OnCancel()
    {
      // Outside Windows this returns without restoring the snapshot.
      if (!HostUtilsRunningOn.Windows)
      {
        return;
      }
      this.RestoreViewModel.do_not_write_data = false;
      RestoreViewModel.ModifyViewportProperties(null, true);
      this.RestoreViewModel.do_not_write_data = true;
    }

    public void OnDefaults()
    {
      // Only modes with BuiltInDefaults reset.
      if (!this.m_viewModel.BuiltInDefaults)
      {
        return;
      }
      // The value is assigned while writing is suppressed, then one ModifyViewportProperties call
      // applies it, leaving do_not_write_data false afterward.
      this.m_viewModel.do_not_write_data = true;
      this.m_viewModel.DrawLightsUsingLightColor = this.m_viewModel.CopyDisplayModeDescription.DrawLightsUsingLightColor;
      this.m_viewModel.do_not_write_data = false;
      this.m_viewModel.ModifyViewportProperties(null, true);
    }

    public void OnHelp()
    {
      RhinoHelp.Show("Options/View_Displaymode_Options.htm");
    }

    /// <summary>
    /// Scripting does nothing and always reports Success.
    /// </summary>
    public Result RunScript(Rhino.RhinoDoc doc, RunMode mode)
    {
      return Result.Success;
    }
  }
}
