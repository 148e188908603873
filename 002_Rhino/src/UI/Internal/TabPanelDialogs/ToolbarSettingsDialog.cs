/*
 * A resizable 600 by 600 modal dialog, at least 400 by 400, that hosts SettingsDialogContent for
 * one UIInstance. It derives from Dialog<Result> directly, so it has none of ToolbarDialog's
 * snapshot and undo rollback.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.TabPanelDialogs
{
    class ToolbarSettingsDialog : Dialog<Result>
    {
        public ToolbarSettingsDialog(UIInstance instance)
        {
            this.Width = 600;
            this.Height = 600;
            this.Padding = new Padding(8);
            this.MinimumSize = new Size(400, 400);
            this.Resizable = true;
            this.Content = new SettingsDialogContent(instance);
        }

        /// <summary>
        /// Hides the base Show; builds a new dialog on each call and returns its modal result.
        /// </summary>
        public static new Result Show(UIInstance instance, Control parent)
        {
            var m = new ToolbarSettingsDialog(instance);
            return m.ShowModal(parent);
        }
    }
}
