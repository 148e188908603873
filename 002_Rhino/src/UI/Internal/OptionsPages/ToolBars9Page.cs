using Eto.Forms;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanelDialogs;
using Rhino.Commands;
using Rhino.Runtime;

namespace Rhino.UI.Internal.OptionsPages
{
  class ToolBars9Page : Panel, IOptionsPage
  {
    public static OptionsPageHost NewHost(uint doc_sn)
    {
        var assembly = typeof(ToolBars9Page).Assembly;
        // children stays null, so this page has no child pages under it.
        OptionsDialogPage[] children = null;
        // The caption, and so the page's name in the dialog, depends on whether new window layouts
        // are in use. That choice is fixed when the host is created.
        string caption = UI.Internal.TabPanels.ToolbarSettings.UseNewWindowLayouts ? Localization.LocalizeString("Toolbars & Window Layouts", 4925) : Localization.LocalizeString("Toolbars", 4926);
        return new OptionsPageHost(
          OptionsDialogPage.PageType.Application,
          caption,
          caption,
          Rhino.Resources.ResourceIds.Svg_ToolbarLayoutSvg,
          false, false,
          host => new ToolBars9Page(doc_sn),
          children);
    }

    public bool OnShowPage()
    {
      UpdateBindings(BindingUpdateMode.Destination);
      return true;
    }

    public bool OnHidePage()
    {
      return true;
    }

    public bool OnApply()
    {
      return true;
    }

    public void OnCancel()
    {
      // Revert runs only when Content is still the SettingsDialogContent set in the constructor.
      // Any other content makes cancel do nothing.
      if (Content is SettingsDialogContent controls)
      {
        controls.RevertSettings();
      }
    }

    public void OnDefaults()
    { }

    public void OnHelp()
    {
      RhinoHelp.Show("options/toolbars.htm");
    }

    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      // This page reports Failure when run as a script, unlike the sub-page, which returns
      // Success.
      return Result.Failure;
    }

    public ToolBars9Page(uint docRuntimeSerialNumber)
    {
      if (HostUtils.RunningOnOSX)
      {
        // On OSX, the options page must not resize with its contents, because the size it
        // starts out with is the right size.  The following line is a terrible hack made more
        // terrible by the inability to reliably access the window that contains the page to
        // call SetClientSize().  Putting a fixed width into the first child control keeps its
        // parent from resizing and its parents from resizing.
        Width = 300;
      }
      // The return value is ignored, so ui may be null if no instance could be obtained. It is
      // handed to SettingsDialogContent as is.
      UIInstance.TryGetNewOrExistingInstance(docRuntimeSerialNumber, out var ui);
      this.Content = new SettingsDialogContent(ui);
    }
  }
}
