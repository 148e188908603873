// Stand-in for the CAD host's filter for enumerating the document's objects.
namespace Rhino.DocObjects
{
  public class ObjectEnumeratorSettings
  {
    public bool NormalObjects { get; set; } = true;
    public bool LockedObjects { get; set; } = true;
    public bool HiddenObjects { get; set; }
    public bool ActiveObjects { get; set; } = true;
    public bool ReferenceObjects { get; set; } = true;
    public bool IncludeLights { get; set; }
    public bool SelectedObjectsFilter { get; set; }
    public int LayerIndexFilter { get; set; } = -1;
    public ObjectType ObjectTypeFilter { get; set; } = ObjectType.AnyObject;
  }
}
