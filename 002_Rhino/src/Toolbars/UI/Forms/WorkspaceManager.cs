/*
 * Dialog for picking, renaming and deleting workspaces, backed by a WorkspaceManagerViewModel in
 * DataContext. Selecting a row makes that workspace current at once. Ok keeps the choice, while
 * Cancel first switches back to the workspace that was current on opening, and both close with
 * Success. The view model is set before InitLayout, which reads its Spaces, and InitLayout runs
 * before InitBindings, which needs the grid.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.Toolbars.UI.Forms;

internal sealed class WorkspaceManager : ToolbarDialog
{
    private WorkspaceManagerViewModel Model => DataContext as WorkspaceManagerViewModel;

    private GridView Grid { get; set; }

    public WorkspaceManager(IO.RuiCache cache)
    {
        Width = 300;
        Height = 600;

        Title = "Workspaces";

        DataContext = new WorkspaceManagerViewModel(cache);
        InitLayout();
        InitBindings();
    }

    private void InitLayout()
    {
        Grid = new()
        {
            AllowEmptySelection = false,
            AllowMultipleSelection = false,
            AllowColumnReordering = false,
            AllowDrop = false,
            Columns =
            {
                new()
                {
                    // Cells bind by property name to the DummyWorkspace record, showing its Image
                    // and its editable Name.
                    DataCell = new ImageViewCell(nameof(WorkspaceManagerViewModel.DummyWorkspace.Image)),
                },
                new()
                {
                    DataCell = new TextBoxCell(nameof(WorkspaceManagerViewModel.DummyWorkspace.Name)),
                    AutoSize = true,
                    Editable = true
                }
            },
            DataStore = Model.Spaces
        };

        DefaultButton = new Button { Text = "Ok" };
        DefaultButton.Click += (s, e) => Close(CommandReturnResult.Success);

        AbortButton = new Button { Text = "Cancel" };
        AbortButton.Click += (s, e) =>
        {
            // Undoes any switch made by selecting rows while the dialog was open.
            Model.UpdateCurrentWorkspace(Model.OriginalWorkspaceName);
            Close(CommandReturnResult.Success);
        };

        var layout = new DynamicLayout();
        layout.BeginVertical(new Padding(4, 4), new Size(4, 4), true, true);

        // Puts the extra buttons, currently just Delete, in a row above the grid.
        layout.AddSeparateRow([.. GetButtons()]);
        layout.Add(Grid, true, true);

        layout.AddSeparateRow(null, DefaultButton, AbortButton);

        layout.EndVertical();

        Content = layout;
    }

    private Button[] GetButtons()
    {
        var button = new Button { Text = "Delete" };
        // Delete is enabled only while more than one workspace remains, so the last one cannot be
        // removed. The converter reruns when the view model raises a change for Spaces, which
        // DeleteSelected does.
        button.BindDataContext(db => db.Enabled, Binding.Property((WorkspaceManagerViewModel vm) => vm.Spaces).Convert(s => s.Count > 1));
        button.Click += (s, e) =>
        {
            Model.DeleteSelected(Grid.SelectedItem);
            if (Grid.SelectedItem == null)
            {
                // After a deletion leaves nothing selected, the first row is chosen. Through
                // SelectedItemsChanged, that row also becomes the current workspace.
                Grid.SelectedRow = 0;
            }
        };

        return [button];
    }

    private void InitBindings()
    {
        WorkspaceManagerViewModel.DummyWorkspace foundWorkspace = default;
        // The handler is attached before the initial selection below, so selecting the original
        // row also calls UpdateCurrentWorkspace, which returns early because that workspace is
        // already current.
        Grid.SelectedItemsChanged += UpdateCurrentWorkspace;
        // When an edit ends the row already holds the new name, so the name it had when the edit
        // began is kept to find its workspace.
        string editedName = null;
        Grid.CellEditing += (s, e) => editedName = (e.Item as WorkspaceManagerViewModel.DummyWorkspace?)?.Name;
        Grid.CellEdited += (s, e) => Model.RenameWorkspace(editedName, e.Row);
        // Selects the first row whose name matches the original workspace exactly, case included.
        // If none matches, this loop selects nothing.
        for (int i = 0; i < Model.Spaces.Count; i++)
        {
            if (Model.Spaces[i] is not WorkspaceManagerViewModel.DummyWorkspace sp)
                continue;

            foundWorkspace = sp;
            if (!string.Equals(foundWorkspace.Name, Model.OriginalWorkspaceName))
                continue;

            Grid.SelectedRow = i;
            break;
        }
    }

    private void UpdateCurrentWorkspace(object sender, System.EventArgs e)
    {
        // Ignores selections that are not workspace rows, such as null when nothing is selected.
        if (Grid.SelectedItem is not WorkspaceManagerViewModel.DummyWorkspace dummyWorkspace)
            return;

        Model.UpdateCurrentWorkspace(dummyWorkspace.Name);
    }
}
