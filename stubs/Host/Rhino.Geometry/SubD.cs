// Stand-in for the CAD host's SubD geometry (no geometry kernel: an empty shape).
namespace Rhino.Geometry
{
  public class SubD : GeometryBase
  {
    public static SubD Empty => new SubD();
    public SubDFaceList Faces { get; } = new SubDFaceList();
  }
}
