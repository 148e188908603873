// Stand-in for the CAD host's collection of render contents (kept in memory).
namespace Rhino.Render
{
  public class RenderContentCollection
  {
    readonly System.Collections.Generic.List<RenderContent> m_contents = new System.Collections.Generic.List<RenderContent>();
    public void Append(RenderContent content) { if (content != null) m_contents.Add(content); }
    public int Count() => m_contents.Count;
    public void Clear() => m_contents.Clear();
    public void Add(RenderContentCollection other) { if (other != null) m_contents.AddRange(other.m_contents); }
    public RenderContent ContentAt(int index) => m_contents[index];
    public ContentCollectionIterator Iterator() => new ContentCollectionIterator(m_contents.ToArray());
  }
}
