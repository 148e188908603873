// Stand-in for the CAD host's block definition.
namespace Rhino.DocObjects
{
  public class InstanceDefinition : ModelComponent
  {
    public string Description { get; set; } = string.Empty;
    public bool IsTenuous { get; set; }
    internal readonly System.Collections.Generic.List<RhinoObject> m_objects = new System.Collections.Generic.List<RhinoObject>();
    /// <summary>The objects that make up the block (set by InstanceDefinitionTable.Add).</summary>
    public RhinoObject[] GetObjects() => m_objects.ToArray();
    /// <summary>wheretoLook 0: top-level references, 1: top-level and nested, 2: nested only.</summary>
    public InstanceObject[] GetReferences(int wheretoLook)
    {
      var doc = Document;
      var list = new System.Collections.Generic.List<InstanceObject>();
      if (doc == null) return list.ToArray();
      if (wheretoLook != 2) foreach (var o in doc.Objects) if (o is InstanceObject i && ReferenceEquals(i.InstanceDefinition, this)) list.Add(i);
      if (wheretoLook != 0) foreach (var d in OtherDefinitions()) foreach (var o in d.m_objects) if (o is InstanceObject i && ReferenceEquals(i.InstanceDefinition, this)) list.Add(i);
      return list.ToArray();
    }
    /// <summary>A preview of the definition (no renderer here: a blank bitmap of the size asked).</summary>
    public System.Drawing.Bitmap CreatePreviewBitmap(Rhino.Display.DefinedViewportProjection definedViewportProjection, System.Drawing.Size bitmapSize) => new System.Drawing.Bitmap(System.Math.Max(1, bitmapSize.Width), System.Math.Max(1, bitmapSize.Height));
    public InstanceDefinitionUpdateType UpdateType { get; set; } = InstanceDefinitionUpdateType.Static;
    public UnitSystem UnitSystem { get; set; } = UnitSystem.None;
    RhinoDoc Document => System.Linq.Enumerable.FirstOrDefault(RhinoDoc.OpenDocuments(), d => System.Linq.Enumerable.Any(d.InstanceDefinitions, x => ReferenceEquals(x, this)));
    System.Collections.Generic.IEnumerable<InstanceDefinition> OtherDefinitions() { var doc = Document; if (doc == null) yield break; foreach (var d in doc.InstanceDefinitions) if (!d.IsDeleted && !ReferenceEquals(d, this)) yield return d; }
    /// <summary>Top level: instances in the model; nested: instances inside other block definitions. Returns the total.</summary>
    public int UseCount(out int topLevelReferenceCount, out int nestedReferenceCount) { topLevelReferenceCount = 0; nestedReferenceCount = 0; var doc = Document; if (doc == null) return 0; foreach (var o in doc.Objects) if (o is InstanceObject i && ReferenceEquals(i.InstanceDefinition, this)) topLevelReferenceCount++; foreach (var d in OtherDefinitions()) foreach (var o in d.m_objects) if (o is InstanceObject i && ReferenceEquals(i.InstanceDefinition, this)) nestedReferenceCount++; return topLevelReferenceCount + nestedReferenceCount; }
    /// <summary>The block definitions that hold an instance of this one.</summary>
    public InstanceDefinition[] GetContainers() => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(OtherDefinitions(), d => d.m_objects.Exists(o => o is InstanceObject i && ReferenceEquals(i.InstanceDefinition, this))));
    /// <summary>wheretoLook: 0 anywhere, 1 top level only, 2 nested only.</summary>
    public bool InUse(int wheretoLook) { UseCount(out var top, out var nested); return wheretoLook == 1 ? top > 0 : wheretoLook == 2 ? nested > 0 : top + nested > 0; }
    public string Url { get; set; } = string.Empty;
    public bool UsesLinetype(int linetypeIndex)
    {
      foreach (var o in m_objects) if (o.Attributes.LinetypeIndex == linetypeIndex) return true;
      return false;
    }
  }
}
