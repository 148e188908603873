// Stand-in for the CAD host's document layer.
namespace Rhino.DocObjects
{
  using System.Collections.Generic;
  public class Layer : ModelComponent
  {
    internal RhinoDoc m_doc;
    public Layer() { }
    /// <summary>A copy of the document's layer at index, as the library builds from native indices.</summary>
    public Layer(int index, RhinoDoc doc) { var l = doc?.Layers[index]; if (l != null) CopyFrom(l); m_doc = doc; ModelSerialNumber = doc?.RuntimeSerialNumber ?? 0; }
    public void CopyAttributesFrom(Layer other) { var id = Id; var index = Index; var name = Name; CopyFrom(other); Id = id; Index = index; Name = name; }
    internal void CopyFrom(Layer o)
    {
      Id = o.Id; Index = o.Index; Name = o.Name; IsDeleted = o.IsDeleted; IsReference = o.IsReference; IsReferenceParentLayer = o.IsReferenceParentLayer; ReferenceModelSerialNumber = o.ReferenceModelSerialNumber;
      Color = o.Color; PlotColor = o.PlotColor; PlotWeight = o.PlotWeight; LinetypeIndex = o.LinetypeIndex;
      RenderMaterialIndex = o.RenderMaterialIndex; SectionStyleIndex = o.SectionStyleIndex; ParentLayerId = o.ParentLayerId;
      IsVisible = o.IsVisible; IsLocked = o.IsLocked; IsExpanded = o.IsExpanded; Description = o.Description;
      ModelIsVisible = o.ModelIsVisible; PersistentVisibility = o.PersistentVisibility; PersistentLocking = o.PersistentLocking;
      SortIndex = o.SortIndex; m_doc = o.m_doc;
      m_custom_section_style = o.m_custom_section_style;
      m_per_viewport = new Dictionary<System.Guid, PerViewport>();
      foreach (var pair in o.m_per_viewport) m_per_viewport[pair.Key] = pair.Value.Copy();
    }
    /// <summary>The settings a layer has for one viewport (null: the layer's own).</summary>
    class PerViewport
    {
      public System.Drawing.Color? Color, PlotColor;
      public double? PlotWeight;
      public bool? Visible, PersistentVisibility;
      public PerViewport Copy() => (PerViewport)MemberwiseClone();
    }
    Dictionary<System.Guid, PerViewport> m_per_viewport = new Dictionary<System.Guid, PerViewport>();
    PerViewport ForViewport(System.Guid viewportId) { if (!m_per_viewport.TryGetValue(viewportId, out var v)) m_per_viewport[viewportId] = v = new PerViewport(); return v; }
    PerViewport Find(System.Guid viewportId) => m_per_viewport.TryGetValue(viewportId, out var v) ? v : null;
    /// <summary>The settings of one viewport, or of every viewport for Guid.Empty (what the Delete* calls clear).</summary>
    IEnumerable<PerViewport> Matching(System.Guid viewportId) => viewportId == System.Guid.Empty ? (IEnumerable<PerViewport>)m_per_viewport.Values : Find(viewportId) is PerViewport v ? new[] { v } : new PerViewport[0];
    SectionStyle m_custom_section_style;
    public Layer Duplicate() { var l = new Layer(); l.CopyFrom(this); return l; }
    public System.Drawing.Color Color { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public System.Drawing.Color PlotColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public double PlotWeight { get; set; }
    public int LinetypeIndex { get; set; } = -1;
    public int RenderMaterialIndex { get; set; } = -1;
    public int SectionStyleIndex { get; set; } = -1;
    public System.Guid ParentLayerId { get; set; }
    public bool IsVisible { get; set; } = true;
    public bool IsLocked { get; set; }
    public bool IsExpanded { get; set; }
    public bool ModelIsVisible { get; set; } = true;
    public bool PersistentVisibility { get; set; } = true;
    public bool PersistentLocking { get; set; }
    public bool ModelPersistentVisibility { get; set; } = true;
    public string Description { get; set; } = string.Empty;
    public int SortIndex { get; set; }
    public bool HiddenFromUserInterface { get; set; }
    public bool GetPersistentVisibility() => PersistentVisibility;
    public void SetPersistentVisibility(bool v) => PersistentVisibility = v;
    public bool GetPersistentLocking() => PersistentLocking;
    public void SetPersistentLocking(bool v) => PersistentLocking = v;
    public string FullPath
    {
      get
      {
        if (m_doc == null || ParentLayerId == System.Guid.Empty) return Name;
        var parent = m_doc.Layers.FindId(ParentLayerId);
        return parent == null ? Name : parent.FullPath + PathSeparator + Name;
      }
    }
    public static string PathSeparator => "::";
    public Layer[] GetChildren()
    {
      var list = new List<Layer>();
      if (m_doc != null)
        foreach (var l in m_doc.Layers) if (!l.IsDeleted && l.ParentLayerId == Id) list.Add(l);
      return list.Count == 0 ? null : list.ToArray();
    }
    public bool IsChildOf(Layer other) { for (var p = ParentOf(this); p != null; p = ParentOf(p)) if (p.Id == other.Id) return true; return false; }
    public bool IsParentOf(Layer other) => other != null && other.IsChildOf(this);
    Layer ParentOf(Layer l) => m_doc == null || l.ParentLayerId == System.Guid.Empty ? null : m_doc.Layers.FindId(l.ParentLayerId);
    public System.Drawing.Color PerViewportColor(System.Guid viewportId) => Find(viewportId)?.Color ?? Color;
    public void SetPerViewportColor(System.Guid viewportId, System.Drawing.Color color) => ForViewport(viewportId).Color = color;
    public void DeletePerViewportColor(System.Guid viewportId) { foreach (var v in Matching(viewportId)) v.Color = null; }
    public System.Drawing.Color PerViewportPlotColor(System.Guid viewportId) => Find(viewportId)?.PlotColor ?? PlotColor;
    public void SetPerViewportPlotColor(System.Guid viewportId, System.Drawing.Color color) => ForViewport(viewportId).PlotColor = color;
    public void DeletePerViewportPlotColor(System.Guid viewportId) { foreach (var v in Matching(viewportId)) v.PlotColor = null; }
    public double PerViewportPlotWeight(System.Guid viewportId) => Find(viewportId)?.PlotWeight ?? PlotWeight;
    public void SetPerViewportPlotWeight(System.Guid viewportId, double weight) => ForViewport(viewportId).PlotWeight = weight;
    public void DeletePerViewportPlotWeight(System.Guid viewportId) { foreach (var v in Matching(viewportId)) v.PlotWeight = null; }
    public bool PerViewportIsVisible(System.Guid viewportId) => Find(viewportId)?.Visible ?? IsVisible;
    public void SetPerViewportVisible(System.Guid viewportId, bool visible) => ForViewport(viewportId).Visible = visible;
    public bool PerViewportPersistentVisibility(System.Guid viewportId) => Find(viewportId)?.PersistentVisibility ?? PersistentVisibility;
    public void SetPerViewportPersistentVisibility(System.Guid viewportId, bool persistentVisibility) => ForViewport(viewportId).PersistentVisibility = persistentVisibility;
    public bool PerViewportIsVisibleInNewDetails { get; set; } = true;
    public void DeletePerViewportVisible(System.Guid viewportId) { foreach (var v in Matching(viewportId)) v.Visible = v.PersistentVisibility = null; }
    public void DeleteModelVisible() { }
    public SectionStyle GetCustomSectionStyle() => m_custom_section_style;
    public void SetCustomSectionStyle(SectionStyle style) { m_custom_section_style = style; }
    public void RemoveCustomSectionStyle() { m_custom_section_style = null; }
    public bool CommitChanges() => m_doc != null && m_doc.Layers.Modify(this, Index, false);
    public bool IsReferenceParentLayer { get; set; }
    public bool IsCurrent => m_doc != null && m_doc.Layers.CurrentLayerIndex == Index;
    public void DeletePlotColor() { PlotColor = Color; }
    public Layer ParentLayer(bool includeDeleted) => ParentOf(this);
    public bool HasSelectedObjects(bool checkSubObjects)
    {
      if (m_doc == null) return false;
      foreach (var o in m_doc.Objects) if (o.Attributes.LayerIndex == Index && o.IsSelected(checkSubObjects) > 0) return true;
      return false;
    }
    public Rhino.Render.RenderMaterial RenderMaterial { get; set; }
    /// <summary>Selected in the layer list (LayerTable.Select).</summary>
    public bool IsSelected { get; internal set; }
    public Layer[] GetChildren(bool allChildren)
    {
      var list = new List<Layer>();
      if (m_doc != null)
        foreach (var l in m_doc.Layers) if (!l.IsDeleted && (allChildren ? l.IsChildOf(this) : l.ParentLayerId == Id)) list.Add(l);
      return list.ToArray();
    }
    public bool IsParentOf(int layerIndex) { var other = m_doc?.Layers[layerIndex]; return other != null && other.IsChildOf(this); }
    public bool IsChildOf(int layerIndex) { var other = m_doc?.Layers[layerIndex]; return other != null && IsChildOf(other); }
  }
}
