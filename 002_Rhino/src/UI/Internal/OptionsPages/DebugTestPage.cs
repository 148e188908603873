/*
 * Defines an options page with no settings: a single label in a layout, and lifecycle hooks that
 * all accept without doing anything. NewHost wraps it in an OptionsPageHost whose factory passes
 * the host into the private constructor.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;

namespace Rhino.UI.Internal.OptionsPages
{
  /// <summary>
  /// This is here so we can test the options system in debug builds.
  /// </summary>
  class DebugTestPage : Panel, IOptionsPage
  {
    /// <summary>
    /// The lambda is the only way to create the page, so each page instance gets the host that
    /// created it.
    /// </summary>
    public static OptionsPageHost NewHost() => new OptionsPageHost(OptionsDialogPage.PageType.General, "DEBUG-Options", "DEBUG-Options", "add_item@3x", false, false, host => new DebugTestPage(host));

    private DebugTestPage(OptionsPageHost host)
    {
      Host = host;

      // In an Eto TableLayout, the trailing null row absorbs the leftover height and keeps the
      // label at the top.
      Content = new TableLayout()
      {
        Padding = 4,
        Spacing = new Size(4, 4),
        Rows =
        {
          new Label(){ Text = "Only appears in DEBUG builds to test the options system" },
          null
        }
      };
    }

    private OptionsPageHost Host { get; }

    public bool OnShowPage()
    {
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
    }

    public void OnDefaults()
    {
    }

    public void OnHelp()
    {
    }

    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      return Result.Success;
    }
  }
}
