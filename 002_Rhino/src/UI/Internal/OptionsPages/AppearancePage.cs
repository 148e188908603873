/*
 * Options page for appearance. On Windows it shows AppearancePanel and registers a Colors subpage
 * under it. On other platforms it puts a ColorsPage directly in the scroll area and has no
 * subpages. Apply, cancel, defaults, show and script calls go to the panel's view model, and
 * cancel and defaults also reach the embedded ColorsPage when it exists.
 */
namespace Rhino.UI.Internal.OptionsPages
{
  public class AppearancePage : Eto.Forms.Scrollable, IOptionsPage, IHelp
  {
    OptionsPageHost Host { get; }

    AppearancePanel ContentPanel { get; }
    public string HelpUrl => ContentPanel.HelpUrl;

    internal static OptionsPageHost NewHost(uint doc_sn)
    {
      // Stays null off Windows, because the colors page is shown inside this page there.
      OptionsDialogPage[] pages = null;
      if (Rhino.Runtime.HostUtils.RunningOnWindows)
        pages = new OptionsDialogPage[] {
          ColorsPage.NewHost(doc_sn)
        };
      return new OptionsPageHost(
        OptionsDialogPage.PageType.Options,
        Localization.LocalizeString("Appearance", 2770),
        "Appearance",
        Resources.ResourceIds.SettingsAppearanceSvg,
        true,
        false,
        host => new AppearancePage(host, doc_sn),
        pages);
    }

    public bool OnApply()
    {
      ViewModel.OnApply();
      return true;
    }
    public void OnCancel()
    {
      ViewModel.OnCancel();
      m_colorspage_for_mac?.OnCancel();
    }

    public void OnDefaults()
    {
      ViewModel.OnDefaults();
      if (null != m_colorspage_for_mac)
        m_colorspage_for_mac.OnDefaults();
      // Refreshes the bound controls so the reset values appear on screen.
      UpdateBindings(Eto.Forms.BindingUpdateMode.Destination);
    }

    public void OnHelp()
    {
      RhinoHelp.Show(HelpUrl);
    }

    public bool OnHidePage()
    {
      return true;
    }

    /// <summary>
    /// Stays null on Windows, so the calls that use it are skipped there.
    /// </summary>
    ColorsPage m_colorspage_for_mac;

    public bool OnShowPage()
    {
      ViewModel.OnShowPage();
      return true;
    }
    public Commands.Result RunScript(RhinoDoc doc, Commands.RunMode mode)
    {
      return ViewModel.RunScript(doc, mode);
    }

    AppearanceViewModel _vm;
    AppearanceViewModel ViewModel => _vm;

    public AppearancePage(OptionsPageHost host, uint docRuntimeSerialNumber)
    {
      Host = host;
      ContentPanel = new AppearancePanel(host, docRuntimeSerialNumber);
      // The page reuses the panel's view model, so both work on the same settings state.
      _vm = ContentPanel.ViewModel;
      Border = Eto.Forms.BorderType.None;
      if (Rhino.Runtime.HostUtils.RunningOnWindows)
      {
        base.Content = ContentPanel;
      }
      else
      {
        m_colorspage_for_mac = new ColorsPage(host, docRuntimeSerialNumber);
        base.Content = m_colorspage_for_mac;
      }
    }
  }
}
