// Stand-in for the CAD host's document layer table.
namespace Rhino.DocObjects.Tables
{
  public sealed class LayerTable : RhinoDocCommonTable<Rhino.DocObjects.Layer>
  {
    internal LayerTable(RhinoDoc doc) : base(doc) { }
    int m_current;
    public int CurrentLayerIndex => m_current;
    public Rhino.DocObjects.Layer CurrentLayer => this[m_current];
    public bool SetCurrentLayerIndex(int layerIndex, bool quiet)
    {
      var layer = this[layerIndex];
      if (layer == null || layer.IsDeleted) return false;
      m_current = layerIndex;
      Document.RaiseLayerTableEvent(LayerTableEventType.Current, layerIndex, null);
      return true;
    }
    /// <summary>
    /// No name check is made here, so a name already in use is added again, while the host refuses
    /// a layer whose name a sibling already has and returns -1.
    /// </summary>
    public int Add(Rhino.DocObjects.Layer layer)
    {
      var copy = layer.Duplicate();
      copy.m_doc = Document;
      copy.Id = System.Guid.NewGuid();
      int index = AddItem(copy);
      Document.RaiseLayerTableEvent(LayerTableEventType.Added, index, null);
      return index;
    }
    /// <summary>
    /// Any settings are accepted here, while the host refuses settings that would hide or lock the
    /// current layer.
    /// </summary>
    public bool Modify(Rhino.DocObjects.Layer newSettings, int layerIndex, bool quiet)
    {
      var layer = this[layerIndex];
      if (layer == null) return false;
      var old = layer.Duplicate();
      var id = layer.Id; var name = layer.Name;
      layer.CopyFrom(newSettings);
      // settings copied into a new Layer (CopyAttributesFrom) carry no name: the layer keeps its own
      if (string.IsNullOrEmpty(layer.Name)) layer.Name = name;
      layer.Id = id; layer.Index = layerIndex; layer.m_doc = Document; layer.ModelSerialNumber = Document.RuntimeSerialNumber;
      Document.RaiseLayerTableEvent(LayerTableEventType.Modified, layerIndex, old);
      return true;
    }
    public bool Delete(int layerIndex, bool quiet)
    {
      var layer = this[layerIndex];
      if (layer == null || layer.IsDeleted || layerIndex == m_current) return false;
      var old = layer.Duplicate();
      layer.IsDeleted = true;
      Document.RaiseLayerTableEvent(LayerTableEventType.Deleted, layerIndex, old);
      return true;
    }
    public bool Modify(Rhino.DocObjects.Layer newSettings, System.Guid layerId, bool quiet) { var l = FindId(layerId); return l != null && Modify(newSettings, l.Index, quiet); }
    public int Find(System.Guid parentId, string layerName, int notFoundReturnValue)
  {
    foreach (var l in m_items) if (!l.IsDeleted && l.ParentLayerId == parentId && string.Equals(l.Name, layerName, System.StringComparison.OrdinalIgnoreCase)) return l.Index;
    return notFoundReturnValue;
  }
    /// <summary>Deletes the layers that hold no objects, have no sublayer in use and are not the current layer or its parent.</summary>
    public bool PurgeUnused()
    {
      foreach (var l in m_items.ToArray())
        if (!l.IsDeleted && l.Index != m_current && CurrentLayer?.IsChildOf(l) != true && !System.Linq.Enumerable.Any(Document.Objects, o => o.Attributes.LayerIndex == l.Index || (this[o.Attributes.LayerIndex]?.IsChildOf(l) ?? false)))
          Delete(l.Index, true);
      return true;
    }
    /// <summary>"Layer 01", "Layer 02" ...: the first such name no layer has.</summary>
    public string GetUnusedLayerName()
    {
      for (int i = 1; ; i++)
      {
        var name = "Layer " + i.ToString("00");
        if (FindName(name) == null) return name;
      }
    }
    public int Select(System.Collections.Generic.IEnumerable<int> layerIndices, bool select) { var n = 0; foreach (var i in layerIndices) if (this[i] != null) { this[i].IsSelected = select; n++; } return n; }
  }
}
