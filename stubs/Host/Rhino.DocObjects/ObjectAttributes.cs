// Stand-in for the CAD host's object attributes.
namespace Rhino.DocObjects
{
  public class ObjectAttributes
  {
    public ObjectAttributes Duplicate()
    {
      var copy = (ObjectAttributes)MemberwiseClone();
      copy.m_groups = new System.Collections.Generic.List<int>(m_groups);
      copy.m_user_strings = new System.Collections.Specialized.NameValueCollection(m_user_strings);
      return copy;
    }
    System.Collections.Specialized.NameValueCollection m_user_strings = new System.Collections.Specialized.NameValueCollection();
    public System.Collections.Specialized.NameValueCollection GetUserStrings() => new System.Collections.Specialized.NameValueCollection(m_user_strings);
    public string GetUserString(string key) => m_user_strings[key];
    public bool SetUserString(string key, string value)
    {
      if (string.IsNullOrEmpty(key)) return false;
      m_user_strings[key] = value;
      return true;
    }
    public bool DeleteUserString(string key)
    {
      if (m_user_strings[key] == null) return false;
      m_user_strings.Remove(key);
      return true;
    }
    public int UserStringCount => m_user_strings.Count;
    public int LayerIndex { get; set; }
    public string Name { get; set; } = string.Empty;
    public ObjectColorSource ColorSource { get; set; } = ObjectColorSource.ColorFromLayer;
    public System.Drawing.Color ObjectColor { get; set; } = System.Drawing.Color.Black;
    public ObjectPlotColorSource PlotColorSource { get; set; } = ObjectPlotColorSource.PlotColorFromLayer;
    public System.Drawing.Color PlotColor { get; set; } = System.Drawing.Color.Black;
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
    internal System.Collections.Generic.List<int> m_groups = new System.Collections.Generic.List<int>();
  }
}
