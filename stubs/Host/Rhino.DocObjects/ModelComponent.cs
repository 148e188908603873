// Stand-in for the CAD host's base of the document's table entries (layers, linetypes, styles ...).
namespace Rhino.DocObjects
{
  public abstract class ModelComponent : Rhino.Runtime.CommonObject
  {
    /// <summary>Separates the parent and child names in a full name path.</summary>
    public const string NamePathSeparator = "::";
    public System.Guid Id { get; set; } = System.Guid.NewGuid();
    public int Index { get; set; } = -1;
    public string Name { get; set; } = string.Empty;
    public bool IsDeleted { get; set; }
    public bool IsReference { get; set; }
    public bool NameIsLocked { get; set; }
    public uint ReferenceModelSerialNumber { get; set; }
    public uint ModelSerialNumber { get; set; }
    public uint InstanceDefinitionModelSerialNumber { get; set; }
    public bool HasName => !string.IsNullOrEmpty(Name);
    /// <summary>A name is valid when it is not empty, has no leading or trailing blanks and holds no control characters.</summary>
    public static bool IsValidComponentName(string name)
    {
      if (string.IsNullOrEmpty(name) || name.Trim() != name) return false;
      foreach (var c in name) if (char.IsControl(c)) return false;
      return true;
    }
  }
}
