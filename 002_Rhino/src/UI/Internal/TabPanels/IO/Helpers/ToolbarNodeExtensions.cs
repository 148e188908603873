using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.IO.Helpers;

/// <summary>
/// All extensions for IToolbarNodes to avoid code clutter
/// </summary>
internal static class ToolbarNodeExtensions
{
#region Node Events

    /// <summary>
    /// Removes the node from its current parent; the result is whatever the parent's TryRemove
    /// reports.
    /// </summary>
    public static bool Discard(this IToolbarNode node)
    {
        return node.Parent.TryRemove(node);
    }
    
    /// <summary>
    /// The removal result is ignored, so a node whose old parent refuses removal can still be added
    /// to the new parent.
    /// </summary>
    public static bool ReParent(this IToolbarNode node, IToolbarNode newParent)
    {
        node.Parent.TryRemove(node);
        return newParent.TryAdd(node);
    }
    
    /// <summary>
    /// Same as ReParent, but inserts at the given index of the new parent instead of appending.
    /// </summary>
    public static bool ReParent(this IToolbarNode node, IToolbarNode newParent, int index)
    {
        node.Parent.TryRemove(node);
        return newParent.TryInsertAt(node, index);
    }
#endregion

#region Tree Getters
#region Ancestors

    /// <summary>
    /// Despite the name, the node itself is tested first, so a node that is already a TValue
    /// returns itself. The walk goes upward and stops at a NonExistantNode parent.
    /// </summary>
    public static bool TryGetParent<TValue>(this IToolbarNode node, out TValue parent)
        where TValue : IToolbarNode
    {
        parent = default;

        if (node == null)
            return false;
        
        if (node is TValue typed)
        {
            parent = typed;
            return true;
        }

        // Only NonExistantNode ends the walk here; a null Parent is passed on and the recursive
        // call returns false at its null check.
        return node.Parent is NonExistantNode 
            ? false
            : node.Parent.TryGetParent(out parent);
    }

    /// <summary>
    /// Walks up from the node itself until it finds an ancestor with this id that is also a TValue.
    /// An empty id never matches.
    /// </summary>
    public static bool TryGetParent<TValue>(this IToolbarNode node, Guid id, out TValue parent)
        where TValue : IToolbarNode
    {
        parent = default;

        if (node == null)
            return false;

        if (id == Guid.Empty)
            return false;
        
        if (node.Id == id && node is TValue typed)
        {
            parent = typed;
            return true;
        }

        return node.Parent is null or NonExistantNode 
            ? false
            : node.Parent.TryGetParent(id, out parent);
    }

    /// <summary>
    /// Collects every node on the path to the root that has the id and is a TValue, starting with
    /// the node itself. The result is true if the list is non-empty, including entries the caller
    /// added before the call.
    /// </summary>
    public static bool TryGetAllParents<TValue>(this IToolbarNode node, Guid id, ref List<TValue> parents)
        where TValue : IToolbarNode
    {
        if (node == null)
            return parents.Count > 0;
        
        if (id == Guid.Empty)
            return parents.Count > 0;

        if (node.Id == id && node is TValue typed)
            parents.Add(typed);

        return node.Parent is null or NonExistantNode 
            ? parents.Count > 0
            : node.Parent.TryGetAllParents(id, ref parents);
    }
#endregion

#region Descendants

    /// <summary>
    /// Looks for a toolbar with the id at the top level first, then searches depth-first inside
    /// each toolbar.
    /// </summary>
    public static bool TryGetChild(this RuiFile file, Guid id, out NewToolBar child)
    {
        child = null;

        if (file == null)
            return false;

        if (id == Guid.Empty)
            return false;

        if (file.TryGetToolbar(id, out child))
            return true;
        
        if (file.Toolbars.Count == 0)
            return false;

        foreach (NewToolBar grand in file.Toolbars)
        {
            if (grand.TryGetChild(id, out child))
                return true;
        }
        
        return false;
    }
    
    public static bool TryGetChild(this RuiFile file, Guid id, out NewToolbarGroup child)
    {
        child = null;

        if (file == null)
            return false;

        if (id == Guid.Empty)
            return false;

        if (file.TryGetGroup(id, out child))
            return true;
        
        // This guard checks Toolbars, not Groups, so a file with groups and no toolbars returns
        // false here.
        if (file.Toolbars.Count == 0)
            return false;

        foreach (NewToolbarGroup grand in file.Groups)
        {
            if (grand.TryGetChild(id, out child))
                return true;
        }
        
        return false;
    }

