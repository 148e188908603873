// Stand-in for the CAD host's boundary representation (faces only).
namespace Rhino.Geometry
{
  public class Brep : GeometryBase
  {
    readonly System.Collections.Generic.List<BrepFace> m_faces = new System.Collections.Generic.List<BrepFace>();
    /// <summary>A Brep with the given number of faces (no geometry kernel: faces carry their colour only).</summary>
    public Brep(int faceCount = 1) { for (var i = 0; i < faceCount; i++) m_faces.Add(new BrepFace { FaceIndex = i }); }
    public System.Collections.Generic.IList<BrepFace> Faces => m_faces;
    public bool IsValid => m_faces.Count > 0;
    /// <summary>No geometry kernel: a Brep is open unless told otherwise.</summary>
    public BrepSolidOrientation SolidOrientation { get; set; } = BrepSolidOrientation.None;
    public override GeometryBase Duplicate() { var b = new Brep(0); foreach (var f in m_faces) b.m_faces.Add(new BrepFace { FaceIndex = f.FaceIndex, PerFaceColor = f.PerFaceColor }); return b; }
  }
}
