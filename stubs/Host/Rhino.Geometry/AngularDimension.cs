// Stand-in for the CAD host's angular dimension geometry.
namespace Rhino.Geometry
{
  public class AngularDimension : Dimension
  {
    public Rhino.DocObjects.DimensionStyle.AngleDisplayFormat AngleFormat { get; set; }
    public int AngleResolution { get; set; }
    public double AngleRoundoff { get; set; }
    public Rhino.DocObjects.DimensionStyle.ZeroSuppression AngleZeroSuppression { get; set; }
  }
}
