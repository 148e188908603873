// Stand-in for the CAD host's viewport control: a plain Eto control (no container) that owns a viewport (draws nothing).
namespace Rhino.UI.Controls
{
  [Eto.Handler(typeof(Eto.Forms.Control.IHandler))]
  public class ViewportControl : Eto.Forms.Control
  {
    public Rhino.Display.RhinoViewport Viewport { get; } = new Rhino.Display.RhinoViewport();
    public void Refresh() => Invalidate();
  }
}
