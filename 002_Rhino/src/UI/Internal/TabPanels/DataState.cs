using System;
using System.Collections.Generic;
using Rhino.UI.Internal.Queues;
using Rhino.UI.Internal.TabPanels.IO;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// Manages recording and playback/erase of user actions for past and future
  /// undo/redo history.
  /// </summary>
  internal class DataState
  {
    /// <summary>
    /// One undo entry: a cache snapshot whose serial number identifies the record.
    /// </summary>
    public record RuiUndoRecord
  {
    public uint SerialNumber => Cache.SerialNumber;
    public RuiCache Cache { get; }

    public DateTime CreatedAt { get; }

    public RuiUndoRecord(RuiCache cache)
    {
      Cache = cache;
      CreatedAt = DateTime.Now;
    }
  }

    public DataState()
    {
    }

    /// <summary>
    /// Return a copy of all available undo history objects
    /// Index 0 is the most "recent", the greater the index
    /// the farther back in time the undo action will be.
    /// </summary>
    public IReadOnlyList<RuiUndoRecord> AvailableUndo => Undo.ToArray();
    /// <summary>
    /// Return a copy of all available redo history objects
    /// Index 0 is the most "recent", the greater the index
    /// the farther back in time the redo action will be.
    /// </summary>
    public IReadOnlyList<RuiUndoRecord> AvailableRedo => Redo.ToArray();

    /// <summary>
    /// Contains all the items that can be used to undo the last item action
    /// </summary>
    private Stack<RuiUndoRecord> Undo { get; } = new();

    /// <summary>
    /// Contains all the items that can be used to redo a recently undone action
    /// </summary>
    private Stack<RuiUndoRecord> Redo { get; } = new();

    /// <summary>
    /// Snapshot the existing cache data and store it in <see cref="Undo"/>.
    /// Perform specified action and update the document globals.
    /// </summary>
    /// <param name="action">The action to perform on the document model
    /// after storing the current state in the undo stack. When the predicate
    /// returns true the undo/redo event is raised.</param>
    /// <returns>True when the action is executed successfully, false when any
    /// error is encountered or the action immediately returns false. No data is
    /// changed if this function returns false.</returns>
    public bool PerformUndoableAction(Func<bool> action)
    {
      if (action is null)
        return false;

      // Snapshot taken before the action so undo restores the state it had before the change.
      var cacheCopy = RuiCache.GlobalInstance.ReturnCopy(true);

      // When the action fails nothing is pushed and redo is kept.
      if (!action.Invoke())
        return false;

      // A new change clears redo because the old future no longer follows from it.
      Undo.Push( new(cacheCopy) );
      Redo.Clear();

      EventQueue.GlobalInstance.Invoke("undoredo");

      return true;
    }

    /// <summary>
    /// Snapshot the current cache state and push it onto the undo stack in a predictable
    /// way so the caller can later pop it again without scanning the stack. The caller
    /// is responsible for committing actual data changes afterwards.
    /// <para>
    /// WARNING: Any modifications made to <see cref="RuiCache.GlobalInstance"/>
    /// between a call to this function and a later revert could result in loss of data.
    /// </para>
    /// </summary>
    /// <returns>Serial number of the stored undo record. Can be used to revert the
    /// change.</returns>
    public uint BeginUndoRecord()
    {
      // Unlike the other commit paths, redo is not cleared here.
      var undoRecord = new RuiUndoRecord(RuiCache.GlobalInstance.ReturnCopy(true));
      Undo.Push(undoRecord);

      EventQueue.GlobalInstance.Invoke("undoredo");
      return undoRecord.SerialNumber;
    }

    /// <summary>
    /// Closes the record that <see cref="BeginUndoRecord"/> opened: the change is done, so redo is
    /// cleared as on the other commit paths. False when the record is no longer on the undo stack.
    /// </summary>
    public bool FinishUndoRecord(uint serialNumber)
    {
      if (!Undo.Any(record => record.SerialNumber == serialNumber))
        return false;
      Redo.Clear();
      EventQueue.GlobalInstance.Invoke("undoredo");
      return true;
    }

    /// <summary>
    /// Store <paramref name="snapshot"/> in the undo stack and clear redo. Callers are required
    /// to store a deep clone of the cache *before* their modifications were applied, so reverting
    /// the action later restores that pre-modification state; the caller should then apply their
    /// changes to <see cref="RuiCache.GlobalInstance"/>.
    /// </summary>
    /// <param name="snapshot">A deep clone of the cache captured BEFORE the modifications.
    /// Can be null in which case <see langword="false"/> is returned.</param>
    /// <returns>True on committing, false on any error</returns>
    public bool CommitUndoSnapshot(RuiCache snapshot)
    {
      if (snapshot is null)
        return false;

      Undo.Push(new RuiUndoRecord(snapshot));
      Redo.Clear();

      EventQueue.GlobalInstance.Invoke("undoredo");

      return true;
    }

    /// <summary>
    /// Load the last item in the change stack into the UI cache
    /// </summary>
    /// <returns>Returns true if calling this function changed the current document data</returns>
    public bool PerformUndo()
    {
      if (Undo.Count == 0)
        return false;

      var action = Undo.Pop();
      // Current state goes onto redo before the popped cache replaces it, so redo can return to
      // it.
      Redo.Push(new(RuiCache.GlobalInstance.ReturnCopy(true)));
      RuiCache.PushNewCache(action.Cache);

      EventQueue.GlobalInstance.Invoke("undoredo");
      return true;
    }

    /// <summary>
    /// Performs similar functionality to <see cref="PerformUndo"/> but instead pops items from the
    /// <see cref="Redo"/> stack and stores them in the <see cref="Undo"/> stack.
    /// </summary>
    /// <returns>Returns true if calling this function changed the current document data</returns>
    public bool PerformRedo()
    {
      if (Redo.Count == 0)
        return false;

      var action = Redo.Pop();
      // Mirror of undo: current state goes onto undo before the redo cache replaces it.
      Undo.Push(new(RuiCache.GlobalInstance.ReturnCopy(true)));
      RuiCache.PushNewCache(action.Cache);

      EventQueue.GlobalInstance.Invoke("undoredo");
      return true;
    }

    /// <summary>
    /// Reverts all changes to the past state stored in <see cref="Undo"/> and all later stored
    /// undo items if any exist.
    /// </summary>
    /// <param name="serialNumber">Serial number of the change we wish to revert to or clean</param>
    /// <returns></returns>
    internal bool SetUndoStateTo(uint serialNumber)
    {
      // Always false for a uint; only the MaxValue check below can reject.
      if (serialNumber < 0)
        return false;

      if (serialNumber == uint.MaxValue)
        return false;

      // Checks for a match first so that a missing serial number leaves both stacks untouched.
      bool hasMatch = false;
      foreach(var action in Undo)
      {
        if (action.SerialNumber == serialNumber)
        {
          hasMatch = true;
          break;
        }
      }

      if (!hasMatch)
        return false;

      // Store the current state before restoring
      Redo.Clear();
      // Pushes the live cache itself, not a copy like the other paths.
      Redo.Push(new RuiUndoRecord(RuiCache.GlobalInstance));
      // Discards every record newer than the target, then installs the target's cache.
      while(Undo.Count > 0)
      {
        var action = Undo.Pop();
        if(action.SerialNumber == serialNumber)
        {
          RuiCache.PushNewCache(action.Cache);
          EventQueue.GlobalInstance.Invoke("undoredo");
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Check that the item in the undo stack corresponding to
    /// <paramref name="undoSerialNumber"/> has a match with item in
    /// <paramref name="cache"/>.
    /// </summary>
    /// <param name="undoSerialNumber">Serial number of the undo record to compare with.</param>
    /// <param name="cache">The cache to compare against</param>
    /// <returns>True when the value returned by the call to <see cref="BeginUndoRecord"/> exists and
    /// all items are equal to the items in <paramref name="cache"/></returns>
    public bool Matches(uint undoSerialNumber, RuiCache cache)
    {
      // With no history, a match only happens when cache is the live instance itself.
      if(Undo.Count == 0)
        return ReferenceEquals(RuiCache.GlobalInstance, cache);

      foreach(var undoCache in Undo)
      {
        if(undoCache.SerialNumber == undoSerialNumber)
        {
          // assume that they match, check all other files
          foreach(var file in cache.Files)
          {
            if(undoCache.Cache.TryGetRuiFile(file.FilePath, out var undoFile))
            {
              if(!undoFile.Equals(file))
                return false;
            }
            else
            {
              // failed to find the file in the cache
              return false;
            }
          }
          return true;
        }
      }

      return false;
    }
  }
}