    /// <summary>
    /// Depth-first search that includes the node itself. The first node, in child order, whose id
    /// matches and is a TValue wins.
    /// </summary>
    public static bool TryGetChild<TValue>(this IToolbarNode node, Guid id, out TValue child)
        where TValue : IToolbarNode
    {
        child = default;

        if (node == null)
            return false;
        
        if (id == Guid.Empty)
            return false;
        
        if (node.Id == id && node is TValue typed)
        {
            child = typed;
            return child is not null;
        }
        
        if (node.Children.Count == 0)
            return false;

        // Iterate over all children
        foreach (IToolbarNode grand in node.Children)
        {
            if (grand.TryGetChild(id, out child))
                return true;
        }

        return false;
    }
    
    /// <summary>
    /// Returns the first TValue found depth-first, starting with the node itself.
    /// </summary>
    public static bool TryGetChild<TValue>(this IToolbarNode node, out TValue child)
        where TValue : IToolbarNode
    {
        child = default;

        if (node == null)
            return false;

        if (node is TValue typed)
        {
            child = typed;
            return child is not null;
        }
        
        if (node.Children.Count == 0)
            return false;

        // Iterate over all children
        foreach (IToolbarNode grand in node.Children)
        {
            if (grand.TryGetChild(out child))
                return true;
        }
        
        return false;
    }

    /// <summary>
    /// Files are searched in cache order; the first file holding the id wins.
    /// </summary>
    public static bool TryGetChild<TNode>(this RuiCache cache, Guid id, out TNode child)
        where TNode : IToolbarNode
    {
        foreach (RuiFile file in cache.Files)
        {
            if (file.TryGetChild(id, out child))
                return child is not null;
        }

        child = default;
        return false;
    }
#endregion

    /// <summary>
    /// Tries to find the most recent version of the given node in the RuiCache, based on its <see cref="IGuid.Id"/>, as
    /// well as the <see cref="RuiFile.FilePath"/> of the <see cref="IToolbarNode.Parent"/>.
    /// </summary>
    /// <param name="oldNode">The node to find the new version of</param>
    /// <param name="child">The outputted found node</param>
    /// <typeparam name="TNode">Type of node that the found node must derive from</typeparam>
    public static bool TryGetLatestItem<TNode>(this TNode oldNode, out TNode child)
        where TNode : IToolbarNode
    {
        // The walk up to the owning RuiFile uses the old node's tree, and the lookup uses the
        // cached file with the same path.
        child = default;

        // If we can't get the parent, we can't find the local equivalent from the cache
        if (!oldNode.TryGetParent(out RuiFile parent))
            return false;

        // Get the latest version of the parent, so that we can find the latest version of the child
        if (!RuiCache.GlobalInstance.TryGetRuiFile(parent.FilePath, out RuiFile latestRui))
            return false;
        
        // Because we must return the latest value, we must compare against id
        // Name might change, and type might change too, but id will only change on a file-to-file basis. After
        // duplication, they will always be the same, and we can assume that younger siblings have the most up-to-
        // date version of the older ids.
        if (!latestRui.TryGetChild(oldNode.Id, out child))
            return false;
        
        return child != null;
    }

    /// <summary>
    /// If the child collection is already an IEnumerable of TNode, it is returned directly, even
    /// when empty. Otherwise each child is recursed into and its matching children are flattened
    /// into one list.
    /// </summary>
    public static bool TryGetChildren<TNode>(this IToolbarNode node, out IEnumerable<TNode> children)  
        where TNode : IToolbarNode
    {
        children = null;
        
        if (node == null)
            return false;

        // All groups and toolbars are okay, but we need to search macros for items
        if (node.Children is IEnumerable<TNode> typedChildren)
        {
            children = typedChildren;
            return children is not null;
        }
        
        if (node.Children.Count == 0)
            return false;

        List<TNode> results = new();

        foreach (IToolbarNode grand in node.Children)
        {
            // This reuses the out parameter. Whatever the last recursive call left there is
            // overwritten at the end by the collected results.
            if (grand.TryGetChildren(out children))
                results.AddRange(children);
        }

        children = results;
        return results.Count > 0;
    }

