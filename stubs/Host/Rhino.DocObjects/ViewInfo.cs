// Stand-in for the CAD host's view settings read from a file.
namespace Rhino.DocObjects
{
  public class ViewInfo : System.IDisposable
  {
    public ViewInfo(Rhino.Display.RhinoView view) { Viewport = new ViewportInfo(view?.ActiveViewport); }
    public ViewportInfo Viewport { get; }
    public void Dispose() { }
    public ViewInfo(Rhino.Display.RhinoViewport viewport) { Viewport = new ViewportInfo(viewport); }
    public string Name { get; set; } = string.Empty;
  }
}
