/*
 * Keeps an ordered list of workspace snapshots, each built as a recall tree by
 * RecallRecord.CreateTree, plus a position marking the latest one. PushHistory appends a snapshot
 * and moves the position to it. GetCurrentHistory folds every later snapshot up to that position
 * onto the first one, in order.
 */
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO.Structures.Recall
{
    internal sealed class ComplexRecallStack
    {
        private List<RecallRecord> History { get; }

        private int Position { get; set; }

        public ComplexRecallStack()
        {
            History = new List<RecallRecord>();
        }

        public void PushHistory(WorkspaceData data)
        {
            RecallRecord current = RecallRecord.CreateTree(data);

            if (Position > 0)
            {
                History.RemoveRange(Position, History.Count - Position - 1);
            }

            // Position is set before the add, so it becomes the index of the record just added;
            // with two records already stored, Position becomes 2 and the new record lands at
            // index 2.
            Position = History.Count;
            History.Add(current);
        }

        public RecallRecord GetCurrentHistory()
        {
            // Skip the very first one
            var historyCopy = History.GetRange(1, Position);

            // The first record is the baseline, and records 1 through Position are combined into
            // it one after another.
            var smushed = SmushRecords(History[0], historyCopy);

            return smushed;
        }

        private RecallRecord SmushRecords(RecallRecord baseline, List<RecallRecord> records)
        {
            foreach (var record in records)
            {
                baseline = Combine(baseline, record);
            }
            return baseline;
        }

        private RecallRecord Combine(RecallRecord baseline, RecallRecord record)
        {
            throw new NotImplementedException("oops");
        }
    }
}
