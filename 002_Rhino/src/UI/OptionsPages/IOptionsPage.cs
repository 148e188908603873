using Rhino.Commands;

namespace Rhino.UI.OptionsPages
{
  /// <summary>
  /// An Options page is a single content region where user can modify options
  /// </summary>
  public interface IOptionsPage
  {
    /// <summary>
    /// Called when the page is about to be displayed.
    /// </summary>
    /// <returns>False to prevent the page from being displayed.</returns>
    bool OnShowPage();

    /// <summary>
    /// Called before a page is removed from view.
    /// </summary>
    /// <returns>False to prevent the page from being hidden.</returns>
    bool OnHidePage();

    /// <summary>
    /// Called when the user hits the Apply button.
    /// </summary>
    /// <returns>False to prevent the application of changes.</returns>
    bool OnApply();

    /// <summary>
    /// Called when the user hits the Cancel button.
    /// </summary>
    void OnCancel();

    /// <summary>
    /// Called when the user hits the Defaults button.
    /// </summary>
    void OnDefaults();

    /// <summary>
    /// Called when the user hits the Help button.
    /// </summary>
    void OnHelp();

    /// <summary>
    /// This is called when the Rhino.Options page is used to execute this option page.
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="mode"></param>
    /// <returns></returns>
    Result RunScript(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode);
  }
}
