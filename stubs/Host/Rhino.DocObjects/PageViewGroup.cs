// Stand-in for the CAD host's layout group.
namespace Rhino.DocObjects
{
  public class PageViewGroup : ModelComponent
  {
    public bool IsExpanded { get; set; }
    public string Description { get; set; } = string.Empty;
    public int SortIndex { get; set; }
    internal System.Collections.Generic.List<Rhino.Display.RhinoPageView> m_members = new System.Collections.Generic.List<Rhino.Display.RhinoPageView>();
    public Rhino.Display.RhinoPageView[] GetMembers() => m_members.ToArray();
    public void CopyAttributesFrom(PageViewGroup other) { IsExpanded = other.IsExpanded; Description = other.Description; SortIndex = other.SortIndex; }
  }
}
