// Stand-in for the CAD host's block definition table: an in-memory list.
namespace Rhino.DocObjects.Tables
{
  public sealed class InstanceDefinitionTable : RhinoDocCommonTable<Rhino.DocObjects.InstanceDefinition>
  {
    internal InstanceDefinitionTable(RhinoDoc doc) : base(doc) { }
    public int Add(string name, string description)
      => FindName(name) != null ? -1 : AddItem(new Rhino.DocObjects.InstanceDefinition { Name = name, Description = description });
  }
}
