// Stand-in for the CAD host's leader geometry.
namespace Rhino.Geometry
{
  public class Leader : AnnotationBase
  {
    public System.Guid LeaderArrowBlockId { get; set; }
    public double LeaderArrowSize { get; set; }
    public Rhino.DocObjects.DimensionStyle.ArrowType LeaderArrowType { get; set; }
    public Rhino.DocObjects.DimensionStyle.LeaderContentAngleStyle LeaderContentAngleStyle { get; set; }
    public Rhino.DocObjects.DimensionStyle.LeaderCurveStyle LeaderCurveStyle { get; set; }
    public bool LeaderHasLanding { get; set; }
    public double LeaderLandingLength { get; set; }
    public Rhino.DocObjects.TextHorizontalAlignment LeaderTextHorizontalAlignment { get; set; }
    public Rhino.DocObjects.TextVerticalAlignment LeaderTextVerticalAlignment { get; set; }
    public Rhino.Geometry.Point3d[] Points3D { get; set; }
  }
}
