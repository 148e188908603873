// Stand-in for the CAD host's document AngularDimensionObject.
namespace Rhino.DocObjects
{
  public class AngularDimensionObject : DimensionObject
  {
  }
}
