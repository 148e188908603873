// Stand-in for the CAD host's document group table.
namespace Rhino.DocObjects.Tables
{
  public sealed class GroupTable : RhinoDocCommonTable<Rhino.DocObjects.Group>
  {
    internal GroupTable(RhinoDoc doc) : base(doc) { }
    public int Add(string groupName) => AddItem(new Rhino.DocObjects.Group { Name = groupName });
  }
}
