// Stand-in for the CAD host's interactive object picking.
namespace Rhino.Input.Custom
{
  public class GetObject : GetBaseClass
  {
    readonly System.Collections.Generic.List<Rhino.DocObjects.ObjRef> m_objects = new System.Collections.Generic.List<Rhino.DocObjects.ObjRef>();
    public Rhino.DocObjects.ObjectType GeometryFilter { get; set; }
    public bool SubObjectSelect { get; set; } = true;
    public bool GroupSelect { get; set; }
    /// <summary>Headless host: ends with the objects selected in the active document that pass the filters, Cancel when none does.</summary>
    public Rhino.Input.GetResult Get()
    {
      m_objects.Clear();
      var doc = RhinoDoc.ActiveDoc;
      if (doc != null)
        foreach (var obj in doc.Objects.GetSelectedObjects(false, false))
          if ((GeometryFilter == Rhino.DocObjects.ObjectType.None || (obj.ObjectType & GeometryFilter) != 0) && CustomGeometryFilter(obj, obj.Geometry, Rhino.Geometry.ComponentIndex.Unset))
            m_objects.Add(new Rhino.DocObjects.ObjRef(obj));
      m_result = m_objects.Count > 0 ? Rhino.Input.GetResult.Object : Rhino.Input.GetResult.Cancel;
      return m_result;
    }
    /// <summary>Override to accept only some objects; Get calls it for each candidate.</summary>
    public virtual bool CustomGeometryFilter(Rhino.DocObjects.RhinoObject rhObject, Rhino.Geometry.GeometryBase geometry, Rhino.Geometry.ComponentIndex componentIndex) => true;
    public int ObjectCount => m_objects.Count;
    public Rhino.DocObjects.ObjRef Object(int index) => m_objects[index];
    public void EnableClearObjectsOnEntry(bool enable) { }
    public void EnableUnselectObjectsOnExit(bool enable) { }
    public void EnablePreSelect(bool enable, bool ignoreUnacceptablePreselectedObjects) { }
    public Rhino.Input.GetResult GetMultiple(int minimumNumber, int maximumNumber) => Get();
    public bool DeselectAllBeforePostSelect { get; set; } = true;
    public bool AlreadySelectedObjectSelect { get; set; }
    public bool ObjectsWerePreselected => false;
    public Rhino.DocObjects.ObjRef[] Objects() => m_objects.ToArray();
  }
}
