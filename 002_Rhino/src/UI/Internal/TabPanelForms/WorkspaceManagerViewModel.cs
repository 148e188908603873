/*
 * Backs the workspace manager dialog with one row for each workspace in every file of the global
 * RUI cache. Deleting, renaming, duplicating and importing find workspaces by unique name,
 * ignoring case. Each then changes the cached data and, for deletes, duplicates and imports,
 * mirrors the change in Spaces and raises a property change; after a rename the row and cache
 * already share the name. ReloadData rebuilds every row from the cache.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelForms;

internal sealed class WorkspaceManagerViewModel : SimpleViewModel
{
  private UIInstance Instance { get; }
  /// <summary>
  /// Unique name of the workspace current when the dialog opened, or empty when there was none.
  /// </summary>
  public string OriginalWorkspaceName { get; }
  public ObservableCollection<object> Spaces { get; } = [ ];

  public WorkspaceManagerViewModel(UIInstance instance)
  {
    Instance = instance;
    OriginalWorkspaceName = instance.CurrentWorkspace?.UniqueName ?? string.Empty;
    ReloadData();
  }

  public void ReloadData()
  {
    Spaces.Clear();

    IEnumerable<RuiFile> files = RuiCache.GlobalInstance.Files;
    IEnumerable<WorkspaceData> allSpaces = files.SelectMany(f => f.Workspaces);
    foreach (WorkspaceData space in allSpaces)
    {
      // Rows carry no image, only the display text and the unique name used to find the workspace
      // again.
      Spaces.Add(new DummyWorkspace(
        Image: null!,
        Name: space.Name.GetText(),
        UniqueName: space.UniqueName));
    }
  }

  public bool DeleteEnabled => Spaces.Count > 0;

  public void UpdateCurrentWorkspace(string newWorkspaceName)
  {
    string name = Instance.CurrentWorkspace?.Name?.GetText() ?? string.Empty;
    // Compares the current display name with the argument and returns when they match; otherwise
    // the first workspace whose unique name matches is made current.
    if (string.Equals(name, newWorkspaceName, StringComparison.OrdinalIgnoreCase))
    {
      return;
    }

    IEnumerable<RuiFile> files = RuiCache.GlobalInstance.Files;
    IEnumerable<WorkspaceData> allSpaces = files.SelectMany(f => f.Workspaces);
    foreach (WorkspaceData ws in allSpaces)
    {
      if (string.Equals(ws.UniqueName, newWorkspaceName, StringComparison.OrdinalIgnoreCase))
      {
        Instance.TrySetCurrentWorkspaceFile(ws);
        break;
      }
    }
  }

  internal void DeleteSelected(object selectedItem)
  {
    if (selectedItem is not DummyWorkspace space)
    {
      return;
    }

    IEnumerable<RuiFile> files = RuiCache.GlobalInstance.Files;
    foreach (RuiFile file in files)
    {
      foreach (WorkspaceData ws in file.Workspaces)
      {
        // Only the first matching workspace that its file actually removes takes its row out of
        // Spaces; if no file removes one, the list stays as it is.
        if (string.Equals(ws.UniqueName, space.UniqueName, StringComparison.OrdinalIgnoreCase) && file.TryRemove(ws))
        {
          Spaces.Remove(space);
          RaisePropertyChanged(nameof(Spaces));
          return;
        }
      }
    }
  }

  internal void RenameWorkspace(object editedItem)
  {
    if (editedItem is not DummyWorkspace space)
    {
      return;
    }

    // The edited row keeps its unique name, so the workspace is found by it and takes the new name;
    // its unique name stays as it was, as the row's does.
    foreach (WorkspaceData ws in RuiCache.GlobalInstance.Files.SelectMany(f => f.Workspaces))
    {
      if (string.Equals(ws.UniqueName, space.UniqueName, StringComparison.OrdinalIgnoreCase))
      {
        ws.Name = new LocaleText(space.Name, Locale.English_US);
        return;
      }
    }
  }

  internal void DuplicateNewWorkspace(string name)
  {
    WorkspaceData? copy = (WorkspaceData?)Instance.CurrentWorkspace?.ReturnCopy(true, false);
    if (copy == null)
    {
      return;
    }

    // The copy gets new ids and the name the dialog picked.
    copy.Name = new LocaleText(name, Locale.English_US);
    // The copy joins the current workspace's RUI file when a parent is found, and gets a row
    // either way.
    if (Instance.CurrentWorkspace!.TryGetParent(out RuiFile? tempParent))
    {
      tempParent.TryAdd(copy);
    }
    Spaces.Add(new DummyWorkspace(Image: null!, Name: copy.Name.GetText(), UniqueName: copy.UniqueName));
    RaisePropertyChanged(nameof(Spaces));
  }

  internal void SaveSelectedToDisk(string fileName)
  {
    // Copies the current workspace's file, overwriting any existing file at the target.
    File.Copy(Instance.CurrentWorkspace!.FilePath, fileName, true);
  }

  internal void ImportFromDisk(string fileName)
  {
    if (AssembledSerialization.TryDeserialize(fileName, out WorkspaceData workspace).IsFailure)
    {
      return;
    }

    IEnumerable<RuiFile> files = RuiCache.GlobalInstance.Files;
    foreach (RuiFile file in files)
    {
      // Imported workspaces go only into the default RUI file; if adding fails, or there is no
      // such file, no row is added.
      if (file.Id != RuiFile.DefaultRuiId)
      {
        continue;
      }

      if (!file.TryAdd(workspace))
      {
        return;
      }

      Spaces.Add(new DummyWorkspace(Image: null!, Name: workspace.Name.GetText(), UniqueName: workspace.UniqueName));
      RaisePropertyChanged(nameof(Spaces));
      return;
    }
  }

  /// <summary>
  /// Row type shown in the dialog; UniqueName links it back to the cached workspace.
  /// </summary>
  public record struct DummyWorkspace(Bitmap Image, string Name, string UniqueName);
}
