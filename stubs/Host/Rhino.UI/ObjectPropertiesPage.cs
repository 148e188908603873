// Stand-in for the CAD host's object properties page base.
namespace Rhino.UI
{
  public class ObjectPropertiesPage
  {
    public virtual string EnglishPageTitle => LocalPageTitle;
    public virtual string PageIconEmbeddedResourceString => string.Empty;
    public virtual System.Drawing.Icon PageIcon(System.Drawing.Size sizeInPixels) => null;
    public virtual Rhino.DocObjects.ObjectType SupportedTypes => Rhino.DocObjects.ObjectType.AnyObject;
    public virtual PropertyPageType PageType => PropertyPageType.Custom;
    public virtual object PageControl => null;
    public virtual bool SupportsSubObjects => false;
    public virtual int Index => -1;
    internal virtual bool UseScrollbar => true;
    /// <summary>The host shows the page when the selection holds an object of a supported type.</summary>
    public virtual bool ShouldDisplay(ObjectPropertiesPageEventArgs e)
      => AllObjectsMustBeSupported ? e.ObjectCount > 0 && e.GetObjects(SupportedTypes).Length == e.ObjectCount : e.IncludesObjectsType(SupportedTypes);
    /// <summary>When true the page shows only if every selected object is of a supported type.</summary>
    public virtual bool AllObjectsMustBeSupported => false;
    public virtual void UpdatePage(ObjectPropertiesPageEventArgs e) { }
    public virtual Rhino.Commands.Result RunScript(ObjectPropertiesPageEventArgs e) => Rhino.Commands.Result.Success;
    public virtual bool OnActivate(bool active) => true;
    public virtual void OnHelp() { }
    /// <summary>The objects of type T in the active document's selection.</summary>
    public T[] GetSelectedObjects<T>() where T : Rhino.DocObjects.RhinoObject => new ObjectPropertiesPageEventArgs(this, RhinoDoc.ActiveDoc).GetObjects<T>();
    /// <summary>Runs the callback with the current selection, as the host does when it modifies the page.</summary>
    public void ModifyPage(System.Action<ObjectPropertiesPageEventArgs> callbackAction) => callbackAction?.Invoke(new ObjectPropertiesPageEventArgs(this, RhinoDoc.ActiveDoc));
    public virtual string LocalPageTitle => string.Empty;
    /// <summary>The objects the page edits: the active document's selection.</summary>
    public Rhino.DocObjects.RhinoObject[] SelectedObjects => GetSelectedObjects<Rhino.DocObjects.RhinoObject>();
    /// <summary>True when the selection holds an object of type T (allSupported: every selected object is a T).</summary>
    public bool AnySelectedObject<T>(bool allMustBeSupported) where T : Rhino.DocObjects.RhinoObject { var e = new ObjectPropertiesPageEventArgs(this, RhinoDoc.ActiveDoc); var n = e.GetObjects<T>().Length; return allMustBeSupported ? n > 0 && n == e.ObjectCount : n > 0; }
  }
}
