// Stand-in for the CAD host's list of SubD faces.
namespace Rhino.Geometry
{
  public class SubDFaceList : System.Collections.Generic.IEnumerable<SubDFace>
  {
    internal readonly System.Collections.Generic.List<SubDFace> m_faces = new System.Collections.Generic.List<SubDFace>();
    public int Count => m_faces.Count;
    public SubDFace Find(int index) => index >= 0 && index < m_faces.Count ? m_faces[index] : null;
    public System.Collections.Generic.IEnumerator<SubDFace> GetEnumerator() => m_faces.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
