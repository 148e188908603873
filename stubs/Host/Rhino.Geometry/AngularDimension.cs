// Stand-in for the CAD host's angular dimension geometry.
namespace Rhino.Geometry
{
  public class AngularDimension : Dimension
  {
    public Rhino.DocObjects.DimensionStyle.AngleDisplayFormat AngleFormat { get; set; }
    public int AngleResolution { get; set; }
    /// <summary>The measured angle with the dimension's angle resolution.</summary>
    public string GetAngleDisplayText(Rhino.DocObjects.DimensionStyle style) => NumericValue.ToString("F" + System.Math.Max(0, AngleResolution), System.Globalization.CultureInfo.InvariantCulture);
    public double AngleRoundoff { get; set; }
    public Rhino.DocObjects.DimensionStyle.ZeroSuppression AngleZeroSuppression { get; set; }
  }
}
