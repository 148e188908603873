using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// One block definition offered as a user arrowhead: its name and id, and the document it comes
  /// from.
  /// </summary>
  public class InsertInstanceOptions
  {
    public InsertInstanceOptions(InstanceDefinition idef, uint docSerialNumber)
    {
      BlockName = idef.Name;
      BlockId = idef.Id;
      DocumentSerialNumber = docSerialNumber;
    }

    public string BlockName { get; }
    public Guid BlockId { get; }
    public uint DocumentSerialNumber { get; }

    public override string ToString() => BlockName;

    /// <summary>
    /// Orders by block name, ignoring case.
    /// </summary>
    public static int Compare(InsertInstanceOptions a, InsertInstanceOptions b)
      => string.Compare(a?.BlockName, b?.BlockName, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// The document's usable block definitions (not deleted, named, not tenuous, not from a
    /// reference, not hidden: a name starting with "*"), sorted by name.
    /// </summary>
    public static List<InsertInstanceOptions> FromDocument(RhinoDoc doc)
    {
      var list = new List<InsertInstanceOptions>();
      if (doc == null)
        return list;
      foreach (var idef in doc.InstanceDefinitions)
      {
        if (idef == null || idef.IsDeleted || idef.Id == Guid.Empty || idef.Name == null || idef.IsTenuous || idef.IsReference || idef.Name.StartsWith("*"))
          continue;
        list.Add(new InsertInstanceOptions(idef, doc.RuntimeSerialNumber));
      }
      list.Sort(Compare);
      return list;
    }
  }
}
