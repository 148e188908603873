// Stand-in for the CAD host's face of a boundary representation.
namespace Rhino.Geometry
{
  public class BrepFace
  {
    public int FaceIndex { get; internal set; }
    public System.Drawing.Color PerFaceColor { get; set; } = System.Drawing.Color.Empty;
  }
}
