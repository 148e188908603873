// Stand-in for the CAD host's attribute on a panel class naming the panel styles it asks for.
namespace Rhino.UI
{
  [System.AttributeUsage(System.AttributeTargets.Class)]
  public class RhinoPanelStyle : System.Attribute
  {
    public RhinoPanelStyle(PanelStyles panelStyle) { PanelStyle = panelStyle; }
    public PanelStyles PanelStyle { get; }
  }
}
