// Stand-in for the CAD host's list collection of the host SDK.
namespace Rhino.Collections
{
  public class RhinoList<T> : System.Collections.Generic.List<T>
  {
  }
}
