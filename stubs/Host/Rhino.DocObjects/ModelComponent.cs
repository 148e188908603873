// Stand-in for the CAD host's base of the document's table entries (layers, linetypes, styles ...).
namespace Rhino.DocObjects
{
  public abstract class ModelComponent
  {
    public System.Guid Id { get; set; } = System.Guid.NewGuid();
    public int Index { get; set; } = -1;
    public string Name { get; set; } = string.Empty;
    public bool IsDeleted { get; set; }
    public bool IsReference { get; set; }
    public uint ReferenceModelSerialNumber { get; set; }
    public uint ModelSerialNumber { get; set; }
    public uint InstanceDefinitionModelSerialNumber { get; set; }
    public bool HasId => Id != System.Guid.Empty;
    public bool HasName => !string.IsNullOrEmpty(Name);
    public bool HasIndex => Index >= 0;
    public bool IsDocumentControlled => Index >= 0;
  }
}
