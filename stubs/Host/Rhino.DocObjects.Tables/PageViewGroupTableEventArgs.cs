// Stand-in for the CAD host's layout group table event data.
namespace Rhino.DocObjects.Tables
{
  public class PageViewGroupTableEventArgs : System.EventArgs
  {
    public PageViewGroupTableEventArgs(RhinoDoc doc) { Document = doc; }
    public RhinoDoc Document { get; }
  }
}
