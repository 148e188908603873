// Stand-in for the CAD host's document LinearDimensionObject.
namespace Rhino.DocObjects
{
  public class LinearDimensionObject : DimensionObject
  {
  }
}
