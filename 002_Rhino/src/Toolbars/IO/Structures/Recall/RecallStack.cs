/*
 * Keeps an ordered history of recall records, with Position marking the latest pushed one.
 * GetCurrentHistory folds records 1 through Position onto the first record with Combine. At least
 * one record must therefore be pushed first.
 */
using System.Collections.Generic;

namespace Rhino.Toolbars.IO.Structures.Recall;

internal partial class RecallStack
{
	public RecallStack()
	{
		History = new List<RecallRecord>();
	}


	private List<RecallRecord> History {get;}
	private int Position {get;set;} = 0;


	public void PushHistory(WorkspaceData data)
	{
		var record = RecallRecord.CreateTree(data);

		if (Position > 0)
		{
			// remove all in front of current position
			History.RemoveRange(Position, History.Count-Position-1);
		}

		// Position becomes the index of the record appended next.
		Position = History.Count;
		History.Add(record);
	}


	public RecallRecord GetCurrentHistory()
	{
		// With one record and Position 0, the range is empty and the first record is returned as
		// is.
		var range = History.GetRange(1, Position);
		var stitched = SmushRecords(History[0], range);

		return stitched;
	}


	private RecallRecord SmushRecords(RecallRecord baseline, List<RecallRecord> records)
	{
		foreach (var rec in records)
		{
			baseline = Combine(baseline, rec);
		}

		return baseline;
	}
}
