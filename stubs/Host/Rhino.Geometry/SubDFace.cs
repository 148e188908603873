// Stand-in for the CAD host's SubD face.
namespace Rhino.Geometry
{
  public class SubDFace
  {
    public uint Id { get; internal set; }
    public System.Drawing.Color PerFaceColor { get; set; } = System.Drawing.Color.Empty;
  }
}
