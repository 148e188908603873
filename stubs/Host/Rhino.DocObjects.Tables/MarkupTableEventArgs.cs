// Stand-in for the CAD host's markup table event data.
namespace Rhino.DocObjects.Tables
{
  public class MarkupTableEventArgs : System.EventArgs
  {
    public MarkupTableEventArgs(RhinoDoc doc, int index) { Document = doc; Index = index; }
    public RhinoDoc Document { get; }
    public int Index { get; }
  }
}
