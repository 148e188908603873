/*
 * Gathers what a status-bar info pane shows: the layer of an object, and a summary of the
 * document's current selection read from native code. Read starts from an empty result and fills
 * it in only when the native call reports selected objects.
 */
#pragma warning disable 1591

using Rhino.DocObjects;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal static class SatusBarInfoPaneExtensions
  {
    public static Layer ObjectLayer(this RhinoObject rhinoObject, RhinoDoc doc)
    {
      // A null object gives -1, so the method returns null without touching any document.
      int layerIndex = rhinoObject?.Attributes.LayerIndex ?? -1;
      if (layerIndex < 0)
        return null;
      // An explicit document takes precedence over the object's own document.
      var rhinoDoc = doc ?? rhinoObject?.Document;
      return rhinoDoc?.Layers[layerIndex];
    }
  }

  internal struct SelectionInfo
  {
    public int Count
    {
      get; private set;
    }
    public ObjectType ObjectType
    {
      get; private set;
    }
    public SelectedObjectClosedOption Closed
    {
      get; private set;
    }
    public string TypeDescription
    {
      get; private set;
    }
    public static SelectionInfo Read(RhinoDoc doc)
    {
      var rc = new SelectionInfo()
      {
        Count = 0,
        ObjectType = ObjectType.None,
        Closed = SelectedObjectClosedOption.Undefined,
        TypeDescription = string.Empty
      };

      if (doc == null)
        return rc;

      using (var sh = new Rhino.Runtime.InteropWrappers.StringHolder())
      {
        uint uintObjectType = 0;
        int closedInfo = -2;
        // The native call returns the count and fills the type, the closed state and the
        // description through the refs and the string holder.
        rc.Count = (int)UnsafeNativeMethods.CRhinoDoc_SelectedObjectInfoPaneData(doc.RuntimeSerialNumber, true, ref uintObjectType, ref closedInfo, /*wch*/sh.NonConstPointer());
        // With a zero count the defaults stay: None, Undefined and an empty description.
        if (rc.Count > 0)
        {
          var objType = (ObjectType) ((int)uintObjectType);
          // A native value that is not a defined enum member becomes None.
          rc.ObjectType = System.Enum.IsDefined(typeof(ObjectType), objType) ?
            objType : ObjectType.None;
          rc.Closed = (SelectedObjectClosedOption) closedInfo;
          rc.TypeDescription = sh.ToString();
        }
      }
      
      return rc;
    }
  }
}
