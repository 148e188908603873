// Stand-in for the CAD host's object event data.
namespace Rhino.DocObjects
{
  public class RhinoObjectEventArgs : System.EventArgs
  {
    public RhinoObjectEventArgs(RhinoObject obj) { TheObject = obj; }
    public RhinoObject TheObject { get; }
    public System.Guid ObjectId => TheObject == null ? System.Guid.Empty : TheObject.Id;
  }
}
