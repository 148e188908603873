/*
 * Builds a searchable list of toolbar macro items gathered from every toolbar in every file of the
 * global RUI cache. Items are deduplicated by a comparer that matches them by link, name, left and
 * right scripts, and icon rather than by reference. The constructor fills the set once, then
 * subscribes to the parent explorer model so that each SearchString change rebuilds
 * FilteredMacros. Each rebuild replaces the collection instance and raises a notification, so
 * bindings must re-read the property.
 */
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Rhino.UI.Internal;

class MacroListViewModel : TabPanels.SimpleViewModel
{
    /// <summary>
    /// Ordering key for FilteredMacros; a new value only takes effect on the next UpdateMacroFilter
    /// call.
    /// </summary>
    public Func<ToolBarMacroCellItem, string> SortBy { get; set; } = m => m.Name;

    public System.Collections.ObjectModel.ObservableCollection<ToolBarMacroCellItem> FilteredMacros { get; private set; }

    /// <summary>
    /// Duplicates are decided by ToolbarItemComparer, not reference equality; 2000 is only the
    /// initial capacity.
    /// </summary>
    public HashSet<ToolbarItem> AllMacros { get; } = new(2000, new ToolbarItemComparer());

    public TabPanelDialogs.RuiExplorer.ToolBarExplorerViewModel ParentModel { get; }

    public MacroListViewModel(TabPanelDialogs.RuiExplorer.ToolBarExplorerViewModel parentModel)
    {
        foreach (var ruiFile in RuiCache.GlobalInstance.Files)
        {
            foreach (var toolbar in ruiFile.Toolbars)
            {
                foreach (var item in toolbar.Items)
                {
                    if (item == null)
                        continue;

                    if (item.Id == Guid.Empty)
                        continue;

                    if (item.IsSeparator())
                        continue;

                    // An item equal to one already kept is skipped, so the first occurrence across
                    // files and toolbars is the one listed.
                    if (AllMacros.Contains(item))
                        continue;

                    if (String.IsNullOrEmpty(item.Name.GetText()))
                        continue;

                    AllMacros.Add(item);
                }
            }
        }

        // ParentModel must be assigned before UpdateMacroFilter, because FilterMacros reads its
        // SearchString.
        ParentModel = parentModel;
        ParentModel.PropertyChanged += SearchStringUpdated;
        UpdateMacroFilter();
    }

    /// <summary>
    /// Mutates the given item in place, setting plug-in, visibility, style, display and platform
    /// fields to fixed values; ToolbarItemComparer reads none of these fields.
    /// </summary>
    public static void RemoveUncomparableProperties(ToolbarItem item)
    {
        item.PlugInId = Guid.Empty;
        item.PlugInLoaded = false;
        item.Visible = true;

        item.Style = ButtonStyle.Bitmap;
        item.DisplayStyle = ButtonDisplayMode.Inherit;
        item.Platforms = FilePlatform.All;
    }


    private void SearchStringUpdated(object sender, PropertyChangedEventArgs e)
    {
        // Changes to other properties of the parent model do not trigger a re-filter.
        if (e.PropertyName != nameof(ParentModel.SearchString))
            return;

        UpdateMacroFilter();
    }

    public void UpdateMacroFilter()
    {
        FilteredMacros = new(AllMacros
            .Where(m => FilterMacros(m))
            .Select(m => new ToolBarMacroCellItem(m))
            .OrderBy(SortBy)
        );

        RaisePropertyChanged(nameof(FilteredMacros));
    }

    bool FilterMacros(ToolbarItem item)
    {
        if (item == null)
            return false;

        if (item.Id == Guid.Empty)
            return false;

        if (item.IsSeparator())
            return false;

        if (String.IsNullOrEmpty(item.Name.GetText()))
            return false;

        // Both sides are lowercased, so "Line" matches a name "PolyLine" through "line" in
        // "polyline"; an empty search or a null parent keeps every item.
        var searchstring = ParentModel?.SearchString?.ToLowerInvariant();
        if (string.IsNullOrEmpty(searchstring))
            return true;

        var name = item.Name.GetText().ToLowerInvariant();
        if (name.Contains(searchstring))
            return true;

        // The Id is matched in its hyphenated string form, so a fragment of a GUID can find an
        // item.
        var id = item.Id.ToString().ToLowerInvariant();
        if (id.Contains(searchstring))
            return true;

        // Left and right macros may be absent; a null one is skipped rather than failing the
        // match.
        var left = item.Left?.Script.ToString().ToLowerInvariant();
        if (left != null && left.Contains(searchstring))
            return true;

        var right = item.Right?.Script.ToString().ToLowerInvariant();
        if (right != null && right.Contains(searchstring))
            return true;

        return false;
    }

    /// <summary>
    /// Equals checks if a "command toolbar item" refers to the same command. Unlike == equality, it does not check icon content or position in the collection.
    /// </summary>
    class ToolbarItemComparer : IEqualityComparer<ToolbarItem>
    {
        public bool Equals(ToolbarItem x, ToolbarItem y)
        {
            if ((object)x == (object)y)
                return true;

            if (x == null)
                return false;
            if (y == null)
                return false;

            if (!x.Link.IsEmpty() && y.Link.IsEmpty())
                return false;

            // When both items carry links, they must share both link id and source file id.
            if (!x.Link.IsEmpty() && !y.Link.IsEmpty())
            {
                if (x.Link.Id != y.Link.Id)
                    return false;

                if (x.Link.SourceFileId != y.Link.SourceFileId)
                    return false;
            }
            // A null Name on x makes this expression null, which is not true, so the items are
            // unequal.
            if (x.Name?.Equals(y.Name, StringComparison.OrdinalIgnoreCase) != true)
                return false;
            if (!x.Left.Equals(y.Left, ToolbarEquality.Content, StringComparison.OrdinalIgnoreCase))
                return false;
            if (!x.Right.Equals(y.Right, ToolbarEquality.Content, StringComparison.OrdinalIgnoreCase))
                return false;
            if (!x.Icon.RoughlyEquals(y.Icon))
                return false;
            return true;
        }

        /// <summary>
        /// Hashing uses Name only, so items with the same name share a bucket and Equals makes the
        /// final decision.
        /// </summary>
        public int GetHashCode(ToolbarItem obj) => obj.Name.GetHashCode();
    }
}
