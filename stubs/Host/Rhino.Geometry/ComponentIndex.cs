// Stand-in for the CAD host's sub-object index.
namespace Rhino.Geometry
{
  public struct ComponentIndex
  {
    public ComponentIndex(ComponentIndexType type, int index) { ComponentIndexType = type; Index = index; }
    public ComponentIndexType ComponentIndexType { get; }
    public int Index { get; }
    public static ComponentIndex Unset => new ComponentIndex(ComponentIndexType.InvalidType, -1);
    public bool IsUnset => ComponentIndexType == ComponentIndexType.InvalidType;
  }
}
