/*
 * Keeps undo and redo history as two stacks of snapshots of workspace data. AddRecord pushes a
 * snapshot and empties redo, so a fresh edit discards any undone states. Undo and redo each pop
 * from one stack and push a snapshot of the supplied current state onto the other.
 */
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO.Structures.Recall;

internal sealed class SimpleRecall
{
    private readonly record struct UndoRedoThing
    {
        public WorkspaceData Data { get; }

        public UndoRedoThing( WorkspaceData data )
        {
            // The snapshot is taken through ReturnCopy with both flags true instead of keeping the
            // caller's reference.
            Data = (WorkspaceData)data.ReturnCopy( true, true );
        }
    }

    private Stack<UndoRedoThing> Undo { get; } = new();
    private Stack<UndoRedoThing> Redo { get; } = new();

    public bool AddRecord( WorkspaceData? data )
    {
        if( data is not { } d )
            return false;

        Undo.Push( new UndoRedoThing( d ) );
        Redo.Clear();
        return true;
    }
    public bool PerformUndo( WorkspaceData? currentState, out WorkspaceData? undoState )
    {
        undoState = null;
        if( currentState == null )
            return false;

        // An empty undo stack gives false and leaves redo untouched; a null current state is
        // rejected the same way.
        if( Undo.Count <= 0 )
            return false;

        undoState = Undo.Pop().Data;
        Redo.Push( new UndoRedoThing( currentState ) );

        return undoState is not null;
    }
    public bool PerformRedo( WorkspaceData? currentState, out WorkspaceData? previousData )
    {
        previousData = null;
        if( currentState == null )
            return false;

        if( Redo.Count <= 0 )
            return false;

        previousData = Redo.Pop().Data;
        // Redo mirrors undo: the popped state is returned and the current state is saved for undo
        // again.
        Undo.Push( new UndoRedoThing( currentState ) );
        return previousData != null;
    }
}
