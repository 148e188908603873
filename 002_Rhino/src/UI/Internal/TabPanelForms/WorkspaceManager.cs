/*
 * Dialog for managing window workspaces, shown as an editable grid of icon and name rows backed by
 * WorkspaceManagerViewModel.Spaces. Selecting a row applies that workspace straight away through
 * the view model. So OK only closes the dialog, while Cancel switches back to the view model's
 * OriginalWorkspaceName. Buttons above the grid delete, duplicate, import or export entries, and
 * renaming happens by editing a name cell.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanelDialogs;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.TabPanelForms;

internal sealed class WorkspaceManager : ToolbarDialog
{
	private WorkspaceManagerViewModel Model => DataContext as WorkspaceManagerViewModel;
	private GridView SpacesGrid { get; set; }

	public WorkspaceManager(UIInstance instance) : base(instance)
	{
		Width = 300;
		Title = Localization.LocalizeString("Workspaces", 4859);
		AutoSize = true;
		
		// The view model must exist before InitLayout, which binds the grid's DataStore to its
		// Spaces collection.
		base.DataContext = new WorkspaceManagerViewModel(instance);
		
		InitLayout();
		InitBindings();
	}

	private void InitLayout()
	{
		GridView view = new GridView
		{
			AllowEmptySelection = false,
			AllowMultipleSelection = false,
			AllowColumnReordering = false,
			AllowDrop = false,
			Columns =
			{
				new GridColumn
				{
					// Cells bind by property name, so items in Spaces need Image and Name
					// properties. Name edits reach the view model through the CellEdited handler
					// in InitBindings.
					DataCell = new ImageViewCell("Image")
				},
				new GridColumn
				{
					DataCell = new TextBoxCell("Name"),
					AutoSize = true,
					Editable = true
				}
			},
			DataStore = Model.Spaces
		};
		
		SpacesGrid = view;
		
		DefaultButton = new Button { Text = Localization.LocalizeString("Ok", 4860) };
		DefaultButton.Click += CloseOnly;
		AbortButton = new Button { Text = Localization.LocalizeString("Cancel", 4861) };
		AbortButton.Click += CloseAndRevert;
		
		DynamicLayout layout = new DynamicLayout();
		layout.BeginVertical(new Padding(4, 4),new Size(4,4), true, true);
		layout.AddSeparateRow(spacing: new Size(4, 4), xscale: true, yscale: false, controls: GetButtons());
		layout.Add(SpacesGrid, true, true);
		layout.AddSeparateRow(null, DefaultButton, AbortButton);
		layout.EndVertical();

		Content = layout;
	}

	private Button[] GetButtons()
	{
		Button delete = new Button { Text = Localization.LocalizeString("Delete", 4862), MinimumSize = new Size(40, -1) };
		// Delete stays disabled while only one workspace is left, so this button can never empty
		// the list.
		delete.BindDataContext(db => db.Enabled, Binding.Property<WorkspaceManagerViewModel, ObservableCollection<object>>(vm => vm.Spaces).Convert(s => s.Count > 1), DualBindingMode.OneWay);
		delete.Click += DeleteSelected;
		Button duplicate = new Button { Text = Localization.LocalizeString("Duplicate", 4863), MinimumSize = new Size(40, -1) };
		duplicate.Click += DuplicateSelected;
		Button btnImport = new Button { Text = Localization.LocalizeString("Import", 4864), MinimumSize = new Size(40, -1) };
		btnImport.Click += Import;
		Button btnExport = new Button { Text = Localization.LocalizeString("Export", 4865), MinimumSize = new Size(40, -1) };
		btnExport.Click += Export;
		return new[] { delete, duplicate, btnImport, btnExport };
	}

	private void InitBindings()
	{
		SpacesGrid.SelectedItemsChanged += UpdateCurrentWorkspace;
		SpacesGrid.CellEdited += (sender, e) => Model.RenameWorkspace(e.Item);
		// Preselects the row whose UniqueName matches OriginalWorkspaceName. Rows that are not
		// DummyWorkspace are skipped, and if none matches, the grid keeps whatever selection it
		// already has.
		for (int i = 0; i < Model.Spaces.Count; i++)
		{
			if (Model.Spaces[i] is not WorkspaceManagerViewModel.DummyWorkspace workspace) continue;
			if (string.Equals(workspace.UniqueName, Model.OriginalWorkspaceName))
			{
				SpacesGrid.SelectedRow = i;
				break;
			}
		}
	}

	public void DeleteSelected(object sender, EventArgs args)
	{
		Model.DeleteSelected(SpacesGrid.SelectedItem);
	}
	
	protected override void OnKeyDown(KeyEventArgs e)
	{
		base.OnKeyDown(e);
		// Backspace and Delete remove the selection directly, but like the Delete button they keep the
		// last workspace.
		if ((e.KeyData is Keys.Backspace or Keys.Delete) && Model.Spaces.Count > 1)
		{
			Model.DeleteSelected(SpacesGrid?.SelectedItem);
		}
	}

	public void CloseOnly(object sender, EventArgs __)
	{
		Close(global::Rhino.Commands.Result.Success);
	}
	
	public void CloseAndRevert(object sender, EventArgs __)
	{
		// Restores the original workspace before closing, undoing the live switches made by
		// selecting rows.
		Model.UpdateCurrentWorkspace(Model.OriginalWorkspaceName);
		CloseOnly(sender, __);
	}

	private void UpdateCurrentWorkspace(object sender, EventArgs __)
	{
		// Identifies the workspace by UniqueName rather than by the editable display Name.
		if (SpacesGrid.SelectedItem is not WorkspaceManagerViewModel.DummyWorkspace workspace) return;

		Model.UpdateCurrentWorkspace(workspace.UniqueName);
	}


	public void DuplicateSelected(object sender, EventArgs __) => DuplicateSelected(SpacesGrid.SelectedItem);

	internal void DuplicateSelected(object selectedItem)
	{
		if (selectedItem is not WorkspaceManagerViewModel.DummyWorkspace workspace) return;

		string name = workspace.Name;
		// Appends " - copy" until the name is unique; "Main" becomes "Main - copy", then "Main -
		// copy - copy" if that exists too.
		while (Model.Spaces.Any(s => s is WorkspaceManagerViewModel.DummyWorkspace other && string.Equals(other.Name, name)))
		{
			name += " - copy";
		}
		
		Model.DuplicateNewWorkspace(name);
	}

	internal void Import(object sender, EventArgs args)
	{
		var dialog = new OpenFileDialog();
		dialog.Filters.Add(new FileFilter(Localization.LocalizeString("Rhino Window Layout", 4866), "*.rhw"));
		// Any result other than OK, such as cancelling the file picker, leaves the workspace list
		// unchanged.
		if (dialog.ShowDialog(this) != DialogResult.Ok)
			return;

		Model.ImportFromDisk(dialog.FileName);
	}

	internal void Export(object sender, EventArgs args)
	{
		// Export needs a selected workspace and suggests its display name plus .rhw as the file
		// name; for example, a workspace named Main gives Main.rhw.
		if (SpacesGrid.SelectedItem is not WorkspaceManagerViewModel.DummyWorkspace workspace) return;

		var dialog = new SaveFileDialog
		{
			FileName = workspace.Name + ".rhw"
		};
		if (dialog.ShowDialog(this) != DialogResult.Ok)
			return;
		
		Model.SaveSelectedToDisk(dialog.FileName);
	}
}
