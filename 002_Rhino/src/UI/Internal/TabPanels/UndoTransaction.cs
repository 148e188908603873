using System;
using System.Collections.Concurrent;

namespace Rhino.UI.Internal.TabPanels;

/// <summary>
/// The UndoTransaction allows you to make important changes to the state and guarantee that they can be undone. This should be the only place in the code that we have to call `BeginUndoRecord` and `FinishUndoRecord`.
/// </summary>
internal record UndoTransaction
    : IDisposable
{
	private DataState State { get; }
	/// <summary>
	/// Set once in the constructor and passed back unchanged on Dispose.
	/// </summary>
	private uint SerialNumber { get; set; }

	/// <param name="state">The state to which we should take a snapshot of before making changes, so those changes can be undone.</param>
	public UndoTransaction(DataState state)
	{
		this.State = state;
		// The serial number returned here is kept so Dispose closes exactly the record this
		// transaction opened; use with a using block so the record is finished even when a change
		// throws.
		this.SerialNumber = this.State.BeginUndoRecord();
	}

	/// <inheritdoc />
	public void Dispose() => State.FinishUndoRecord(SerialNumber);
}
