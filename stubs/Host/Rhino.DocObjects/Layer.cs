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
    }
    public Layer Duplicate() { var l = new Layer(); l.CopyFrom(this); return l; }
    public System.Drawing.Color Color { get; set; } = System.Drawing.Color.Black;
    public System.Drawing.Color PlotColor { get; set; } = System.Drawing.Color.Black;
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
    public System.Drawing.Color PerViewportColor(System.Guid viewportId) => Color;
    public void SetPerViewportColor(System.Guid viewportId, System.Drawing.Color color) { }
    public void DeletePerViewportColor(System.Guid viewportId) { }
    public System.Drawing.Color PerViewportPlotColor(System.Guid viewportId) => PlotColor;
    public void SetPerViewportPlotColor(System.Guid viewportId, System.Drawing.Color color) { }
    public void DeletePerViewportPlotColor(System.Guid viewportId) { }
    public double PerViewportPlotWeight(System.Guid viewportId) => PlotWeight;
    public void SetPerViewportPlotWeight(System.Guid viewportId, double weight) { }
    public void DeletePerViewportPlotWeight(System.Guid viewportId) { }
    public bool PerViewportIsVisible(System.Guid viewportId) => IsVisible;
    public void SetPerViewportVisible(System.Guid viewportId, bool visible) { }
    public bool PerViewportPersistentVisibility(System.Guid viewportId) => PersistentVisibility;
    public void SetPerViewportPersistentVisibility(System.Guid viewportId, bool persistentVisibility) { }
    public bool PerViewportIsVisibleInNewDetails { get; set; } = true;
    public void DeletePerViewportVisible(System.Guid viewportId) { }
    public void DeleteModelVisible() { }
    public int GetCustomSectionStyle(out SectionStyle style) { style = null; return -1; }
    public SectionStyle GetCustomSectionStyle() => null;
    public void SetCustomSectionStyle(SectionStyle style) { }
    public void RemoveCustomSectionStyle() { }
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
