// Stand-in for the CAD host's annotation style table event data.
namespace Rhino.DocObjects.Tables
{
  public class DimStyleTableEventArgs : System.EventArgs
  {
    public DimStyleTableEventArgs(RhinoDoc doc, DimStyleTableEventType type, int index, Rhino.DocObjects.DimensionStyle oldState)
    { Document = doc; EventType = type; Index = index; OldState = oldState; }
    public RhinoDoc Document { get; }
    public uint DocumentSerialNumber => Document == null ? 0 : Document.RuntimeSerialNumber;
    public DimStyleTableEventType EventType { get; }
    public int Index { get; }
    public Rhino.DocObjects.DimensionStyle OldState { get; }
    public Rhino.DocObjects.DimensionStyle NewState => Document?.DimStyles[Index];
  }
}
