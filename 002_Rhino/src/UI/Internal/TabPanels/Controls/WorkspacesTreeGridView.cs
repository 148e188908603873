/*
 * Shows every workspace as an editable single-column tree, sorted by name at construction, with
 * each row's children built by WorkspaceTreeGridItem. SelectedItem is bound to a
 * WorkspacesViewModel. The dialog's gear menu and buttons read that view model to decide what is
 * enabled and which workspace to act on. Create, update and delete first ask the user to confirm,
 * then call Workspaces. The tree is kept in step through ItemAdded and ItemDeleted handlers, which
 * are attached on load complete and removed on unload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Rhino.Runtime;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Tree grid view of all user workspaces
  /// </summary>
  internal class WorkspacesTreeGridView : TreeGridView
  {
    /// <summary>
    /// Context menu displayed when an item in the tree is right clicked
    /// </summary>
    private ContextMenu ItemContextMenu { get; } = new ContextMenu();

    /// <summary>
    /// Holds only the top-level workspace items, so the lookups by Id in CreateWorkspace and
    /// OnWorkspaceDeleted never match child rows.
    /// </summary>
    public TreeGridItemCollection ItemCollection { get; } = new TreeGridItemCollection();

    public WorkspacesTreeGridView()
    {
      // Set up the workspaces column
      var col = new GridColumn
      {
        Editable = true,

        DataCell = new ImageTextCell
        {
          TextBinding = new PropertyBinding<string>(nameof(WorkspaceTreeGridItem.Text)),
          ImageBinding = new PropertyBinding<Image>(nameof(WorkspaceTreeGridItem.Image)),
        }
      };
      
      Columns.Add(col);

      // Turn off the column header, makes it look more like a list
      ShowHeader = false;

      // Layout
      Border = BorderType.Line;
      AllowDrop = true;

      // Renaming and the right-click menu are allowed only when the selected row resolves to a
      // workspace; rows that don't resolve get neither.
      SelectedItemChanged += (s, e) =>
      {
        var workspace = (SelectedItem as WorkspaceTreeGridItem)?.Workspace;
        col.Editable = workspace != null;
        ContextMenu = workspace == null ? null : ItemContextMenu;
      };

      GridLines = GridLines.None;

      // The menu is rebuilt on each opening, so its labels show the selected workspace's current
      // name.
      ItemContextMenu.Opening += (s, e) => { SetContextMenuContent(); };

      foreach (var kvp in Workspaces.Items.OrderBy(i => i.Value.Name))
      {
        ItemCollection.Add(new WorkspaceTreeGridItem(this, kvp.Value));
      }

      // Bind the data collection
      DataStore = ItemCollection;
      // Bind the view model
      this.BindDataContext(c => c.SelectedItem, (WorkspacesViewModel m) => m.SelectedItem);
      // Assigned after the binding is declared; the binding takes effect once this context exists,
      // and the dialog reuses this same object.
      DataContext = new WorkspacesViewModel();
    }

    public WorkspacesViewModel ViewModel => DataContext as WorkspacesViewModel;

    private void SetContextMenuContent()
    {
      ItemContextMenu.Items.Clear();

      var item = SelectedItem;
      // With no workspace selected the menu stays empty after the Clear.
      if (item is WorkspaceTreeGridItem w && w.Workspace != null)
      {
        var restoreMenuItem = new ButtonMenuItem
        {
          Text = string.Format(LOC.STR("Restore workspace '{0}'", this), w.Workspace.Name),
          Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.RestoreWorkspaceSvg, TreeIconSize)
        };
        // w.Workspace is read at click time, so a workspace deleted meanwhile gives null and
        // Restore does nothing.
        restoreMenuItem.Click += (s, e) => Restore(w.Workspace);

        var deleteWorkspaceMenuItem = new ButtonMenuItem
        {
          Text = string.Format(LOC.STR("Delete workspace '{0}'", this), w.Workspace.Name),
          Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.DeleteSvg, TreeIconSize)
        };
        // Delete acts on the view model's selection, not on the captured w.
        deleteWorkspaceMenuItem.Click += (s, e) => DeleteSelectedWorkspace();

        var updateMenuItem = new ButtonMenuItem
        {
          Text = LOC.STR("Update this workspace with the current layout", this),
          Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.UpdateWorkspaceSvg, TreeIconSize)
        };
        updateMenuItem.Click += (s, e) => UpdateWorkspaceDefinition(w.Workspace);

        var exportMenuItem = new ButtonMenuItem
        {
          Text = LOC.STR("Export the selected workspace", this),
          Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.FileExportSvg, TreeIconSize)
        };

        exportMenuItem.Click += (s, e) => { w.Workspace?.Export(); };


        ItemContextMenu.Items.Add(restoreMenuItem);
        ItemContextMenu.Items.Add(deleteWorkspaceMenuItem);
        ItemContextMenu.Items.Add(new SeparatorMenuItem());
        ItemContextMenu.Items.Add(updateMenuItem);
        ItemContextMenu.Items.Add(exportMenuItem);
      }
    }

    /// <summary>
    /// Size of the icons in the tree
    /// </summary>
    internal static Size TreeIconSize => new Size(16, 16);

    public void CreateWorkspace()
    {
      var confirmResult = MessageBox.Show(
        ParentWindow,
        LOC.STR("Save the current layout as a new workspace?", this),
        LOC.STR("Create Workspace", this),
        MessageBoxButtons.YesNo,
        MessageBoxType.Question,
        MessageBoxDefaultButton.OK);

      if (confirmResult != DialogResult.Yes)
        return;

      var workspace = Workspaces.Create();
      // The new item is found only if it is already in ItemCollection, for example added by
      // OnWorkspaceAdded during Create. Otherwise nothing is selected or edited.
      var item = workspace == null ? null : ItemCollection.FirstOrDefault(i => i is WorkspaceTreeGridItem wi && wi.Id == workspace.Id);
      if (item != null)
      {
        SelectedItem = item;
        var row = SelectedRow;
        if (row >= 0)
        {
          // Opens the name cell for editing; the commit goes through WorkspaceTreeGridItem.Text,
          // which validates and stores the name.
          BeginEdit(row, 0);
        }
      }
    }

    public void UpdateSelectedWorkspaceDefinition()
    {
      UpdateWorkspaceDefinition(ViewModel.SelectedWorkspace);
    }

    public void UpdateWorkspaceDefinition(Workspace workspace)
    {
      if (workspace == null)
        return;

      var confirmResult = MessageBox.Show(
        ParentWindow,
        LOC.STR("Update the selected workspace using the current layout?", this),
        LOC.STR("Update Workspace", this),
        MessageBoxButtons.YesNo,
        MessageBoxType.Question,
        MessageBoxDefaultButton.No);

      if (confirmResult != DialogResult.Yes)
        return;

      workspace.WriteCurrentLayout();
    }

    public void DeleteSelectedWorkspace()
    {
      var workspace = ViewModel.SelectedWorkspace;
      if (workspace == null)
        return;

      var confirmResult = YesNoMessageBox.Show(
        ParentWindow,
        LOC.STR("Delete Workspace", this),
        string.Format(LOC.STR("Delete workspace '{0}'?", this), workspace.Name),
        "This action can't be undone.",
        "DeleteWorkspaceWarning");

      // The row is not removed here; OnWorkspaceDeleted removes it if Workspaces raises
      // ItemDeleted.
      if (confirmResult == DialogResult.Yes)
        Workspaces.Delete(workspace.Id);
    }

    public void RestoreSelectedWorkspace()
    {
      Restore(ViewModel.SelectedWorkspace);
    }

    /// <param name="workspace"></param>
    public void Restore(Workspace workspace)
    {
      workspace?.Restore();
    }

    private void OnWorkspaceAdded(object sender, EventArgs e)
    {
      if (sender is Workspace w)
      {
        var item = new WorkspaceTreeGridItem(this, w);
        // Appended at the end, so a workspace added while the dialog is open is not placed in name
        // order.
        ItemCollection.Add(item);
        ReloadData();
      }
    }

    private void OnWorkspaceDeleted(object sender, EventArgs e)
    {
      if (sender is Workspace workspace)
      {
        // Matches on Id because the sender is the workspace, not the tree item.
        var treeGridItem = ItemCollection.FirstOrDefault(item => item is WorkspaceTreeGridItem wi && wi.Id == workspace.Id);
        if (treeGridItem != null)
        {
          ItemCollection.Remove(treeGridItem);
          ReloadData();
        }
      }
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      // Subscribing only after load and removing in OnUnLoad keeps the handlers on Workspaces from
      // outliving the control.
      Workspaces.ItemAdded += OnWorkspaceAdded;
      Workspaces.ItemDeleted += OnWorkspaceDeleted;
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      Workspaces.ItemAdded -= OnWorkspaceAdded;
      Workspaces.ItemDeleted -= OnWorkspaceDeleted;
    }
  }
}
