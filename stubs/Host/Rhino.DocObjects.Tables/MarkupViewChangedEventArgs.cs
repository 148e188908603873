// Stand-in for the CAD host's markup view change data.
namespace Rhino.DocObjects.Tables
{
  public class MarkupViewChangedEventArgs : System.EventArgs
  {
    public MarkupViewChangedEventArgs(RhinoDoc doc, int index) { Document = doc; Index = index; }
    public RhinoDoc Document { get; }
    public int Index { get; }
  }
}
