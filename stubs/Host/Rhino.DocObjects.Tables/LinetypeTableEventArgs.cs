// Stand-in for the CAD host's linetype table event data.
namespace Rhino.DocObjects.Tables
{
  public class LinetypeTableEventArgs : System.EventArgs
  {
    public LinetypeTableEventArgs(RhinoDoc doc, LinetypeTableEventType type, int index, Rhino.DocObjects.Linetype oldState)
    { Document = doc; EventType = type; Index = index; OldState = oldState; }
    public RhinoDoc Document { get; }
    public uint DocumentSerialNumber => Document == null ? 0 : Document.RuntimeSerialNumber;
    public LinetypeTableEventType EventType { get; }
    public int Index { get; }
    public int LinetypeIndex => Index;
    public Rhino.DocObjects.Linetype OldState { get; }
    public Rhino.DocObjects.Linetype NewState => Document == null || Index < 0 || Index >= Document.Linetypes.Count ? null : Document.Linetypes[Index];
  }
}
