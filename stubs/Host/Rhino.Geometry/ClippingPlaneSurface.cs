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
  }
}
