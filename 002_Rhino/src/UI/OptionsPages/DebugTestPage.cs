/*
 * A placeholder options page that shows one label and accepts every lifecycle call: show, hide and
 * apply return true, cancel, defaults and help do nothing, and scripting reports success. NewHost
 * wraps it in an OptionsPageHost that builds the page through the factory when it is first needed.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;

namespace Rhino.UI.OptionsPages
{
    /// <summary>
    /// Internal page used only for debugging purposes
    /// </summary>
    class DebugTestPage : Panel, IOptionsPage
    {
        public static OptionsPageHost NewHost()
        {
            // The two false arguments ask for neither a Defaults nor an Apply button, and the
            // lambda runs only when the host first reads PageControl.
            return new OptionsPageHost("DEBUG-Options", "DEBUG-Options", "add_item@3x", false, false, host => new DebugTestPage(host));
        }

        private DebugTestPage(OptionsPageHost host)
        {
            Host = host;
            // The trailing null row takes the spare height, so the label stays at the top.
            Content = new TableLayout
            {
                Padding = 4,
                Spacing = new Size(4,4),
                Rows =
                {
                    new Label{ Text="Only appears in DEBUG builds to test the options system"},
                    null
                }
            };
        }

        OptionsPageHost Host { get; }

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
