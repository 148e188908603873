// Stand-in for the CAD host's object attributes.
namespace Rhino.DocObjects
{
  public class ObjectAttributes
  {
    public ObjectAttributes Duplicate()
    {
      // MemberwiseClone leaves the custom linetype, custom section style, meshing parameters and
      // UserDictionary shared with the original. Only the four collections below are copied, so
      // changing a shared object through the copy also changes it in the original.
      var copy = (ObjectAttributes)MemberwiseClone();
      copy.m_groups = new System.Collections.Generic.List<int>(m_groups);
      copy.m_user_strings = new System.Collections.Specialized.NameValueCollection(m_user_strings);
      copy.m_display_mode_overrides = new System.Collections.Generic.Dictionary<System.Guid, System.Guid>(m_display_mode_overrides);
      copy.m_hide_in_detail = new System.Collections.Generic.List<System.Guid>(m_hide_in_detail);
      return copy;
    }
    System.Collections.Specialized.NameValueCollection m_user_strings = new System.Collections.Specialized.NameValueCollection();
    public System.Collections.Specialized.NameValueCollection GetUserStrings() => new System.Collections.Specialized.NameValueCollection(m_user_strings);
    public string GetUserString(string key) => m_user_strings[key];
    public bool SetUserString(string key, string value)
    {
      if (string.IsNullOrEmpty(key)) return false;
      // A null value is stored under the key in this stub, unlike RhinoCommon, where a null value
      // removes the key.
      m_user_strings[key] = value;
      return true;
    }
    public bool DeleteUserString(string key)
    {
      if (m_user_strings[key] == null) return false;
      m_user_strings.Remove(key);
      return true;
    }
    public int LayerIndex { get; set; }
    public string Name { get; set; } = string.Empty;
    public ObjectColorSource ColorSource { get; set; } = ObjectColorSource.ColorFromLayer;
    public System.Drawing.Color ObjectColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public ObjectPlotColorSource PlotColorSource { get; set; } = ObjectPlotColorSource.PlotColorFromLayer;
    public System.Drawing.Color PlotColor { get; set; } = System.Drawing.Color.FromArgb(0, 0, 0);
    public ObjectLinetypeSource LinetypeSource { get; set; } = ObjectLinetypeSource.LinetypeFromLayer;
    public int LinetypeIndex { get; set; } = -1;
    public double LinetypePatternScale { get; set; } = 1.0;
    public ObjectPlotWeightSource PlotWeightSource { get; set; } = ObjectPlotWeightSource.PlotWeightFromLayer;
    public double PlotWeight { get; set; }
    public string Url { get; set; } = string.Empty;
    public bool CastsShadows { get; set; } = true;
    public bool ReceivesShadows { get; set; } = true;
    public int WireDensity { get; set; } = 1;
    public ObjectSectionAttributesSource SectionAttributesSource { get; set; } = ObjectSectionAttributesSource.FromLayer;
    public int SectionStyleIndex { get; set; } = -1;
    public int GroupCount => m_groups.Count;
    public int MaterialIndex { get; set; } = -1;
    internal System.Collections.Generic.List<int> m_groups = new System.Collections.Generic.List<int>();
    public bool EnableCustomMeshingParameters { get; set; }
    public Rhino.Geometry.MeshingParameters CustomMeshingParameters { get; set; }
    SectionStyle m_custom_section_style;
    public SectionStyle GetCustomSectionStyle() => m_custom_section_style;
    public void SetCustomSectionStyle(SectionStyle sectionStyle) { m_custom_section_style = sectionStyle; }
    public void RemoveCustomSectionStyle() { m_custom_section_style = null; }
    Linetype m_custom_linetype;
    public Linetype GetCustomLinetype() => m_custom_linetype;
    public void RemoveCustomLinetype() { m_custom_linetype = null; }
    System.Collections.Generic.Dictionary<System.Guid, System.Guid> m_display_mode_overrides = new System.Collections.Generic.Dictionary<System.Guid, System.Guid>();
    /// <summary>Guid.Empty as the viewport id stands for every viewport.</summary>
    public bool HasDisplayModeOverride(System.Guid viewportId) => viewportId == System.Guid.Empty ? m_display_mode_overrides.Count > 0 : m_display_mode_overrides.ContainsKey(viewportId) || m_display_mode_overrides.ContainsKey(System.Guid.Empty);
    public System.Guid GetDisplayModeOverride(System.Guid viewportId) => m_display_mode_overrides.TryGetValue(viewportId, out var id) || m_display_mode_overrides.TryGetValue(System.Guid.Empty, out id) ? id : System.Guid.Empty;
    public bool SetDisplayModeOverride(Rhino.Display.DisplayModeDescription mode, System.Guid rhinoViewportId) { if (mode == null) return false; m_display_mode_overrides[rhinoViewportId] = mode.Id; return true; }
    public bool SetDisplayModeOverride(Rhino.Display.DisplayModeDescription mode) => SetDisplayModeOverride(mode, System.Guid.Empty);
    public void RemoveDisplayModeOverride(System.Guid rhinoViewportId) { m_display_mode_overrides.Remove(rhinoViewportId); }
    public void RemoveDisplayModeOverride() { m_display_mode_overrides.Clear(); }
    System.Collections.Generic.List<System.Guid> m_hide_in_detail = new System.Collections.Generic.List<System.Guid>();
    public bool AddHideInDetailOverride(System.Guid detailId) { if (m_hide_in_detail.Contains(detailId)) return false; m_hide_in_detail.Add(detailId); return true; }
    public System.Guid[] GetHideInDetailOverrides() => m_hide_in_detail.ToArray();
    public System.Drawing.Color HatchBackgroundFillColor { get; set; }
    public System.Drawing.Color HatchBackgroundFillPrintColor { get; set; }
    public System.Drawing.Color HatchBoundaryColor { get; set; }
    public ItemColorSource HatchBoundaryColorSource { get; set; }
    public System.Drawing.Color HatchBoundaryPlotColor { get; set; }
    public ItemColorSource HatchBoundaryPlotColorSource { get; set; }
    public double HatchBoundaryPlotWeightMillimeters { get; set; }
    public bool HatchBoundaryVisible { get; set; }
    /// <summary>The print width in effect: the layer's for a by-layer source, else the object's own.</summary>
    public double ComputedPlotWeight(Rhino.RhinoDoc doc) => PlotWeightSource == ObjectPlotWeightSource.PlotWeightFromLayer && doc?.Layers[LayerIndex] is Layer layer ? layer.PlotWeight : PlotWeight;
    public void SetCustomLinetype(Linetype linetype) { m_custom_linetype = linetype; }
    public SectionLabelStyle ClippingPlaneLabelStyle { get; set; }
    public bool DetailBackgroundVisible { get; set; }
    public ActiveSpace Space { get; set; } = ActiveSpace.ModelSpace;
    public Rhino.Collections.ArchivableDictionary UserDictionary { get; } = new Rhino.Collections.ArchivableDictionary();
  }
}
