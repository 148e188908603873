/*
 * Builds a light mirror of a workspace that holds only ids, so individual nodes can later be
 * marked as changed. CreateTree must be used instead of the private constructor, because the
 * constructor fills in only the root. PushChanged then finds the mirror node with a matching id
 * and swaps it in place for a ChangedNode.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.IO.Structures.Recall;

internal record RecallRecord
{
    public IRecallNode Workspace { get; set; }

    private RecallRecord( WorkspaceData? data )
    {
        Workspace = Replicate( data, null );
    }

    public static RecallRecord CreateTree( WorkspaceData? data )
    {
        var record = new RecallRecord( data );
        // With null data, the workspace is a lone NullRecallNode with no children.
        if( data is not { } _data )
            return record;

        // Only one level below the workspace is mirrored: left, top, right and bottom in that
        // order, then each floating entry in dictionary order. The mirrored nodes get empty child
        // lists.
        record.Workspace.Children.Add( Replicate( _data.Left, record.Workspace ) );
        record.Workspace.Children.Add( Replicate( _data.Top, record.Workspace ) );
        record.Workspace.Children.Add( Replicate( _data.Right, record.Workspace ) );
        record.Workspace.Children.Add( Replicate( _data.Bottom, record.Workspace ) );
        foreach( var pair in _data.Floating )
            record.Workspace.Children.Add( Replicate( pair.Value, record.Workspace ) );

        return record;
    }

    public bool PushChanged( IToolbarNode changedNode )
    {
        return PushChanged( changedNode, Workspace );
    }

    private bool PushChanged( IToolbarNode? changedNode, IRecallNode? recallNode )
    {
        if( changedNode == null || recallNode == null )
            return false;
        
        if( changedNode.Id == recallNode.Id )
        {
            // A match on the root, which has no parent, cannot be swapped and gives false.
            if( recallNode.Parent is not { } parent )
                return false;
            var i = parent.Children.IndexOf( recallNode );
            if( i < 0 )
                return false;
            parent.Children.RemoveAt( i );
            var changed = new ChangedNode( changedNode, parent );
            // Inserting at the same index keeps sibling order, so a changed Top stays second.
            parent.Children.Insert( i, changed );
            return true;
        }

        foreach( var child in recallNode.Children )
            if( PushChanged( changedNode, child ) )
                return true;

        return false;
    }

    private static IRecallNode Replicate( IToolbarNode? node, IRecallNode? parent )
    {
        return node switch
        {
            null => new NullRecallNode( parent ),
            _ => new UnchangedNode( node, parent ),
        };
    }
}
