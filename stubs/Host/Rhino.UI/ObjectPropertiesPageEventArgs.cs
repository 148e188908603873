// Stand-in for the CAD host's object properties page event data.
namespace Rhino.UI
{
  public class ObjectPropertiesPageEventArgs
  {
    public ObjectPropertiesPage Page { get; }
    public RhinoDoc Document { get; }
    public uint DocRuntimeSerialNumber => Document?.RuntimeSerialNumber ?? 0;
    public uint EventRuntimeSerialNumber { get; } = ++g_event_serial;
    static uint g_event_serial;
    public Rhino.DocObjects.RhinoObject[] Objects { get; }
    public int ObjectCount => Objects.Length;
    public Rhino.Display.RhinoView View => Document?.Views.ActiveView;
    public Rhino.Display.RhinoViewport Viewport => View?.ActiveViewport;
    public bool IncludesObjectsType(Rhino.DocObjects.ObjectType objectTypes) => System.Array.Exists(Objects, o => (o.ObjectType & objectTypes) != 0);
    public T[] GetObjects<T>() where T : Rhino.DocObjects.RhinoObject => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OfType<T>(Objects));
    public ObjectPropertiesPageEventArgs(ObjectPropertiesPage page, RhinoDoc doc) { Page = page; Document = doc; Objects = doc == null ? new Rhino.DocObjects.RhinoObject[0] : System.Linq.Enumerable.ToArray(doc.Objects.GetSelectedObjects(true, false)); }
    public Rhino.DocObjects.RhinoObject[] GetObjects(Rhino.DocObjects.ObjectType objectTypes) => System.Array.FindAll(Objects, o => (o.ObjectType & objectTypes) != 0);
    public ObjectPropertiesPageEventArgs(ObjectPropertiesPage page) : this(page, RhinoDoc.ActiveDoc) { }
    internal ObjectPropertiesPageEventArgs(ObjectPropertiesPage page, RhinoDoc doc, Rhino.DocObjects.RhinoObject[] objects) { Page = page; Document = doc; Objects = objects; }
  }
}
