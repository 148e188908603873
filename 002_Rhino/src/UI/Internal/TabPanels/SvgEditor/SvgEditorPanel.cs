/*
 * Shows the SVG editor in a modal dialog. When the dialog ends with Success and the SVG is valid,
 * it writes the trimmed SVG back through the ref parameter.
 */
using Eto;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.Internal.RuiIo;
using System.Xml.Schema;
using Rhino.Runtime.InProcess;
using Rhino.DocObjects;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    internal sealed partial class SvgEditorPanel : TabPanelModalDialogPanel
    {
        public static Result Show(Control owner, ref string svg)
        {
            SvgEditorPanel panel = new SvgEditorPanel(svg);

            using (var dialog = new TabPanelModalDialog(
                Localization.LocalizeString("Edit Image", panel, 1856),
                true,
                new Size(640, 640),
                panel)
            { HelpURL = SSE_SvgViewModel.HelpURL })
            {
                // Key presses on the dialog are forwarded to the view model.
                dialog.KeyDown += (s, e) => panel?.ViewModel.OnKeyDown(s, e);
                panel.MapPlatformCommands(dialog);

                // With no AbortButton, no button is tied to the Escape key.
                dialog.AbortButton = null;

                var result = dialog.ShowModal(TabPanelModalDialog.CalculateOwner(owner));

                // Parse and apply current settings if "OK" is pressed.
                if (result == Result.Success)
                {
                    // A Success with invalid SVG is reported as Failure, and svg is left
                    // unchanged, as it is for every other result.
                    if (panel.ViewModel.IsSvgValid)
                        svg = RuiVectorImage.TrimSvgString(panel.ViewModel.Svg);
                    else
                        result = Result.Failure;
                }

                return result;
            }
        }

        /// <summary>
        /// Null when DataContext is not an SSE_SvgViewModel.
        /// </summary>
        private SSE_SvgViewModel ViewModel => DataContext as SSE_SvgViewModel;
    }
}
