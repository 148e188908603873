// Stand-in for the CAD host's document CentermarkObject.
namespace Rhino.DocObjects
{
  public class CentermarkObject : DimensionObject
  {
  }
}
