// Stand-in for the CAD host's custom undo event data.
namespace Rhino.Commands
{
  public class CustomUndoEventArgs : System.EventArgs
  {
    public CustomUndoEventArgs(RhinoDoc doc, object tag, bool createdByRedo) { Document = doc; Tag = tag; CreatedByRedo = createdByRedo; }
    public RhinoDoc Document { get; }
    public object Tag { get; }
    public bool CreatedByRedo { get; }
    public string ActionDescription { get; set; }
  }
}
