// Stand-in for the CAD host's deselect-all event data.
namespace Rhino.DocObjects
{
  public class RhinoDeselectAllObjectsEventArgs : System.EventArgs
  {
    public RhinoDeselectAllObjectsEventArgs(RhinoDoc doc, int count) { Document = doc; ObjectCount = count; }
    public RhinoDoc Document { get; }
    public int ObjectCount { get; }
  }
}
