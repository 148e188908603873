// Stand-in for the CAD host's layer table event data.
namespace Rhino.DocObjects.Tables
{
  public class LayerTableEventArgs : System.EventArgs
  {
    public LayerTableEventArgs(RhinoDoc doc, LayerTableEventType type, int index, Rhino.DocObjects.Layer oldState)
    { Document = doc; EventType = type; LayerIndex = index; OldState = oldState; }
    public RhinoDoc Document { get; }
    public uint DocumentSerialNumber => Document == null ? 0 : Document.RuntimeSerialNumber;
    public LayerTableEventType EventType { get; }
    public int LayerIndex { get; }
    public Rhino.DocObjects.Layer OldState { get; }
    public Rhino.DocObjects.Layer NewState => Document == null || LayerIndex < 0 || LayerIndex >= Document.Layers.Count ? null : Document.Layers[LayerIndex];
  }
}
