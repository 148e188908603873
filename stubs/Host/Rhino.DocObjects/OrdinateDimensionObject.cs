// Stand-in for the CAD host's document OrdinateDimensionObject.
namespace Rhino.DocObjects
{
  public class OrdinateDimensionObject : DimensionObject
  {
  }
}
