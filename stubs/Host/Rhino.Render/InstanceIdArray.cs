// Stand-in for the CAD host's list of content instance ids passed to the render development kit.
namespace Rhino.Render
{
  public class InstanceIdArray
  {
    readonly System.Collections.Generic.List<System.Guid> m_ids = new System.Collections.Generic.List<System.Guid>();
    public void Append(System.Guid id) => m_ids.Add(id);
    public int Count => m_ids.Count;
    public System.Guid[] ToArray() => m_ids.ToArray();
  }
}
