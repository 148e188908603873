// Stand-in for the CAD host's attribute-change event data.
namespace Rhino.DocObjects
{
  public class RhinoModifyObjectAttributesEventArgs : System.EventArgs
  {
    public RhinoModifyObjectAttributesEventArgs(RhinoDoc doc, RhinoObject obj, ObjectAttributes oldAttributes, ObjectAttributes newAttributes)
    { Document = doc; RhinoObject = obj; OldAttributes = oldAttributes; NewAttributes = newAttributes; }
    public RhinoDoc Document { get; }
    public RhinoObject RhinoObject { get; }
    public ObjectAttributes OldAttributes { get; }
    public ObjectAttributes NewAttributes { get; }
  }
}
