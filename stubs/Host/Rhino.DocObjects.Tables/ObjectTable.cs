// Stand-in for the CAD host's document object table: objects kept in memory, selection and attribute changes raise the document's events.
namespace Rhino.DocObjects.Tables
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using Rhino.DocObjects;
  public class ObjectTable : IEnumerable<RhinoObject>
  {
    readonly List<RhinoObject> m_objects = new List<RhinoObject>();
    static uint g_next_object_serial = 1;
    internal ObjectTable(RhinoDoc doc) { Document = doc; }
    public RhinoDoc Document { get; }
    public int Count => m_objects.Count(o => !o.IsDeleted);
    /// <summary>Adds an object to the document, as the host's Add* methods do.</summary>
    public Guid AddRhinoObject(RhinoObject obj)
    {
      obj.Document = Document;
      obj.RuntimeSerialNumber = g_next_object_serial++;
      m_objects.Add(obj);
      RhinoDoc.RaiseAddRhinoObject(obj);
      return obj.Id;
    }
    public RhinoObject Find(Guid objectId) => m_objects.FirstOrDefault(o => o.Id == objectId && !o.IsDeleted);
    public RhinoObject Find(uint runtimeSerialNumber) => m_objects.FirstOrDefault(o => o.RuntimeSerialNumber == runtimeSerialNumber && !o.IsDeleted);
    public RhinoObject FindId(Guid id) => Find(id);
    public IEnumerable<T> GetObjectsByType<T>() where T : RhinoObject => m_objects.Where(o => !o.IsDeleted).OfType<T>();
    public bool ModifyAttributes(Guid objectId, ObjectAttributes newAttributes, bool quiet) => ModifyAttributes(Find(objectId), newAttributes, quiet);
    public bool ModifyAttributes(ObjRef objref, ObjectAttributes newAttributes, bool quiet) => ModifyAttributes(objref?.Object(), newAttributes, quiet);
    public bool ModifyAttributes(RhinoObject obj, ObjectAttributes newAttributes, bool quiet)
    {
      if (obj == null || newAttributes == null) return false;
      var old = obj.Attributes;
      obj.Attributes = newAttributes.Duplicate();
      RhinoDoc.RaiseModifyObjectAttributes(new RhinoModifyObjectAttributesEventArgs(Document, obj, old, obj.Attributes));
      return true;
    }
    public bool Delete(Guid objectId, bool quiet) => Delete(Find(objectId), quiet);
    public bool Delete(RhinoObject obj, bool quiet)
    {
      if (obj == null || obj.IsDeleted) return false;
      obj.IsDeleted = true;
      obj.m_selected = false;
      RhinoDoc.RaiseDeleteRhinoObject(obj);
      return true;
    }
    public bool Select(Guid objectId) => Select(objectId, true);
    public bool Select(Guid objectId, bool select) => SetSelected(new[] { Find(objectId) }, select) == 1;
    /// <summary>
    /// The extra flags are ignored here, so hidden objects and objects on locked or hidden layers
    /// are selected too, while the host refuses them unless told to ignore locking or visibility.
    /// </summary>
    public bool Select(Guid objectId, bool select, bool syncHighlight, bool persistentSelect, bool ignoreGripsState, bool ignoreLayerLocking, bool ignoreLayerVisibility) => Select(objectId, select);
    public int Select(IEnumerable<Guid> objectIds) => Select(objectIds, true);
    public int Select(IEnumerable<Guid> objectIds, bool select) => SetSelected(objectIds.Select(Find).ToArray(), select);
    int SetSelected(RhinoObject[] objects, bool select)
    {
      var changed = objects.Where(o => o != null && o.m_selected != select).ToArray();
      foreach (var o in changed) o.m_selected = select;
      if (changed.Length > 0) RhinoDoc.RaiseSelection(Document, select, changed);
      return objects.Count(o => o != null);
    }
    public int UnselectAll() => UnselectAll(false);
    public int UnselectAll(bool ignorePersistentSelections)
    {
      var selected = m_objects.Where(o => o.m_selected).ToArray();
      foreach (var o in selected) o.m_selected = false;
      if (selected.Length > 0) RhinoDoc.RaiseDeselectAll(Document, selected.Length);
      return selected.Length;
    }
    public IEnumerable<RhinoObject> GetSelectedObjects(bool includeLights, bool includeGrips)
      => m_objects.Where(o => o.m_selected && !o.IsDeleted && (includeLights || o.ObjectType != ObjectType.Light)).ToArray();
    public int GetSelectedObjectCount(bool includeLights) => GetSelectedObjects(includeLights, false).Count();
    public bool SelectedObjectsExist(ObjectType objectType, bool checkSubObjects)
      => m_objects.Any(o => o.m_selected && !o.IsDeleted && (o.ObjectType & objectType) != 0);
    public IEnumerator<RhinoObject> GetEnumerator() => m_objects.Where(o => !o.IsDeleted).GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    /// <summary>
    /// Only a Brep changes the object's type here, and other new geometry keeps the old type, while
    /// the host makes the object match the kind of the new geometry.
    /// </summary>
    public bool Replace(Guid objectId, Rhino.Geometry.GeometryBase geometry) { var obj = Find(objectId); if (obj == null || geometry == null) return false; obj.Geometry = geometry; if (geometry is Rhino.Geometry.Brep) obj.ObjectType = ObjectType.Brep; RhinoDoc.RaiseReplaceRhinoObject(obj); return true; }
    /// <summary>Moves an instance by multiplying its transform; other objects keep their geometry (no kernel).</summary>
    public Guid Transform(RhinoObject obj, Rhino.Geometry.Transform xform, bool deleteOriginal) { if (obj == null) return Guid.Empty; if (obj is InstanceObject i) i.InstanceXform = xform * i.InstanceXform; RhinoDoc.RaiseReplaceRhinoObject(obj); return obj.Id; }
    public bool Replace(ObjRef objref, RhinoObject newObject) { var old = objref?.Object(); if (old == null || newObject == null) return false; old.Geometry = newObject.Geometry; RhinoDoc.RaiseReplaceRhinoObject(old); return true; }
    /// <summary>A block instance takes the new definition and transform; other objects take the geometry.</summary>
    public bool Replace(Guid objectId, Rhino.Geometry.InstanceReferenceGeometry instanceReference, bool ignoreModes) { var obj = Find(objectId); if (obj == null || instanceReference == null) return false; if (obj is InstanceObject i) { i.InstanceDefinition = Document.InstanceDefinitions.FindId(instanceReference.ParentIdefId); i.InstanceXform = instanceReference.Xform; } RhinoDoc.RaiseReplaceRhinoObject(obj); return true; }
    public IEnumerable<T> GetObjectsByType<T>(ObjectEnumeratorSettings settings) where T : RhinoObject => FindByFilter(settings).OfType<T>();
    public bool Replace(ObjRef objref, Rhino.Geometry.GeometryBase geometry) => objref != null && Replace(objref.ObjectId, geometry);
    /// <summary>
    /// Only the selection, layer and type filters are applied here, and the hidden, locked,
    /// reference and visibility settings are not, unlike the host, which by default leaves hidden
    /// objects out.
    /// </summary>
    public RhinoObject[] FindByFilter(ObjectEnumeratorSettings filter)
    {
      var rc = new List<RhinoObject>();
      foreach (var o in this)
      {
        if (filter.SelectedObjectsFilter && o.IsSelected(false) <= 0) continue;
        if (filter.LayerIndexFilter >= 0 && o.Attributes.LayerIndex != filter.LayerIndexFilter) continue;
        if ((filter.ObjectTypeFilter & o.ObjectType) == 0 && filter.ObjectTypeFilter != ObjectType.AnyObject) continue;
        rc.Add(o);
      }
      return rc.ToArray();
    }
    public bool AnySelectedObjects(ref bool selectedReferenceObject, ref bool selectedReferenceBlock)
    {
      bool any = false;
      foreach (var o in this) if (o.IsSelected(false) > 0) { any = true; if (o.IsReference) selectedReferenceObject = true; }
      return any;
    }
    public bool Select(ObjRef objref) => objref?.Object() != null && Select(objref.Object().Id, true);
    public bool Delete(RhinoObject obj) => Delete(obj, true);
    public IEnumerable<RhinoObject> GetObjectList(ObjectEnumeratorSettings settings) => FindByFilter(settings);
  }
}
