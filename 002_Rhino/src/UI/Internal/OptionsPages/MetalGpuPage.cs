/*
 * Builds the GPU options page as a single antialiasing drop-down bound to a
 * MetalGpuSettingsViewModel. The view model writes the sample count as soon as the selection
 * changes. For that reason the page's apply, cancel and defaults hooks do nothing, and RunScript
 * reports Cancel.
 */
using System.Linq.Expressions;
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.Display;
using Rhino.Runtime;
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.Internal.OptionsPages;

namespace Rhino.UI.Internal.OptionsPages
{
  class MetalGpuPage : Panel, IOptionsPage
  {
    private OptionsPageHost Host { get; }

    /// <summary>
    /// The Defaults button is shown and the Apply button is hidden.
    /// </summary>
    public static OptionsPageHost NewHost()
    {
      return new OptionsPageHost(
        OptionsDialogPage.PageType.Child,
        Localization.LocalizeString("GPU", 4294),
        "GPU",
        ResourceIds.AppleMetalLogoPng,
        true,
        false,
        host => new MetalGpuPage(host));
    }

    private MetalGpuPage(OptionsPageHost host)
    {
      Host = host;
      // The DataContext must be set before CreateUi so that the bindings made there resolve
      // against this view model.
      DataContext = new MetalGpuSettingsViewModel(Host);
      Content = CreateUi();
    }

    private Panel CreateUi()
    {
      var pnl = new Panel();

      var ddAntialiasMode = new DropDown();
      // Items come from AntialiasModes, and SelectedIndex is bound to SelectedAntialiasMode, so
      // picking an entry changes the stored setting at once.
      ddAntialiasMode.BindDataContext(m => m.DataStore, (MetalGpuSettingsViewModel m) => m.AntialiasModes);
      ddAntialiasMode.SelectedIndexBinding.BindDataContext((MetalGpuSettingsViewModel m) => m.SelectedAntialiasMode);

      var optList = new OptionsList();
      optList.AddSection(Localization.LocalizeString("Appearance Settings", 4295));
      optList.AddSectionItem(Localization.LocalizeString("Antialiasing:", 4296), ddAntialiasMode);

      pnl.Content = optList;
      return pnl;
    }

    public bool OnApply() { return true; }

    public void OnCancel() { }

    public void OnDefaults() { }

    public void OnHelp()
    {
      RhinoHelp.Show("options/view_gpu.htm");
    }

    public bool OnHidePage()
    {
      // OnApply does no work on this page, so on macOS this call changes nothing and the page
      // always agrees to hide.
      if (HostUtils.RunningOnOSX)
        OnApply();
      return true;
    }

    public bool OnShowPage()
    {
      return true;
    }

    public Commands.Result RunScript(RhinoDoc doc, Commands.RunMode mode)
    {
      return Commands.Result.Cancel;
    }
  }
}
