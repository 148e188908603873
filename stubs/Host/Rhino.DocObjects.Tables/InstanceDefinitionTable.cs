// Stand-in for the CAD host's block definition table: an in-memory list.
namespace Rhino.DocObjects.Tables
{
  public sealed class InstanceDefinitionTable : RhinoDocCommonTable<Rhino.DocObjects.InstanceDefinition>
  {
    internal InstanceDefinitionTable(RhinoDoc doc) : base(doc) { }
    public int Add(string name, string description)
      => FindName(name) != null ? -1 : AddItem(new Rhino.DocObjects.InstanceDefinition { Name = name, Description = description });
    public Rhino.DocObjects.InstanceDefinition Find(string instanceDefinitionName) => FindName(instanceDefinitionName);
    public Rhino.DocObjects.InstanceDefinition Find(System.Guid instanceId, bool ignoreDeletedInstanceDefinitions) { var d = FindId(instanceId); return d != null && ignoreDeletedInstanceDefinitions && d.IsDeleted ? null : d; }
    /// <summary>Adds a block definition made of the given objects (they stay out of the model).</summary>
    public int Add(string name, string description, System.Collections.Generic.IEnumerable<Rhino.DocObjects.RhinoObject> objects) { var index = Add(name, description); if (index >= 0) this[index].m_objects.AddRange(objects); return index; }
    public Rhino.DocObjects.InstanceDefinition[] GetList(bool ignoreDeleted) => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(this, d => !ignoreDeleted || !d.IsDeleted));
  }
}
