// Stand-in for the CAD host's viewport control: an Eto drawable that owns a viewport (draws nothing).
namespace Rhino.UI.Controls
{
  public class ViewportControl : Eto.Forms.Drawable
  {
    public Rhino.Display.RhinoViewport Viewport { get; } = new Rhino.Display.RhinoViewport();
    public void Refresh() => Invalidate();
  }
}
