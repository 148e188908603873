using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  /// <summary>
  /// Two piles of whole-document snapshots. A new edit pushes the state before it on the undo pile
  /// and empties the redo pile; undo and redo swap the current state with the top of one pile and
  /// push the current state on the other.
  /// </summary>
  internal class UndoRedoHandler
  {
    public Stack<SvgUndoRedoRecord> UndoPile { get; } = new Stack<SvgUndoRedoRecord>();
    public Stack<SvgUndoRedoRecord> RedoPile { get; } = new Stack<SvgUndoRedoRecord>();

    public int UndoCount => UndoPile.Count;
    public int RedoCount => RedoPile.Count;

    public void AddUndoRecord(SvgUndoRedoRecord record)
    {
      UndoPile.Push(record);
      RedoPile.Clear();
    }

    /// <summary>
    /// False, with <paramref name="old"/> null, when there is nothing to undo.
    /// </summary>
    public bool Undo(SvgUndoRedoRecord current, out SvgUndoRedoRecord old)
    {
      old = null;
      if (UndoPile.Count == 0)
        return false;
      old = UndoPile.Pop();
      RedoPile.Push(current);
      return true;
    }

    /// <summary>
    /// False, with <paramref name="next"/> null, when there is nothing to redo.
    /// </summary>
    public bool Redo(SvgUndoRedoRecord current, out SvgUndoRedoRecord next)
    {
      next = null;
      if (RedoPile.Count == 0)
        return false;
      next = RedoPile.Pop();
      UndoPile.Push(current);
      return true;
    }

    /// <summary>
    /// A snapshot of the document: a copy with its own tree and its own copies of the elements, so
    /// later edits of the live document do not reach it.
    /// </summary>
    internal class SvgUndoRedoRecord
    {
      public InteractiveSvgDocumentElement Document { get; }

      public SvgUndoRedoRecord(InteractiveSvgDocumentElement document)
      {
        Document = document.Copy(false);
      }
    }
  }
}
