// Stand-in for the CAD host's Eto control that shows a view of the model (draws nothing).
namespace Rhino.UI.Controls
{
  public class ViewControl : Eto.Forms.Drawable
  {
    public Rhino.Display.RhinoView View { get; } = new Rhino.Display.RhinoView();
  }
}
