/*
 * Panel for the modal Menu Editor. Show builds it for a toolbar file, wraps it in a 1000 by 800
 * dialog with only a Close button and no default or abort button, and returns the modal result.
 * One MenuEditorViewModel backs the panel and is reloaded whenever another library is chosen in
 * the drop-down. The layout control is recalculated after every load, and edits are applied only
 * when the dialog closes.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.TabPanels.MenuEditor
{
    class RhinoMenuEditorPanel : TabPanelModalDialogPanel
    {
        public static Result Show(Guid toolBarFileId, Window owner)
        {
            var panel = new RhinoMenuEditorPanel(ToolBarFileController.FromFileId(toolBarFileId));

            using (var dialog = new TabPanelModalDialog(Localization.LocalizeString("Menu Editor", panel, 2684), true, new Size(1000, 800), panel)
            {
                HelpURL = "toolbarsandmenus/workspace_editor.htm",
                Buttons = CommandDialog.ShowButtons.Close,
                AbortButton = null,
                DefaultButton = null
            })
                return dialog.ShowModal(TabPanelModalDialog.CalculateOwner(owner));
        }

        MenuEditorViewModel ViewModel { get; }

        LayoutMenuControl LayoutControl { get; }

        RhinoMenuEditorPanel(ToolBarFileController file)
        {
            // A null controller falls back to the controller of the default RUI file.
            file ??= ToolBarFileController.FromFileId(RuiIo.RuiDefaultRui.Id);
            ViewModel = new MenuEditorViewModel();
            ViewModel.LoadFile(file);
            LayoutControl = new LayoutMenuControl();
            // The layout control is built from the view model's state, so it must be recalculated
            // after every LoadFile.
            LayoutControl.RecalculateLayout(ViewModel);

            var content = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
            content.Rows.Add(CreateFileDropDown(file));
            // The layout row scales to take all height left below the library drop-down.
            content.Rows.Add(new TableRow(new TableCell(LayoutControl, true)) { ScaleHeight = true });

            Content = content;
            DataContext = ViewModel;
        }

        public override void OnDialogClosing()
        {
            // Close is the only button, so pending edits in the view model are committed when the
            // dialog closes.
            ViewModel.ApplyChanges();
        }

        TableLayout CreateFileDropDown(ToolBarFileController file)
        {
            var content = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
            var label = new StaticAlignedLabel() { Text = Localization.LocalizeString("Libraries", this, 2685) };
            var libs = new ToolBarFilesDropDown(false);

            // Preselects the panel's file. A null file gives Guid.Empty.
            libs.ViewModel.SelectedId = file?.FileId ?? Guid.Empty;
            libs.SelectedValueChanged += (s, e) =>
            {
                if (s is ToolBarFilesDropDown dropDown)
                {
                    // Choosing another library reloads the same view model with that file and lays
                    // the control out again.
                    ViewModel.LoadFile(dropDown.ViewModel.SelectedFile?.File);
                    LayoutControl.RecalculateLayout(ViewModel);
                }
            };

            content.Rows.Add(new TableRow(label, new TableCell(libs, true)));
            return content;
        }
    }
}
