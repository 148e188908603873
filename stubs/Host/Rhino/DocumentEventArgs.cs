// Stand-in for the CAD host's document event data.
namespace Rhino
{
  public class DocumentEventArgs : System.EventArgs
  {
    public DocumentEventArgs(RhinoDoc doc) { Document = doc; }
    public RhinoDoc Document { get; }
    public uint DocumentSerialNumber => Document == null ? 0 : Document.RuntimeSerialNumber;
    public int DocumentId => (int)DocumentSerialNumber;
  }
}
