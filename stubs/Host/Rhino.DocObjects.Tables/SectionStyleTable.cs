// Stand-in for the CAD host's document section style table.
namespace Rhino.DocObjects.Tables
{
  public sealed class SectionStyleTable : RhinoDocCommonTable<Rhino.DocObjects.SectionStyle>
  {
    internal SectionStyleTable(RhinoDoc doc) : base(doc) { }
    public int Add(Rhino.DocObjects.SectionStyle style)
    {
      var copy = new Rhino.DocObjects.SectionStyle(style) { Id = System.Guid.NewGuid() };
      int index = AddItem(copy);
      Document.RaiseSectionStyleTableEvent(SectionStyleTableEventType.Added, index, null);
      return index;
    }
    public bool Modify(Rhino.DocObjects.SectionStyle style, int index, bool quiet)
    {
      var old = this[index];
      if (old == null) return false;
      var copy = new Rhino.DocObjects.SectionStyle(style) { Id = old.Id, Index = index };
      m_items[index] = copy;
      Document.RaiseSectionStyleTableEvent(SectionStyleTableEventType.Modified, index, old);
      return true;
    }
    public bool Delete(int index, bool quiet)
    {
      var s = this[index];
      if (s == null || s.IsDeleted) return false;
      s.IsDeleted = true;
      Document.RaiseSectionStyleTableEvent(SectionStyleTableEventType.Deleted, index, s);
      return true;
    }
    public int Find(System.Guid id, bool ignoreDeleted) { var s = FindId(id); return s == null || (ignoreDeleted && s.IsDeleted) ? -1 : s.Index; }
  }
}
