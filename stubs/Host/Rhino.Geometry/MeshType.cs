// Stand-in for the CAD host's mesh kinds.
namespace Rhino.Geometry
{
  public enum MeshType
  {
    Default, Render, Analysis, Preview, Any
  }
}
