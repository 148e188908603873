// Stand-in for the CAD host's mesh geometry (no geometry kernel: an empty shape).
namespace Rhino.Geometry
{
  public class Mesh : GeometryBase
  {
  }
}
