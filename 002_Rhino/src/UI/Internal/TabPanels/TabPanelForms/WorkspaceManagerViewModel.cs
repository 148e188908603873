/*
 * Mirrors the cache's workspaces as a list of name-only entries for the workspace dialog. It
 * forwards switch, delete and add requests to the cache and updates the list to match.
 */
using System.Collections.ObjectModel;
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanels.Native.TabApi;
using WorkspaceData = Rhino.UI.Internal.TabPanels.IO.Structures.WorkspaceData;

namespace Rhino.UI.Internal.TabPanels.TabPanelForms;

internal sealed class WorkspaceManagerViewModel : SimpleViewModel
{
    /// <summary>
    /// A record struct compares by value, so Spaces.Remove finds an entry by matching image and
    /// name rather than by reference.
    /// </summary>
    public record struct DummyWorkspace(Bitmap? Image, string Name);

    RuiCache Cache { get; }
    public string OriginalWorkspaceName { get; }
    public ObservableCollection<object> Spaces { get; } = [];

    public WorkspaceManagerViewModel(RuiCache cache)
    {
        Cache = cache;
        // Captured once so CloseAndRevert can restore it; empty when no workspace is current.
        OriginalWorkspaceName = cache.CurrentWorkspace?.Name?.GetText() ?? string.Empty;

        foreach (var item in Cache.Workspaces)
        {
            Spaces.Add(new DummyWorkspace(null, item.Name.GetText()));
        }
    }

    public bool DeleteEnabled => Spaces.Count > 0;

    public void UpdateCurrentWorkspace(string? newWorkspaceName)
    {
        var originalSelection = Cache.CurrentWorkspace?.Name?.GetText() ?? string.Empty;
        // Names are compared ignoring case. With "Default" current, asking for "default" does
        // nothing; otherwise the first cache workspace with a matching name is made current, and
        // no match changes nothing.
        if (string.Equals(originalSelection, newWorkspaceName, System.StringComparison.OrdinalIgnoreCase))
            return; // nothing to do here

        var workspaces = Cache.Workspaces;
        foreach (var item in workspaces)
        {
            var name = item.Name.GetText();
            if (!string.Equals(name, newWorkspaceName, System.StringComparison.OrdinalIgnoreCase))
                continue;

            Cache.TrySetCurrentWorkspaceFile(item);
            return;
        }
    }

    internal void DeleteSelected(object? selectedItem)
    {
        if (selectedItem is not DummyWorkspace dummy)
            return;

        Cache.TryRemoveWorkspace(dummy.Name);

        Spaces.Remove(dummy);
        RaisePropertyChanged(nameof(Spaces));
    }

    internal void DuplicateNewWorkspace()
    {
        if (Cache.CurrentWorkspace?.ReturnCopy(true) is not WorkspaceData current)
            return;

        // The copy gets a newly generated GUID string as its name, so its name differs from the
        // source's.
        current.Name = new LocaleText(System.Guid.NewGuid().ToString(), Locale.English_US);

        Cache.TryAddWorkspaceFile(current);

        Spaces.Add(new DummyWorkspace(null, current.Name.GetText()));
        RaisePropertyChanged(nameof(Spaces));
    }
}
