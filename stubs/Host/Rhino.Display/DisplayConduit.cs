// Stand-in for the CAD host's display conduit.
namespace Rhino.Display
{
  public abstract class DisplayConduit
  {
    public bool Enabled { get; set; }
    protected virtual void CalculateBoundingBox(CalculateBoundingBoxEventArgs e) { }
    protected virtual void CalculateBoundingBoxZoomExtents(CalculateBoundingBoxEventArgs e) { }
    protected virtual void PostDrawObjects(DrawEventArgs e) { }
    protected virtual void PreDrawObject(DrawObjectEventArgs e) { }
    protected virtual void DrawForeground(DrawEventArgs e) { }
    protected virtual void DrawOverlay(DrawEventArgs e) { }
  }
}
