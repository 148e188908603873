// Stand-in for the CAD host's object selection event data.
namespace Rhino.DocObjects
{
  public class RhinoObjectSelectionEventArgs : System.EventArgs
  {
    public RhinoObjectSelectionEventArgs(RhinoDoc doc, bool selected, Rhino.DocObjects.RhinoObject[] objects) { Document = doc; Selected = selected; RhinoObjects = objects; }
    public RhinoDoc Document { get; }
    public bool Selected { get; }
    public Rhino.DocObjects.RhinoObject[] RhinoObjects { get; }
  }
}
