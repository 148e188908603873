// Stand-in for the CAD host's origin of a content menu task (the control and whether the click was on an item).
namespace Rhino.Render
{
  public class MenuTaskOrigin
  {
    public System.IntPtr ControlController { get; set; }
    public bool OnItem { get; set; }
    public RenderContentKind Kind { get; set; }
  }
}
