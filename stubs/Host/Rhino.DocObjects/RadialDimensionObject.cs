// Stand-in for the CAD host's document RadialDimensionObject.
namespace Rhino.DocObjects
{
  public class RadialDimensionObject : DimensionObject
  {
  }
}
