// Stand-in for the CAD host's render-mesh quality styles of a document.
namespace Rhino.Geometry
{
  public enum MeshingParameterStyle { None = 0, Fast = 1, Quality = 2, Custom = 9, PerObject = 100 }
}
