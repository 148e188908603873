// Stand-in for the CAD host's kinds of sub-object.
namespace Rhino.Geometry
{
  public enum ComponentIndexType { InvalidType = 0, BrepVertex = 1, BrepEdge = 2, BrepFace = 3, BrepTrim = 4, BrepLoop = 5, MeshVertex = 11, MeshTopologyVertex = 12, MeshTopologyEdge = 13, MeshFace = 14, InstanceDefinitionPart = 21, PolycurveSegment = 31, PointCloudPoint = 41, GroupMember = 51, DimensionStyleText = 61, DimLinearPoint = 101, DetailViewObject = 401, SubdVertex = 601, SubdEdge = 602, SubdFace = 603 }
}
