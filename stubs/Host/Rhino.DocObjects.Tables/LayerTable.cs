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
    public int Add(Rhino.DocObjects.Layer layer)
    {
      var copy = layer.Duplicate();
      copy.m_doc = Document;
      copy.Id = System.Guid.NewGuid();
      int index = AddItem(copy);
      Document.RaiseLayerTableEvent(LayerTableEventType.Added, index, null);
      return index;
    }
    public bool Modify(Rhino.DocObjects.Layer newSettings, int layerIndex, bool quiet)
    {
      var layer = this[layerIndex];
      if (layer == null) return false;
      var old = layer.Duplicate();
      var id = layer.Id;
      layer.CopyFrom(newSettings);
      layer.Id = id; layer.Index = layerIndex; layer.m_doc = Document;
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
  }
}
