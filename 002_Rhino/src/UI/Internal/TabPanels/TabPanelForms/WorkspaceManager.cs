/*
 * A dialog for listing, switching, duplicating and deleting workspaces. Its layout is loaded from
 * Xeto markup at construction, and load errors are passed to HandleXetoError rather than thrown.
 * The handlers read the grid's selected item and hand the work to WorkspaceManagerViewModel, which
 * talks to the cache. CloseAndRevert restores the workspace that was current when the view model
 * was built.
 */
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Eto.Serialization.Xaml;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.Native.TabApi;
using XEto;

namespace Rhino.UI.Internal.TabPanels.TabPanelForms;

internal sealed class WorkspaceManager : TabPanelDialogs.ToolbarDialog, XEto.IXEtoControl
{
    private WorkspaceManagerViewModel? Model => DataContext as WorkspaceManagerViewModel;
    private GridView SpacesGrid { get; set; } = null!;

    public void OnEdit() => this.Edit();

    public WorkspaceManager(RuiCache cache)
    {
        Width = 300;
        Title = "Workspaces";
        AutoSize = true;
        DataContext = new WorkspaceManagerViewModel(cache);

        try
        {
            this.AddHotReload();
            this.LoadXeto();
        }
        catch (System.Exception exception)
        {
            this.HandleXetoError(exception);
        }
    }

    public void DeleteSelected(object sender, System.EventArgs args)
    {
        Model!.DeleteSelected(SpacesGrid.SelectedItem);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);

        // Delete and Backspace both remove the selected workspace; the view model ignores a
        // selection that is not a DummyWorkspace.
        switch (e.KeyData)
        {
            case Keys.Delete:
            case Keys.Back:
                Model!.DeleteSelected(SpacesGrid?.SelectedItem);
                break;
        }
    }

    public void CloseOnly(object? a, System.EventArgs? __)
    {
        Close(CommandReturnResult.Success);
    }

    public void CloseAndRevert(object? a, System.EventArgs? __)
    {
        // Switches back to the workspace recorded at construction before closing; the view model
        // skips the switch if that workspace is already current.
        Model!.UpdateCurrentWorkspace(Model.OriginalWorkspaceName);
        CloseOnly(a, __);
    }

    void UpdateCurrentWorkspace(object? a, System.EventArgs? __)
    {
        if (SpacesGrid.SelectedItem is not WorkspaceManagerViewModel.DummyWorkspace dummy)
            return;

        Model!.UpdateCurrentWorkspace(dummy.Name);
    }


    public void DuplicateSelected(object a, System.EventArgs __)
    {
        DuplicateSelected(SpacesGrid.SelectedItem);
    }

    internal void DuplicateSelected(object? selectedItem)
    {
        if (selectedItem is not WorkspaceManagerViewModel.DummyWorkspace selected)
            return;

        // generate a unique name

        var name = selected.Name;
        // The comparison is ordinal and case-sensitive. Example: duplicating "Default" when
        // "Default - copy" already exists yields "Default - copy - copy".
        while (Model!.Spaces.Any(s => s is WorkspaceManagerViewModel.DummyWorkspace dw && string.Equals(dw.Name, name)))
        {
            name += " - copy";
        }

        // The copy keeps the source's image and is added only to Spaces; this method makes no
        // cache call.
        Model!.Spaces.Add(new WorkspaceManagerViewModel.DummyWorkspace(selected.Image, name));
    }

    internal void Import(object sender, System.EventArgs args)
    {
        var dialog = new OpenFileDialog
        {
            Filters =
            {
                new FileFilter("Xml", "*.xml"),
                new FileFilter("Rhw", "*.rhw")
            }
        };

        dialog.ShowDialog(this);
    }

    internal void Export(object sender, System.EventArgs args)
    {
        var dialog = new SaveFileDialog
        {
            FileName = "thing.rhw"
        };
        dialog.ShowDialog(this);
    }
}
