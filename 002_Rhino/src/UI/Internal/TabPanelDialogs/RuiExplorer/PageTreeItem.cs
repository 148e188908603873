/*
 * A node in the explorer's page tree, holding a toolbar node as Data, a lazily built page, a
 * parent link and child items. Assigning Data pushes it into the page's Context.Current. Any child
 * whose data fails TryGetAllParents for the new node's id is reset to a placeholder, and this
 * cascades down the tree. Setting Active to true clears the flag across the whole tree and blanks
 * every sibling's data, so at most one item in a tree is active. UpdateData walks the subtree,
 * swapping each item's data for the equivalent node in the cached copy of its RUI file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
    internal class PageTreeItem
        : SimpleViewModel
    {
        /// <summary>
        /// Longest data name kept inside a templated name before it is cut and ends with an
        /// ellipsis.
        /// </summary>
        private const int MaxDataNameChars = 15;

        public PageTreeItem Parent { get; set; } = null;

        public string Name
        {
            get
            {
                var dataName = PrivateData?.Name?.GetText() ?? string.Empty;

                // With a template and real data, a trailing ".rui" is dropped and names over 15
                // characters are cut to 14, trimmed, then given an ellipsis. Example:
                // "MyCustomToolbars.rui" becomes "MyCustomToolbars" (16 characters), then
                // "MyCustomToolba…" before it is inserted into the template. A name set through
                // the setter is ignored on this path.
                if (NameTemplate is not null && Data is not NonExistantNode)
                {
                    if (dataName.EndsWith(".rui", StringComparison.OrdinalIgnoreCase))
                        dataName = dataName.Substring(0, dataName.Length - 4);

                    if (dataName.Length > MaxDataNameChars)
                        dataName = $"{dataName.Substring(0, MaxDataNameChars - 1).TrimEnd()}…";

                    return string.Format(NameTemplate, dataName);
                }

                // Without a template, an explicitly set name wins, then the data's own name, then
                // a localized fallback.
                if (!string.IsNullOrEmpty(PrivateName))
                    return PrivateName;

                if (!string.IsNullOrEmpty(dataName))
                    return dataName;

                return Localization.LocalizeString("Unnamed", 4980);
            }
            set => PrivateName = value;
        }

        public string NameTemplate { get; set; } = null;

        public IToolbarNode Data
        {
            // Reads never yield null; an absent value reads as a NonExistantNode.
            get => PrivateData ?? new NonExistantNode();
            set
            {
                if (ReferenceEquals(PrivateData, value))
                    return;

                // Replacing one placeholder with another counts as no change, so the children are
                // not re-checked.
                if (PrivateData is NonExistantNode && value is NonExistantNode)
                    return;

                PrivateData = value ?? new NonExistantNode();
                // Reading Page forces the lazy page to be created if it was not built yet.
                Page.Context.Current = PrivateData;

                var newParents = new List<IToolbarNode>();

                foreach (var child in Children)
                {
                    // newParents is shared across children, so it is cleared before each lookup. A
                    // child that fails the lookup is blanked, and its own setter then blanks its
                    // children the same way.
                    newParents.Clear();

                    if (!child.Data.TryGetAllParents(PrivateData.Id, ref newParents))
                        child.Data = new NonExistantNode();
                }

                // Hidden pages still take the new data and the child resets, but they raise no
                // change notices.
                if (!Page.Context.Visible)
                    return;

                RaisePropertyChanged(nameof(Data));
                RaisePropertyChanged(nameof(Available));
                RaisePropertyChanged(nameof(Active));
            }
        }

        public bool Available
        {
            get
            {
                var data = Data;
                return data is not null && data is not NonExistantNode;
            }
        }

        private bool PrivateActive { get; set; } = false;

        public bool Active
        {
            get => PrivateActive;
            set
            {
                if (value == true)
                {
                    // There can be only one.
                    var root = GetRoot(this);

                    if (root is not null)
                    {
                        root.Active = false;
                        UpdateChildren(root.Children, p => (p).PrivateActive = false, nameof(Available));
                        UpdateChildren(root.Children, p => (p).PrivateActive = false, nameof(Active));
                    }

                    if (!(Parent is null))
                    {
                        foreach (var sibling in Parent.Children)
                        {
                            if (ReferenceEquals(sibling, this))
                                continue;

                            // Blanking siblings through the Data setter also blanks their
                            // subtrees.
                            sibling.Data = new NonExistantNode();
                        }
                    }
                }

                PrivateActive = value;
            }
        }

        /// <summary>
        /// Recursion depth equals the item's depth in the tree.
        /// </summary>
        public static PageTreeItem GetRoot(PageTreeItem item)
        {
            if (item.Parent is null)
                return item;

            return GetRoot(item.Parent);
        }

        /// <summary>
        /// Depth-first: each child gets the action and the named notice before its own children.
        /// </summary>
        private static void UpdateChildren(List<PageTreeItem> children, Action<PageTreeItem> func, string name)
        {
            foreach (var child in children)
            {
                func.Invoke(child);
                child.RaisePropertyChanged(name);

                UpdateChildren(child.Children, func, name);
            }
        }

        private static void UpdateParent(PageTreeItem parent, Action<PageTreeItem> func, string name)
        {
            if (parent is null)
                return;

            func.Invoke(parent);
            parent.RaisePropertyChanged(name);

            UpdateParent(parent.Parent, func, name);
        }

        public IExplorerPage Page => LazyPage.Value;

        /// <summary>
        /// Returns the page only if it was already built, so callers can inspect it without forcing
        /// creation.
        /// </summary>
        public IExplorerPage CreatedPage => LazyPage.IsValueCreated ? LazyPage.Value : null;

        private Lazy<IExplorerPage> LazyPage { get; }

        public string Id { get; set; } = string.Empty;

        private string PrivateName { get; set; } = string.Empty;

        public List<PageTreeItem> Children { get; } = new List<PageTreeItem>();

        private IToolbarNode PrivateData { get; set; } = new NonExistantNode();

        /// <summary>
        /// Creates a PageTreeItem.
        /// </summary>
        /// <param name="page">
        /// A page to represent the item's content.
        /// The page is lazily instantiated.
        /// </param>
        public PageTreeItem(Lazy<IExplorerPage> page)
        {
            LazyPage = page;
        }

        public override string ToString()
        {
            // Produces "Name : Id", plus " : (A)" when the item is active.
            var dataString = $"{Name} : {Id}";
            if (Active)
                dataString += " : (A)";

            return dataString;
        }

        /// <summary>
        /// Items with an empty id skip the swap. Otherwise the owning RuiFile is found, looked up
        /// by path in the cache, and the cache's equivalent node replaces the current data when one
        /// exists.
        /// </summary>
        internal void UpdateData()
        {
            if (Data is null)
                return;

            // Check that we haven't been swapped to a copy of an old data set.
            // If we have, use the new one.
            if (Data.Id != Guid.Empty
                && Data.TryGetParent(out RuiFile file)
                && RuiCache.GlobalInstance.TryGetRuiFile(file.FilePath, out var cachedFile)
                && cachedFile.TryGetEquivalentChild(Data, out var value))
            {
                // Going through the setter also updates the page context and re-checks the
                // children.
                Data = value;
            }

            // Unlike in the Data setter, this notice is raised whether or not the page is visible,
            // and even when no swap happened.
            RaisePropertyChanged(nameof(Data));

            foreach (var child in Children)
            {
                // Recurses so the whole subtree picks up the cached nodes.
                child.UpdateData();
            }
        }
    }
}
