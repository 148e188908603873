/*
 * Wraps an IOptionsPage in an OptionsDialogPage so the options dialog can host it. The factory
 * builds the page the first time PageControl is read, and that page is reused afterwards. Until
 * then, the activate, apply, cancel, defaults and help calls behave as if there were nothing to
 * do. A separate static class holds settable hooks: a package-install delegate and a
 * restart-required flag.
 */
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Commands;
using Rhino.UI.Internal.OptionsPages;

namespace Rhino.UI.Internal.OptionsPages
{
  public class OptionsPageHost : OptionsDialogPage
  {
    private string _localizedTitle;
    private readonly string _imageResourId;
    private readonly bool _showDefaultsButton;
    private readonly bool _showApplyButton;
    private IOptionsPage _optionsPage;
    private readonly Func<OptionsPageHost, IOptionsPage> _newPanelFunc;

    internal Guid DisplayModeId { get; set; } = Guid.Empty;

    [Obsolete("Use the constructor that take a PageType")]
    public OptionsPageHost(
      string localizedTitle,
      string englishTitle,
      string imageResourId,
      bool showDefaultsButton,
      bool showApplyButton,
      Func<OptionsPageHost, IOptionsPage> newPanelFunc)
      : base(englishTitle)
    {
      _localizedTitle = localizedTitle;
      _imageResourId = imageResourId;
      _showDefaultsButton = showDefaultsButton;
      _showApplyButton = showApplyButton;
      _newPanelFunc = newPanelFunc;
    }

    public OptionsPageHost(
      PageType pageType,
      string localizedTitle,
      string englishTitle,
      string imageResourId,
      bool showDefaultsButton,
      bool showApplyButton,
      Func<OptionsPageHost, IOptionsPage> newPanelFunc,
      IEnumerable<OptionsDialogPage> childPages = null)
      : base(englishTitle)
    {
      OptionsPageType = pageType;

      _localizedTitle = localizedTitle;
      _imageResourId = imageResourId;
      _showDefaultsButton = showDefaultsButton;
      _showApplyButton = showApplyButton;
      _newPanelFunc = newPanelFunc;

      // A null childPages leaves Children unchanged.
      if (childPages != null)
        Children.AddRange(childPages);
    }

    public override object PageControl
    {
      // The factory runs at most once per host, and later reads return the same page.
      get { return _optionsPage ?? (_optionsPage = _newPanelFunc.Invoke(this)); }
    }

    /// <summary>
    /// Unlike PageControl, this never triggers creation and stays null until PageControl has been
    /// read.
    /// </summary>
    internal IOptionsPage CreatedPageControl
    {
      get { return _optionsPage; }
    }

    public override string LocalPageTitle
    {
      get { return _localizedTitle; }
    }

    /// <summary>
    /// The localized title is kept here, and the English title goes to the base class.
    /// </summary>
    internal void SetPageTitle(string localizedTitle, string englishTitle)
    {
      _localizedTitle = localizedTitle;
      SetEnglishPageTitle(englishTitle);
    }


    public override Image PageImage
    {
      get
      {
        // Lookup order is the id as given, then a name under Rhino.UI.Resources, then the generic
        // plug-in image, all at 128x128. An id ending in svg (case-insensitive) such as
        // "Keyboard.svg" then tries "Rhino.UI.Resources.svg.Keyboard.svg". Any other id, such as
        // "Logo", tries "Rhino.UI.Resources.Logo.png".
        var s = new Size(128, 128);
        Image img;
        if (_imageResourId.EndsWith("svg", StringComparison.OrdinalIgnoreCase))
        {
          img = Rhino.Resources.Assets.Rhino.SystemDrawing.Bitmaps.TryGet(_imageResourId, s)
                ?? Rhino.Resources.Assets.Rhino.SystemDrawing.Bitmaps.TryGet("Rhino.UI.Resources.svg." + _imageResourId, s);
        }
        else
        {
          img = Rhino.Resources.Assets.Rhino.SystemDrawing.Bitmaps.TryGet(_imageResourId, s)
                ?? Rhino.Resources.Assets.Rhino.SystemDrawing.Bitmaps.TryGet("Rhino.UI.Resources." + _imageResourId + ".png", s);
        }

        return img ?? Rhino.Resources.Assets.Rhino.SystemDrawing.Bitmaps.TryGet(Rhino.Resources.ResourceIds.PlugInPng, s);
      }
    }

    public override bool ShowDefaultsButton
    {
      get { return _showDefaultsButton; }
    }

    public override bool ShowApplyButton
    {
      get { return _showApplyButton; }
    }

    public override bool OnActivate(bool active)
    {
      // A page that was never created has no state to save, so switching to or away from it is
      // allowed.
      if (_optionsPage == null)
        return true;
      // Activation forwards to OnShowPage and deactivation to OnHidePage, and a false return
      // cancels the switch.
      return active ? _optionsPage.OnShowPage() : _optionsPage.OnHidePage();
    }

    public override bool OnApply()
    {
      // Apply succeeds for a page that was never created; otherwise the page decides.
      return _optionsPage == null || _optionsPage.OnApply();
    }

    public override void OnCancel()
    {
      if (_optionsPage != null)
        _optionsPage.OnCancel();
    }

    public override void OnDefaults()
    {
      if (_optionsPage != null)
        _optionsPage.OnDefaults();
    }

    public override void OnHelp()
    {
      if (_optionsPage != null)
        _optionsPage.OnHelp();
    }

    public override Result RunScript(RhinoDoc doc, RunMode mode)
    {
      // Reading PageControl here creates the page if needed, so a scripted run reaches it even if
      // it was never displayed.
      var optPage = PageControl as IOptionsPage;
      return optPage == null ? Result.Success : optPage.RunScript(doc, mode);
    }
  }
}

namespace Rhino.UI.Internal.OptionsPages
{
  internal static class PluginManagerHooks
  {
    /// <summary>
    /// The property stays null until something assigns it. Callers receive the installed plug-in
    /// path, whether a restart is needed, the package name and the version through out parameters.
    /// </summary>
    internal delegate bool InstallPackageFromFileDelegate(string path, out string installedPluginPath, out bool restartRequired, out string packageName, out string packageVersion);
    public static InstallPackageFromFileDelegate InstallPackageFromFile { get; set; }
    public static bool ApplicationRestartRequired { get; set; }
  }
}
