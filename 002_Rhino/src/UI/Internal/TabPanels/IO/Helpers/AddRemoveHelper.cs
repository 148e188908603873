/*
 * Checks and carries out structural edits on the toolbar node tree. TryAddValidation rejects a
 * child or parent that is null or has an empty id, a child that is the parent itself, and a child
 * whose id already appears anywhere in the parent's tree. That last check climbs Parent links to
 * the root, then searches every descendant. TryRemoveFromTree walks down from a given root, depth
 * first, and asks each node to remove the target.
 */
using System;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.IO.Helpers;

internal static class AddRemoveHelper
{
    public static bool TryAddValidation( IToolbarNode? newChild, IToolbarNode? parent )
    {
        if( newChild == null )
            return false;

        if( parent == null )
            return false;

        if( newChild.Id == Guid.Empty )
            return false;

        if( parent.Id == Guid.Empty )
            return false;

        if( parent.Id == newChild.Id )
            return false;

        if( ReferenceEquals( newChild, parent ) )
            return false;

        if( ChildIsInParentTreeAlready( newChild, parent ) )
            return false;

        return true;
    }

    private static bool ChildIsInParentTreeAlready( IToolbarNode newChild, IToolbarNode parent )
    {
        // When the climb fails because a null or NonExistantNode link is met, the child counts as
        // already present, so the add is blocked.
        if( TryGetRoot( parent, out var root ) == false )
            return true;

        if( IdExistsInTree( root, newChild.Id ) )
            return true;
        
        return false;
    }

    private static bool TryGetRoot( IToolbarNode? parent, out IToolbarNode root )
    {
        if( parent == null || parent is NonExistantNode )
        {
            root = new NonExistantNode();
            return false;
        }

        // A node whose Parent is a NonExistantNode is the top of the tree.
        if( parent.Parent is NonExistantNode )
        {
            root = parent;
            return true;
        }

        return TryGetRoot( parent.Parent, out root );
    }

    private static bool IdExistsInTree( IToolbarNode node, Guid id )
    {
        if( node.Id == id )
            return true;

        foreach( var child in node.Children )
            if( IdExistsInTree( child, id ) )
                return true;

        return false;
    }

    public static bool TryRemoveFromTree( IToolbarNode? root, IToolbarNode? remove )
    {
        if( root == null || remove == null )
            return false;

        // The root is never removed; a match on its id returns false.
        if( root.Id == remove.Id )
            return false;

        // Each node's own TryRemove is tried before its children, and the walk stops at the first
        // success.
        if( root.TryRemove( remove ) )
            return true;

        foreach( var child in root.Children )
            if( TryRemoveFromTree( child, remove ) )
                return true;

        return false;
    }
}
