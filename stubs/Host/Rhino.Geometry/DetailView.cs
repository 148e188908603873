// Stand-in for the CAD host's detail view geometry.
namespace Rhino.Geometry
{
  public class DetailView : GeometryBase
  {
    public bool IsProjectionLocked { get; set; }
    public bool IsParallelProjection { get; set; } = true;
    public bool IsPerspectiveProjection => !IsParallelProjection;
    public double PageToModelRatio { get; set; } = 1.0;
    /// <summary>Sets the ratio from a model length and the page length it shows.</summary>
    public bool SetScale(double modelLength, LengthUnit modelUnits, double pageLength, LengthUnit pageUnits)
    {
      if (modelLength <= 0 || pageLength <= 0) return false;
      PageToModelRatio = pageLength * LengthUnit.Scale(pageUnits, LengthUnit.Meters) / (modelLength * LengthUnit.Scale(modelUnits, LengthUnit.Meters));
      return true;
    }
  }
}
