// Stand-in for the CAD host's undo record: begun on creation, ended on Dispose.
namespace Rhino
{
  public class RhinoDocUndoRecord : System.IDisposable
  {
    readonly RhinoDoc m_doc;
    readonly uint m_record;
    public RhinoDocUndoRecord(RhinoDoc doc, string description) { m_doc = doc; if (doc != null) m_record = doc.BeginUndoRecord(description); }
    public RhinoDocUndoRecord(uint docSerialNumber, string description) : this(RhinoDoc.FromRuntimeSerialNumber(docSerialNumber), description) { }
    public void Dispose() { if (m_doc != null && m_record != 0) m_doc.EndUndoRecord(m_record); }
  }
}
