// Stand-in for the CAD host's replace-object event data.
namespace Rhino.DocObjects
{
  public class RhinoReplaceObjectEventArgs : System.EventArgs
  {
    public RhinoReplaceObjectEventArgs(RhinoDoc doc, RhinoObject oldObject, RhinoObject newObject) { Document = doc; OldRhinoObject = oldObject; NewRhinoObject = newObject; }
    public RhinoDoc Document { get; }
    public RhinoObject OldRhinoObject { get; }
    public RhinoObject NewRhinoObject { get; }
    public System.Guid ObjectId => NewRhinoObject == null ? System.Guid.Empty : NewRhinoObject.Id;
  }
}
