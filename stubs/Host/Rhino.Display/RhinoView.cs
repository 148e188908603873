// Stand-in for the CAD host's view.
namespace Rhino.Display
{
  public class RhinoView
  {
    public RhinoDoc Document { get; internal set; }
    public RhinoViewport MainViewport { get; } = new RhinoViewport();
    public virtual RhinoViewport ActiveViewport => MainViewport;
    public System.Guid ActiveViewportID => ActiveViewport.Id;
    public void ShowToast(string message, int fontPixSize) { }
  }
}
