// Stand-in for the CAD host's light table: the document's light objects.
namespace Rhino.DocObjects.Tables
{
  public sealed class LightTable : System.Collections.Generic.IEnumerable<Rhino.DocObjects.LightObject>
  {
    readonly RhinoDoc m_doc;
    int m_next_index;
    internal LightTable(RhinoDoc doc) { m_doc = doc; }
    System.Collections.Generic.IEnumerable<Rhino.DocObjects.LightObject> Lights() { foreach (var o in m_doc.Objects) if (o is Rhino.DocObjects.LightObject l) yield return l; }
    public int Count { get { var n = 0; foreach (var l in Lights()) n++; return n; } }
    public Rhino.DocObjects.LightObject this[int index] { get { foreach (var l in Lights()) if (l.Index == index) return l; return null; } }
    /// <summary>Adds a light object to the document.</summary>
    public int Add(Rhino.Geometry.Light light) { var lo = new Rhino.DocObjects.LightObject { Geometry = light, ObjectType = Rhino.DocObjects.ObjectType.Light, Index = m_next_index++ }; m_doc.Objects.AddRhinoObject(lo); return lo.Index; }
    public bool Modify(int index, Rhino.Geometry.Light newSettings) { var lo = this[index]; if (lo == null || newSettings == null) return false; lo.Geometry = newSettings; RhinoDoc.RaiseReplaceRhinoObject(lo); return true; }
    public bool Modify(System.Guid id, Rhino.Geometry.Light newSettings) => Modify(Find(id, true), newSettings);
    public System.Collections.Generic.IEnumerator<Rhino.DocObjects.LightObject> GetEnumerator() => Lights().GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    public int Find(System.Guid id, bool ignoreDeleted) { foreach (var l in Lights()) if (l.Id == id) return l.Index; return -1; }
  }
}
