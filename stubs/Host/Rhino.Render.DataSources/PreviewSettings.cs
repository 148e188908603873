// Stand-in for the CAD host's preview-settings data source (thumbnail mode, size, labels, units, per-content metadata): values kept in memory.
namespace Rhino.Render.DataSources
{
  public class PreviewSettings
  {
    readonly System.Collections.Generic.Dictionary<System.Guid, MetaData> m_metadata = new System.Collections.Generic.Dictionary<System.Guid, MetaData>();
    public Modes ModeValue { get; set; } = Modes.Grid;
    public Sizes SizeValue { get; set; } = Sizes.Small;
    public bool ShowUnitsValue { get; set; }
    public bool ShowLabelsValue { get; set; } = true;
    public Modes Mode() => ModeValue;
    public Sizes Size() => SizeValue;
    public bool ShowUnits() => ShowUnitsValue;
    public bool ShowLabels() => ShowLabelsValue;
    /// <summary>The content's stored metadata, or null.</summary>
    public MetaData MetaDataForContent(RenderContent c) => c != null && m_metadata.TryGetValue(c.Id, out var md) ? md : null;
    public void AddMetaData(MetaData md) { if (md != null) m_metadata[md.ContentId] = md; }
  }
}
