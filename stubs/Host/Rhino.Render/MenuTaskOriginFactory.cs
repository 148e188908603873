// Stand-in for the CAD host's factory of content menu task origins for a control.
namespace Rhino.Render
{
  public class MenuTaskOriginFactory : System.IDisposable
  {
    System.IntPtr m_controller;
    public Rhino.UI.Controls.BreadCrumbUI.RhRdkUserControl UserControl { get; set; }
    public bool OnItem { get; set; }
    public void SetControlController(System.IntPtr pController) { m_controller = pController; }
    public MenuTaskOrigin Origin() => new MenuTaskOrigin { ControlController = m_controller, OnItem = OnItem };
    public MenuTaskOrigin NewButtonTaskOrigin(RenderContentKind kind) => new MenuTaskOrigin { ControlController = m_controller, OnItem = false, Kind = kind };
    public void Dispose() { }
  }
}
