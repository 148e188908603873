using System;
using Rhino;

namespace Rhino.UI.ObjectManager
{
  /// <summary>
  /// Helper class to make an undo record when changing things in rhino.
  /// Dispose will be called once the 'using' goes out of scope
  /// </summary>
  class UndoHelper : IDisposable
  {
    /// <summary>
    /// Set once the record has been ended, so Dispose and the finalizer together end it at most
    /// once.
    /// </summary>
    bool m_disposed = false;
    readonly uint m_undo_sn = 0;
    readonly RhinoDoc m_doc = null;

    /// <summary>
    /// An undo serial number of 0 means no record was begun, for example when doc_id matches no
    /// document.
    /// </summary>
    public UndoHelper(uint doc_id, string description)
    {
      m_doc = RhinoDoc.FromRuntimeSerialNumber(doc_id);
      if (m_doc != null)
      {
        m_undo_sn = m_doc.BeginUndoRecord(description);
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    ~UndoHelper()
    {
      Dispose(false);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (m_disposed)
        return;
      // Only a record that was actually begun is ended.
      if (m_undo_sn != 0)
      {
        if (m_doc != null)
        {
          m_doc.EndUndoRecord(m_undo_sn);
        }
      }
      m_disposed = true;
    }
  }
}
