// Stand-in for the CAD host's document object.
namespace Rhino.DocObjects
{
  public class RhinoObject : Rhino.Runtime.CommonObject
  {
    public System.Guid Id { get; set; } = System.Guid.NewGuid();
    public RhinoDoc Document { get; internal set; }
    public ObjectAttributes Attributes { get; set; } = new ObjectAttributes();
    public ObjectType ObjectType { get; set; }
    public bool IsDeleted { get; internal set; }
    public int IsSelected(bool checkSubObjects) => m_selected ? 1 : 0;
    internal bool m_selected;
    /// <summary>Selects or deselects through the document's table (so its selection events are raised); 1 when changed.</summary>
    public int Select(bool on) => Document?.Objects.Select(Id, on) == true ? 1 : 0;
    public uint RuntimeSerialNumber { get; internal set; }
    public bool IsReference { get; set; }
    /// <summary>Whether the object is a closed solid; the stand-in keeps what it is told.</summary>
    public bool IsSolid { get; set; }
    /// <summary>No history recording here: an object has no history parents.</summary>
    public System.Guid[] HistoryParents() => new System.Guid[0];
    public bool CopyHistoryOnReplace { get; private set; }
    public void SetCopyHistoryOnReplace(bool bCopy) { CopyHistoryOnReplace = bCopy; }
    /// <summary>The object's geometry; pages edit it in place and call CommitChanges.</summary>
    public Rhino.Geometry.GeometryBase Geometry { get; set; }
    public Rhino.Geometry.GeometryBase DuplicateGeometry() => Geometry?.Duplicate();
    public string Name => Attributes.Name;
    public int GroupCount => Attributes.GroupCount;
    public bool IsCustom => false;
    public bool CommitChanges() { if (Document == null) return false; RhinoDoc.RaiseReplaceRhinoObject(this); return true; }
    public string ShortDescription(bool plural) => ObjectType.ToString().ToLowerInvariant() + (plural ? "s" : "");
    public string ShortDescriptionWithClosedStatus(bool closedStatusVaries, bool plural, out bool isClosed) { isClosed = false; return ShortDescription(plural); }
    public Rhino.Geometry.ComponentIndex[] GetSelectedSubObjects() => null;
    public bool IsMeshable(Rhino.Geometry.MeshType meshType) => (ObjectType & (ObjectType.Brep | ObjectType.Surface | ObjectType.Extrusion | ObjectType.SubD | ObjectType.Mesh)) != 0;
    public Rhino.Geometry.MeshingParameters GetRenderMeshParameters(bool returnDocumentParametersIfUnset) => Attributes.CustomMeshingParameters;
    public Rhino.Render.TextureMapping GetTextureMapping(int channel, out Rhino.Geometry.Transform objectTransform) { objectTransform = Rhino.Geometry.Transform.Identity; return null; }
    public System.IntPtr ConstPointer() => new System.IntPtr(RuntimeSerialNumber);
    public System.IntPtr _InternalGetConstPointer() => ConstPointer();
    public static RhinoObject FromRuntimeSerialNumber(uint serialNumber) { foreach (var d in RhinoDoc.OpenDocuments()) { var o = d.Objects.Find(serialNumber); if (o != null) return o; } return null; }
    bool m_highlighted;
    public bool Highlight(bool enable) { m_highlighted = enable; return true; }
    /// <summary>The object's render material: the document's material at the attributes' index, else the default one.</summary>
    public Material GetMaterial(bool frontMaterial) => Document?.Materials is Rhino.DocObjects.Tables.MaterialTable t && Attributes.MaterialIndex >= 0 && Attributes.MaterialIndex < System.Linq.Enumerable.Count(t) ? System.Linq.Enumerable.ElementAt(t, Attributes.MaterialIndex) : Material.DefaultMaterial;
    public int[] GetGroupList() => Attributes.GroupCount > 0 ? Attributes.m_groups.ToArray() : null;
    /// <summary>No geometry kernel here: the box stays unset.</summary>
    public static bool GetTightBoundingBox(System.Collections.Generic.IEnumerable<RhinoObject> rhinoObjects, ref Rhino.Geometry.BoundingBox boundingBox) => false;
  }
}
