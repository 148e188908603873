// Stand-in for the CAD host's iterator over a render content collection.
namespace Rhino.Render
{
  public class ContentCollectionIterator
  {
    readonly RenderContent[] m_contents;
    int m_index;
    public ContentCollectionIterator(RenderContent[] contents) { m_contents = contents; }
    /// <summary>The first content, or null when there is none.</summary>
    public RenderContent First() { m_index = 0; return m_contents.Length > 0 ? m_contents[0] : null; }
    /// <summary>The next content, or null after the last.</summary>
    public RenderContent Next() { m_index++; return m_index < m_contents.Length ? m_contents[m_index] : null; }
    public void DeleteThis() { }
  }
}
