// Stand-in for the CAD host's document layout group table.
namespace Rhino.DocObjects.Tables
{
  using System.Linq;
  public sealed class PageViewGroupTable : RhinoDocCommonTable<Rhino.DocObjects.PageViewGroup>
  {
    internal PageViewGroupTable(RhinoDoc doc) : base(doc) { }
    public int Add(Rhino.DocObjects.PageViewGroup group) { int i = AddItem(group); RhinoDoc.RaisePageViewGroupTableEvent(Document); return i; }
    public int Add(Rhino.DocObjects.PageViewGroup group, System.Collections.Generic.IEnumerable<Rhino.Display.RhinoPageView> pages) => Add(group);
    public bool Modify(Rhino.DocObjects.PageViewGroup group, System.Guid id, bool quiet)
    {
      var old = FindId(id);
      if (old == null) return false;
      group.Id = id; group.Index = old.Index;
      m_items[old.Index] = group;
      RhinoDoc.RaisePageViewGroupTableEvent(Document);
      return true;
    }
    public bool Delete(Rhino.DocObjects.PageViewGroup group) { var g = group == null ? null : FindId(group.Id); if (g == null || g.IsDeleted) return false; g.IsDeleted = true; RhinoDoc.RaisePageViewGroupTableEvent(Document); return true; }
    public int[] GetSorted() => m_items.Where(g => !g.IsDeleted).OrderBy(g => g.SortIndex).Select(g => g.Index).ToArray();
    public string GetUnusedName(string root)
    {
      for (int i = 1; ; i++) { var name = root + " " + i.ToString("00"); if (FindName(name) == null) return name; }
    }
  }
}
