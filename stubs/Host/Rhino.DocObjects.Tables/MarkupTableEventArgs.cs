// Stand-in for the CAD host's markup table event data.
namespace Rhino.DocObjects.Tables
{
  public class MarkupTableEventArgs : System.EventArgs
  {
    public MarkupTableEventArgs(RhinoDoc doc, int index) : this(doc, index, MarkupTableEventType.Modified) { }
    public MarkupTableEventArgs(RhinoDoc doc, int index, MarkupTableEventType type) { Document = doc; Index = index; EventType = type; }
    public MarkupTableEventType EventType { get; }
    public RhinoDoc Document { get; }
    public int Index { get; }
  }
}
