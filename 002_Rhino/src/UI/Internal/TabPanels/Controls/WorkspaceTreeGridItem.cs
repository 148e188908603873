/*
 * Builds one row of the workspaces tree and handles renaming it. The public constructor makes a
 * top-level node for a workspace. If the workspace has a file, it adds a child for each visible
 * dock bar entry, sorts the children by display text and expands the node. The private
 * constructors build those children, either from a registered dock bar or from a tab collection
 * stored on the workspace itself. The Text setter is the rename path used by the tree's editable
 * cell, and it checks the new name before writing it to the workspace.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Rhino.Resources;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class WorkspaceTreeGridItem : Eto.Forms.TreeGridItem, INotifyPropertyChanged
  {
    private string _text;

    /// <summary>
    /// Constructor
    /// </summary>
    public WorkspaceTreeGridItem(WorkspacesTreeGridView owner, Workspace workspace)
    {
      Owner = owner;
      Id = workspace.Id;
      _text = workspace.Name;

      var file = workspace.File;
      if (file != null)
      {
        // Children are gathered first so they can be added in sorted order rather than in dock bar
        // order.
        var children = new List<WorkspaceTreeGridItem>();

        // Create the child panel grid items
        foreach (var kvp in file.DockBars)
        {
          if (kvp.Item2.Placement.Visible)
          {
            var dockBar = TabPanelDockBars.FromDockBarId(kvp.Item1);
            // An entry whose id matches no registered dock bar becomes a child only if it carries
            // its own tab collection; otherwise it is skipped.
            if (dockBar == null && kvp.Item2.TabCollection != null)
            {
              // This is a collection that is stored directly on the workspace 
              // instead of being registered with TabPanelCollections and assigning
              // it's collection to a dock bar.

              children.Add(new WorkspaceTreeGridItem(Owner, kvp.Item1, kvp.Item2.TabCollection));
            }
            else if(dockBar != null)
            {
              children.Add(new WorkspaceTreeGridItem(Owner, dockBar));
            }
          }
        }

        if (children.Count > 0)
        {
          foreach (var child in children.OrderBy(c => c.Text))
          {
            Children.Add(child);
          }
          Expanded = true;
        }
      }
    }

    private WorkspaceTreeGridItem(WorkspacesTreeGridView owner, TabPanelDockBar dockBar)
    {
      Owner = owner;
      DockBar = dockBar;
      // Uses the collection's name when the dock bar has a collection, otherwise the dock bar's
      // own Text.
      _text = dockBar.Collection?.Name ?? dockBar.Text;
      Id = dockBar.Id;


      if (DockBar.Collection != null)
        Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.WorkspacesPanelSvg, WorkspacesTreeGridView.TreeIconSize);
      else
        Image = null;
    }

    private WorkspaceTreeGridItem(WorkspacesTreeGridView owner, Guid id, PlacementFileTabCollection collection)
    {
      Owner = owner;
      Id = id;
      Collection = collection;
      // Don't localize set off with *
      _text = "* " + collection.Name;
      Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.WorkspacesPanelSvg, WorkspacesTreeGridView.TreeIconSize);
    }

    private WorkspacesTreeGridView Owner { get; }

    public Guid Id { get; }

    /// <summary>
    /// Looked up by Id on every access rather than stored, so it always reflects the current
    /// Workspaces registry.
    /// </summary>
    public Workspace Workspace => Workspaces.FromId(Id);

    public TabPanelDockBar DockBar { get; }

    public PlacementFileTabCollection Collection { get; }
   
    public string Text
    {
      get => _text;
      set
      {
        // An unchanged name returns early, so no message boxes or events fire when an edit is
        // committed without changes.
        if (string.Equals(value, _text, StringComparison.Ordinal))
          return;

        if (string.IsNullOrWhiteSpace(value))
        {
          Eto.Forms.MessageBox.Show(
            Owner,
            LOC.STR("Name can't be blank", this),
            Eto.Forms.MessageBoxType.Information);

          // Nothing was stored, so raising PropertyChanged later makes the cell read Text again
          // and show the old name.
          Eto.Forms.Application.Instance.AsyncInvoke(() => { RaisePropertyChanged(nameof(Text)); });

          return;
        }

        var self = Workspaces.FromId(Id);
        if (Workspaces.NameInUse(self, value))
        {
          Eto.Forms.MessageBox.Show(
            Owner,
            LOC.STR("Name is already in use", this),
            Eto.Forms.MessageBoxType.Information);

          // For example, entering a name already in use stores a unique variant in _text and
          // in self.Name.
          _text = Workspaces.GetUniqueName(self, value);

          if (self != null)
            self.Name = _text;

          // Deferred like the blank-name case, so the cell picks up the unique name instead of
          // what was typed.
          Eto.Forms.Application.Instance.AsyncInvoke(() => { RaisePropertyChanged(nameof(Text)); });

          return;
        }

        _text = value;

        if (self != null)
          self.Name = _text;

        RaisePropertyChanged(nameof(Text));
      }
    }

    private void RaisePropertyChanged([CallerMemberName] string propertyName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Read-only and set only by the child constructors; the workspace constructor leaves it unset.
    /// </summary>
    public new Eto.Drawing.Image Image { get; }

    public event PropertyChangedEventHandler PropertyChanged;
  }
}
