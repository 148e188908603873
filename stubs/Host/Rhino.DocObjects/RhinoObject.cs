// Stand-in for the CAD host's document object.
namespace Rhino.DocObjects
{
  public class RhinoObject
  {
    public System.Guid Id { get; set; } = System.Guid.NewGuid();
    public RhinoDoc Document { get; internal set; }
    public ObjectAttributes Attributes { get; set; } = new ObjectAttributes();
    public ObjectType ObjectType { get; set; }
    public bool IsDeleted { get; internal set; }
    public int IsSelected(bool checkSubObjects) => m_selected ? 1 : 0;
    internal bool m_selected;
    public uint RuntimeSerialNumber { get; internal set; }
    public bool IsReference { get; set; }
  }
}
