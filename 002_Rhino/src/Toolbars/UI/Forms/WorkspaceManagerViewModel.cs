/*
 * Keeps a list of name-only DummyWorkspace rows that mirrors the RuiCache workspaces, and applies
 * switches, deletions, renames and copies through the cache. Workspaces are found by their US
 * English name, ignoring case. OriginalWorkspaceName holds the workspace that was current at
 * creation so a dialog can switch back to it, and a successful rename keeps it in step.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Eto.Drawing;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.UI.Forms;

internal sealed class WorkspaceManagerViewModel : SimpleViewModel
{
    private RuiCache Cache { get; }

    public ObservableCollection<object> Spaces { get; } = new ObservableCollection<object>();

    public string OriginalWorkspaceName { get; private set; }

    public WorkspaceManagerViewModel(RuiCache cache)
    {
        Cache = cache;
        // Falls back to an empty string when there is no current workspace or it has no name.
        OriginalWorkspaceName = cache.CurrentWorkspace?.Name?.GetText(Locale.English_US) ?? string.Empty;
        foreach (WorkspaceData space in Cache.Workspaces)
        {
            Spaces.Add(new DummyWorkspace(null, space.Name.GetText(Locale.English_US)));
        }
    }

    public void UpdateCurrentWorkspace(string newWorkspaceName)
    {
        string currentSpace = Cache.CurrentWorkspace?.Name?.GetText(Locale.English_US) ?? string.Empty;
        // Does nothing when the name is already current; for example, "Default" and "default"
        // count as equal.
        if (string.Equals(currentSpace, newWorkspaceName, StringComparison.OrdinalIgnoreCase))
            return;

        foreach (WorkspaceData space in Cache.Workspaces)
        {
            string name = space.Name.GetText(Locale.English_US);
            if (!string.Equals(name, newWorkspaceName, StringComparison.OrdinalIgnoreCase))
                continue;

            // Only the first workspace with a matching name is made current.
            Cache.TrySetCurrentWorkspaceFile(space);

            break;
        }
    }

    internal void DeleteSelected(object selectedItem)
    {
        if (selectedItem is not DummyWorkspace ws)
            return;

        Cache.TryRemoveWorkspace(ws.Name);
        // The row is removed whatever the cache returns. Because DummyWorkspace has value
        // equality, the first row with the same image and name is removed.
        Spaces.Remove(ws);
        // The collection instance never changes, so this notification is what makes bindings on
        // Spaces, such as the Delete button's count check, update.
        RaisePropertyChanged(nameof(Spaces));
    }

    internal void RenameWorkspace(string oldName, int row)
    {
        // By the time the edit ends, this row already holds the new name.
        if (Spaces[row] is not DummyWorkspace ws)
            return;

        WorkspaceData space = Cache.Workspaces.FirstOrDefault(w => string.Equals(w.Name.GetText(Locale.English_US), oldName, StringComparison.OrdinalIgnoreCase));
        bool wasCurrent = space != null && space == Cache.CurrentWorkspace;
        // The cache keys workspaces by name, so the workspace is taken out and added back under the
        // new one; a name that is already taken goes back to the old one, on the row too.
        if (space is null || !Cache.TryRemoveWorkspace(oldName))
            return;

        LocaleText oldText = space.Name;
        space.Name = new LocaleText(ws.Name, Locale.English_US);
        // Renaming "A" to an existing "B" fails here. The old name is then restored and re-added,
        // and the row is replaced by a copy named "A".
        if (!Cache.TryAddWorkspaceFile(space))
        {
            space.Name = oldText;
            Cache.TryAddWorkspaceFile(space);
            Spaces[row] = ws with { Name = oldName };
        }
        else if (string.Equals(OriginalWorkspaceName, oldName, StringComparison.OrdinalIgnoreCase))
            OriginalWorkspaceName = ws.Name;

        // Taking out the current workspace made another one current, so it is made current again.
        if (wasCurrent)
            Cache.TrySetCurrentWorkspaceFile(space);
    }

    internal void DuplicateNewWorkspace()
    {
        // Nothing happens when there is no current workspace. The copy gets a new GUID string as
        // its name, so it does not clash with existing names.
        var currentWorkspace = Cache.CurrentWorkspace?.ReturnCopy(true) as WorkspaceData;
        if (currentWorkspace is null)
            return;
        currentWorkspace.Name = new LocaleText(Guid.NewGuid().ToString(), Locale.English_US);
        Cache.TryAddWorkspaceFile(currentWorkspace);

        Spaces.Add(new DummyWorkspace(null, currentWorkspace.Name.GetText(Locale.English_US)));
        RaisePropertyChanged(nameof(Spaces));
    }

    /// <summary>
    /// A value-type record, so rows compare equal by Image and Name, and "with" creates altered
    /// copies.
    /// </summary>
    public record struct DummyWorkspace(Bitmap Image, string Name);
}
