// Stand-in for the CAD host's radial (radius/diameter) dimension geometry.
namespace Rhino.Geometry
{
  public class RadialDimension : Dimension
  {
    public Rhino.DocObjects.TextHorizontalAlignment LeaderTextHorizontalAlignment { get; set; }
    public Rhino.DocObjects.DimensionStyle.ArrowType LeaderArrowType { get; set; }
    public double LeaderArrowSize { get; set; } = 1.0;
    public System.Guid LeaderArrowBlockId { get; set; }
    public Rhino.DocObjects.DimensionStyle.LeaderCurveStyle LeaderCurveStyle { get; set; }
  }
}
