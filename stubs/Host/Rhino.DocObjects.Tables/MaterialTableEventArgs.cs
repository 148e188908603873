// Stand-in for the CAD host's material table event data.
namespace Rhino.DocObjects.Tables
{
  public class MaterialTableEventArgs : System.EventArgs
  {
    public MaterialTableEventArgs(RhinoDoc doc, MaterialTableEventType type, int index) { Document = doc; EventType = type; Index = index; }
    public RhinoDoc Document { get; }
    public MaterialTableEventType EventType { get; }
    public int Index { get; }
  }
}
