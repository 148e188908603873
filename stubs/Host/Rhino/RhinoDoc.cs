// Stand-in for the CAD host's document (the host SDK is not part of this tree): keeps its tables in memory.
namespace Rhino
{
  public class RhinoDoc
  {
    public string Name { get; set; }
  }
}
