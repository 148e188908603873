// Stand-in for the CAD host's registered panel definition, kept by the host's panel registry.
namespace Rhino.UI
{
  public class PanelDefinition
  {
    internal PanelDefinition(System.Guid assemblyId, System.Type panelType, string caption, System.Reflection.Assembly iconAssembly, string iconResourceId, PanelType kind)
    {
      AssemblyId = assemblyId; Type = panelType; LocalCaption = EnglishCaption = caption; IconAssembly = iconAssembly;
      IconResourceId = iconResourceId; Kind = kind; Id = panelType.GUID;
    }
    public System.Guid Id { get; }
    public System.Guid AssemblyId { get; }
    public System.Type Type { get; }
    /// <summary>Per document or one for all (the same as Kind).</summary>
    public PanelType PanelType => Kind;
    public string LocalCaption { get; }
    public string EnglishCaption { get; }
    public System.Reflection.Assembly IconAssembly { get; }
    public string IconResourceId { get; }
    public PanelType Kind { get; }
    public System.Drawing.Icon Icon { get; set; }
    /// <summary>The plug-in that registered the panel (the id it was registered with).</summary>
    public System.Guid PlugInId => AssemblyId;
    readonly PanelContainers m_system_containers = new PanelContainers();
    readonly System.Collections.Generic.Dictionary<uint, PanelContainers> m_doc_containers = new System.Collections.Generic.Dictionary<uint, PanelContainers>();
    /// <summary>The containers showing this panel: one set for all documents, or one set per document for PerDoc panels.</summary>
    public PanelContainers Containers(uint documentSerialNumber)
    {
      if (Kind != PanelType.PerDoc) return m_system_containers;
      if (!m_doc_containers.TryGetValue(documentSerialNumber, out var containers))
        m_doc_containers[documentSerialNumber] = containers = new PanelContainers();
      return containers;
    }
  }
}
