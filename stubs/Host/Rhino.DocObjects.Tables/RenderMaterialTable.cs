// Stand-in for the CAD host's document render material table.
namespace Rhino.DocObjects.Tables
{
  using System.Collections.Generic;
  public sealed class RenderMaterialTable : IEnumerable<Rhino.Render.RenderMaterial>
  {
    readonly List<Rhino.Render.RenderMaterial> m_items = new List<Rhino.Render.RenderMaterial>();
    public void Add(Rhino.Render.RenderMaterial material) => m_items.Add(material);
    public Rhino.Render.RenderMaterial Find(System.Guid instanceId) => m_items.Find(m => m.Id == instanceId);
    public IEnumerator<Rhino.Render.RenderMaterial> GetEnumerator() => m_items.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