    /// <summary>
    /// Tries to get an equivalent child from the given <paramref name="root"/> node. This equivalent child's
    /// <see cref="IGuid.Id"/> is the same and it is of the same type.
    /// </summary>
    /// <param name="root"></param>
    /// <param name="reference">Node with the desired Id and parent to search for the child in</param>
    /// <param name="child">The found equivalent child</param>
    /// <returns>
    /// Returns true if a child of equal Id and type is found from in the node at the defined location; otherwise,
    /// returns false
    /// </returns>
    public static bool TryGetEquivalentChild(this IToolbarNode root, IToolbarNode reference, out IToolbarNode child)
    {
        // A match needs an equal id and the exact runtime type; a subclass does not count.
        return TryGetChildMatching(root, n => n.Id == reference.Id && IsSameType(reference, n), out child);
    }

    private static bool IsSameType(IToolbarNode oldParent, IToolbarNode node)
    {
        return node.GetType() == oldParent.GetType();
    }

    private static bool TryGetChildMatching(IToolbarNode node, Func<IToolbarNode, bool> matches, out IToolbarNode child)
    {
        // The out value starts as a NonExistantNode instead of null, so a failed search leaves a
        // placeholder node.
        child = new NonExistantNode();
        
        if (node == null)
            return false;
        
        if (matches(node))
        {
            child = node;
            return child is not null;
        }
        
        if (node.Children.Count == 0)
            return false;

        // Iterate over all children
        foreach (IToolbarNode grand in node.Children)
        {
            if (TryGetChildMatching(grand, matches, out child))
                return true;
        }

        return false;
    }
#endregion

#region Collection Getters
    /// <summary>
    /// Lazily yields toolbars file by file. With validOnly, any entry with an empty id or empty
    /// name is skipped.
    /// </summary>
    public static IEnumerable<NewToolBar> GetToolbars(this RuiCache cache, bool validOnly = true)
    {
        foreach (var file in cache.Files)
        {
            foreach (NewToolBar toolbar in file.GetToolbars(validOnly))
            {
                yield return toolbar;
            }
        }
    }

    public static IEnumerable<NewToolbarGroup> GetGroups(this RuiFile file, bool validOnly = true)
    {
        foreach (NewToolbarGroup toolbarGroup in file.Groups)
        {
            if (!validOnly || (toolbarGroup.Id != Guid.Empty && !toolbarGroup.Name.IsEmpty()))
                yield return toolbarGroup;
        }
    }

    public static IEnumerable<NewToolBar> GetToolbars(this RuiFile file, bool validOnly = true)
    { 
        foreach (NewToolBar toolbar in file.Toolbars)
        {
            if (!validOnly || (toolbar.Id != Guid.Empty && !toolbar.Name.IsEmpty()))
                yield return toolbar;
        }
    }

    public static IEnumerable<ToolbarMacro> GetMacros(this RuiCache cache, bool validOnly = true)
    {
        foreach (var file in cache.Files)
        {
            foreach (ToolbarMacro macro in file.GetMacros(validOnly))
            {
                yield return macro;
            }
        }
    }

    public static IEnumerable<ToolbarItem> GetItems(this RuiFile file, bool validOnly = true)

    {
        foreach (var toolbar in file.GetToolbars(validOnly))
        {
            foreach (ToolbarItem item in toolbar.Items)
            {
                // With validOnly, items must also support the current platform.
                if (!validOnly || (Current.SupportsFilePlatform(item.Platforms) && item.Id != Guid.Empty && !item.Name.IsEmpty()))
                    yield return item;
            }
        }
    }

    /// <summary>
    /// With validOnly, the toolbar, the item and the macro must each pass. Macros are not checked
    /// for a name.
    /// </summary>
    public static IEnumerable<ToolbarMacro> GetMacros(this RuiFile file, bool validOnly = true)
    {
        foreach (NewToolBar toolbar in file.GetToolbars(validOnly))
        {
            foreach (ToolbarItem item in toolbar.Items)
            {
                if (!validOnly || (Current.SupportsFilePlatform(item.Platforms) && item.Id != Guid.Empty && !item.Name.IsEmpty()))
                {
                    foreach (ToolbarMacro macro in item.Macros)
                    {
                        if (!validOnly || (Current.SupportsFilePlatform(macro.Platforms) && macro.Id != Guid.Empty ))
                            yield return macro;
                    }
                }
            }
        }
    }
#endregion

#region Evaluation
    public static bool IsSupportedOnThisPlatform(this IToolbarNode node)
    {
        // Only items and toolbars carry platform flags; every other node type counts as supported
        // on every platform.
        FilePlatform platform = node is ToolbarItem item ? item.Platforms
                                : node is NewToolBar toolbar ? toolbar.Platforms
                                : FilePlatform.All;
        
        return platform.HasFlag(Current.FilePlatform);
    }
#endregion
}
