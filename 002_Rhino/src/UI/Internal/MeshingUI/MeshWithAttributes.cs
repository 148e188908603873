using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.UI.Internal.MeshingUI
{
  /// <summary>
  /// Neither argument is checked, so either property can return null if the caller passed null.
  /// </summary>
  public class MeshWithAttributes
  {
    // This class holds a Mesh and its associated ObjectAttributes as a tuple
    private Mesh m_mesh;
    private ObjectAttributes m_attributes;

    public MeshWithAttributes(Mesh mesh, ObjectAttributes attribs)
    {
      // References are stored as given, so later edits to the mesh or attributes show through both
      // properties.
      this.m_mesh       = mesh;
      this.m_attributes = attribs;
    }

    public Mesh Mesh { get { return m_mesh; } }
    public ObjectAttributes Attributes { get {  return m_attributes; } }

  }
}
