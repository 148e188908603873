/*
 * Lifecycle hooks of an options page: show, hide, apply, cancel, defaults, help and scripted runs.
 */
using Rhino.Commands;

namespace Rhino.UI.Internal.OptionsPages
{
  public interface IOptionsPage
  {
    bool OnShowPage();
    bool OnHidePage();
    bool OnApply();
    void OnCancel();
    void OnDefaults();
    void OnHelp();
    Result RunScript(RhinoDoc doc, RunMode mode);
  }
}
