// Stand-in for the CAD host's document markup table.
namespace Rhino.DocObjects.Tables
{
  public sealed class MarkupTable : RhinoDocCommonTable<Rhino.DocObjects.Markup>
  {
    internal MarkupTable(RhinoDoc doc) : base(doc) { }
    public int Add(Rhino.DocObjects.Markup markup) { int i = AddItem(markup); RhinoDoc.RaiseMarkupTableEvent(Document, i, MarkupTableEventType.Added); return i; }
    public bool Modify(Rhino.DocObjects.Markup markup, int index, bool quiet)
    {
      if (this[index] == null) return false;
      markup.Index = index;
      m_items[index] = markup;
      RhinoDoc.RaiseMarkupTableEvent(Document, index, MarkupTableEventType.Modified);
      return true;
    }
    public int Duplicate(int index) { var m = this[index]; if (m == null) return -1; var copy = new Rhino.DocObjects.Markup(m); copy.Id = System.Guid.NewGuid(); return Add(copy); }
    public bool Delete(int index, bool quiet) { var m = this[index]; if (m == null || m.IsDeleted) return false; m.IsDeleted = true; RhinoDoc.RaiseMarkupTableEvent(Document, index, MarkupTableEventType.Deleted); return true; }
  }
}
