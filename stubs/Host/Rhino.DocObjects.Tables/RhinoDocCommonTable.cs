// Stand-in for the CAD host's common base of the document's component tables: an in-memory list.
namespace Rhino.DocObjects.Tables
{
  using System.Collections;
  using System.Collections.Generic;
  public abstract class RhinoDocCommonTable<T> : IEnumerable<T> where T : Rhino.DocObjects.ModelComponent
  {
    internal readonly List<T> m_items = new List<T>();
    protected RhinoDocCommonTable(RhinoDoc doc) { Document = doc; }
    public RhinoDoc Document { get; }
    public int Count => m_items.Count;
    public int ActiveCount { get { int n = 0; foreach (var i in m_items) if (!i.IsDeleted) n++; return n; } }
    public T this[int index] => index >= 0 && index < m_items.Count ? m_items[index] : null;
    public T FindId(System.Guid id) { foreach (var i in m_items) if (i.Id == id) return i; return null; }
    public T FindIndex(int index) => this[index];
    public T FindName(string name) { foreach (var i in m_items) if (!i.IsDeleted && string.Equals(i.Name, name, System.StringComparison.OrdinalIgnoreCase)) return i; return null; }
    public IEnumerator<T> GetEnumerator() => m_items.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    internal int AddItem(T item) { item.Index = m_items.Count; item.ModelSerialNumber = Document.RuntimeSerialNumber; if (item.Id == System.Guid.Empty) item.Id = System.Guid.NewGuid(); m_items.Add(item); return item.Index; }
  }
}
