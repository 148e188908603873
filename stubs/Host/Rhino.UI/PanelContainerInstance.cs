// Stand-in for the CAD host's panel object made for one container, with the control that hosts it there.
namespace Rhino.UI
{
  public class PanelContainerInstance
  {
    public PanelContainerInstance(object panelObject) { PanelObject = panelObject; }
    public object PanelObject { get; }
    /// <summary>The platform control hosting the panel object, kept by the container once made.</summary>
    public object Host { get; set; }
  }
}
