// Stand-in for the CAD host's display conduit.
namespace Rhino.Display
{
  public abstract class DisplayConduit
  {
    bool m_enabled;
    /// <summary>Setting it to another value calls OnEnable.</summary>
    public bool Enabled { get => m_enabled; set { if (m_enabled == value) return; m_enabled = value; OnEnable(value); } }
    protected virtual void OnEnable(bool enable) { }
    /// <summary>
    /// Nothing here calls these hooks; the host calls them while it draws.
    /// </summary>
    protected virtual void CalculateBoundingBox(CalculateBoundingBoxEventArgs e) { }
    protected virtual void CalculateBoundingBoxZoomExtents(CalculateBoundingBoxEventArgs e) { }
    protected virtual void PostDrawObjects(DrawEventArgs e) { }
    protected virtual void PreDrawObject(DrawObjectEventArgs e) { }
    protected virtual void DrawForeground(DrawEventArgs e) { }
    protected virtual void DrawOverlay(DrawEventArgs e) { }
  }
}
