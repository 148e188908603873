// Stand-in for the CAD host's document's list of view user interface objects (grips).
namespace Rhino
{
  public class ViewUserInterfaceList
  {
    readonly System.Collections.Generic.List<Rhino.UI.GripUserInterfaceObject> m_items = new System.Collections.Generic.List<Rhino.UI.GripUserInterfaceObject>();
    public void Add(Rhino.UI.GripUserInterfaceObject item) { if (!m_items.Contains(item)) m_items.Add(item); }
    public bool Remove(Rhino.UI.GripUserInterfaceObject item) => m_items.Remove(item);
    public int Count => m_items.Count;
  }
}
