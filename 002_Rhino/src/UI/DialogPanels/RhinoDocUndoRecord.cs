using System;

using Rhino.DocObjects;
using Rhino.Runtime;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// Creates an undo record for a document.
  /// </summary>
  /// <since>6.0</since>
  [Obsolete("Use Rhino.RhinoDocUndoRecord in RhinoCommon")]
  public class RhinoDocUndoRecord : IDisposable
  {
    private uint m_docRuntimeSerialNumber = 0;
    private uint m_undoRecordSerialNumber = 0;

    /// <summary>
    /// Creates an undo record for a document.
    /// </summary>
    /// <since>6.0</since>
    public RhinoDocUndoRecord(Rhino.RhinoDoc doc, string description)
    {
      if (null!=doc)
      {
        m_docRuntimeSerialNumber = doc.RuntimeSerialNumber;
        m_undoRecordSerialNumber = doc.BeginUndoRecord(description);
      }
    }

    /// <summary>
    /// Creates an undo record for the document.
    /// </summary>
    /// <since>6.0</since>
    public RhinoDocUndoRecord(uint docRuntimeSerialNumber, string description)
    {
      // An unknown serial number leaves both fields zero, so no undo record is opened and Dispose
      // does nothing.
      var doc = Rhino.RhinoDoc.FromRuntimeSerialNumber(docRuntimeSerialNumber);
      if (null != doc)
      {
        m_docRuntimeSerialNumber = doc.RuntimeSerialNumber;
        m_undoRecordSerialNumber = doc.BeginUndoRecord(description);
      }
    }

    #region IDisposable members

    /// <summary>
    /// Detects the end of the undo record.
    /// </summary>
    /// <since>6.0</since>
    public void Dispose()
    {
      Dispose(true);
      // The record is already ended, so the finalizer need not run.
      GC.SuppressFinalize(this);
    }


    /// <summary>
    /// Turns off undo recording.
    /// </summary>
    /// <since>6.0</since>
    ~RhinoDocUndoRecord()
    {
      Dispose(false);
    }

    /// <summary>
    /// <para>Gets a value that indicates whether the object is disposed.</para>
    /// <para>True if the object has already been disposed of.</para>
    /// </summary>
    /// <since>5.2</since>
    private bool IsDisposed
    {
      // Both fields stay zero when no record was opened, and they are reset to zero after the
      // record is ended.
      get { return (m_docRuntimeSerialNumber==0 && m_undoRecordSerialNumber==0);}
    }

    /// <summary>
    ///   Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing">
    ///   <c>true</c> to release both managed and unmanaged resources; 
    ///   <c>false</c> to release only unmanaged resources.
    /// </param>
    ///
    /// <since>6.0</since>
    protected virtual void Dispose(bool disposing)
    {
      if (IsDisposed)
        return;
      
      if (disposing)
      {
      }

      if (m_docRuntimeSerialNumber > 0 && m_undoRecordSerialNumber != 0)
      {
        // The document is looked up again rather than held, so a document closed in the meantime
        // is skipped.
        var doc = Rhino.RhinoDoc.FromRuntimeSerialNumber(m_docRuntimeSerialNumber);
        doc?.EndUndoRecord(m_undoRecordSerialNumber);
      }
      
      // Zeroing makes a second Dispose call, or a later finalizer, return early.
      m_docRuntimeSerialNumber = m_undoRecordSerialNumber = 0;
    }

    #endregion
  }
}
