// Stand-in for the CAD host's clipping plane geometry (the viewports it clips).
namespace Rhino.Geometry
{
  public class ClippingPlaneSurface : GeometryBase
  {
    readonly System.Collections.Generic.List<System.Guid> m_viewport_ids = new System.Collections.Generic.List<System.Guid>();
    public System.Guid[] ViewportIds() => m_viewport_ids.ToArray();
    public bool AddClipViewportId(System.Guid viewportId) { if (m_viewport_ids.Contains(viewportId)) return false; m_viewport_ids.Add(viewportId); return true; }
    public bool RemoveClipViewportId(System.Guid viewportId) => m_viewport_ids.Remove(viewportId);
    public double PlaneDepth { get; set; }
    public bool PlaneDepthEnabled { get; set; }
    public System.Guid DimensionStyleId { get; set; }
    public bool ParticipationListsEnabled { get; set; }
    System.Guid[] m_clip_ids = new System.Guid[0];
    int[] m_clip_layers = new int[0];
    bool m_clip_invert;
    public void GetClipParticipation(out System.Collections.Generic.IEnumerable<System.Guid> objectIds, out System.Collections.Generic.IEnumerable<int> layerIndices, out bool isExclusionList) { objectIds = m_clip_ids; layerIndices = m_clip_layers; isExclusionList = m_clip_invert; }
    public void SetClipParticipation(System.Collections.Generic.IEnumerable<System.Guid> objectIds, System.Collections.Generic.IEnumerable<int> layerIndices, bool isExclusionList) { m_clip_ids = objectIds == null ? new System.Guid[0] : System.Linq.Enumerable.ToArray(objectIds); m_clip_layers = layerIndices == null ? new int[0] : System.Linq.Enumerable.ToArray(layerIndices); m_clip_invert = isExclusionList; ParticipationListsEnabled = true; }
  }
}
