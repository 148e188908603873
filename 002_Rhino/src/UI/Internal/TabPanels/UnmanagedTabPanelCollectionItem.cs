/*
 * Adapts a TabPanelDefinition, whose panel instances are reached through native pointers, as an
 * item in a tab panel collection. Most operations find the instance through Definition.Containers
 * for a document serial number and Instance(RuntimeId), then pass its PointerToPanel to an
 * UnsafeNativeMethods call, and they skip the call when no instance exists. Content finds or
 * creates the instance. Per-document panels are tied to a document: Content refuses serial numbers
 * with no document, and OnCloseDocument destroys the native panel. Captions, icon and id come
 * straight from the definition, and the item serializes as a panel XML element.
 */
using System;
using System.Xml;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels;

class UnmanagedTabPanelCollectionItem : TabPanelCollectionItem
{
  internal UnmanagedTabPanelCollectionItem(TabPanelCollection collection, TabPanelDefinition defenition)
    : base(collection)
  {
    // A null definition throws at construction, so members can dereference Definition without
    // checks.
    Definition = defenition ?? throw new ArgumentNullException(nameof(defenition));
  }

  public override void DockSiteChanged(uint documentRuntimeSerialNumber)
  {
    var containers = Definition.Containers(documentRuntimeSerialNumber);
    var instance = containers.Instance(RuntimeId);
    // Sends the native panel its new dock location, taken from the collection's state for that
    // document.
    if (instance != null)
      global::UnsafeNativeMethods.RhinoPanels_OnDockBarPositionChanged(instance.PointerToPanel, (uint)Collection.State(documentRuntimeSerialNumber).DockLocation);
  }

  public override void Dispose()
  {
    // no-op
  }

  internal override void Write(RhinoDoc doc, XmlWriter writer)
  {
    writer.WriteStartElement("panel");
    writer.WriteAttributeValue("guid", Definition.Id);
    writer.WriteAttributeValue("plug_in", Definition.PlugInId, true);
    writer.WriteAttributeStringIfNotEmpty("name", Definition.EnglishCaption);

    // localized_name is written only when the captions differ by ordinal comparison, so matching
    // captions are stored once.
    if (!string.Equals(Definition.EnglishCaption, Definition.LocalCaption, StringComparison.Ordinal))
      writer.WriteAttributeStringIfNotEmpty("localized_name", Definition.LocalCaption);
    writer.WriteEndElement();
  }

  protected override void MovedTo(TabPanelCollection from)
  {
  }

  internal TabPanelDefinition Definition { get; }
  public override Guid Id => Definition.Id;

  public override bool EqualsItem(TabPanelCollectionItem otherItem)
  {
    // Items match by Id only among unmanaged items. A null or an item of another type never
    // matches.
    return otherItem is not null and UnmanagedTabPanelCollectionItem && otherItem.Id == Id;
  }

  public override string EnglishText => Definition.EnglishCaption;
  public override string LocalizedText => Definition.LocalCaption;

  public override Icon Image => Definition.Icon;

  public override void ClearCachedImage()
  {
    // no-op
  }

  public override Control Content(uint docSerialNumber, bool poppedUp)
  {
    // A per-document panel needs a live document. If the serial number names none, null is
    // returned and no instance is created.
    if (Definition.PanelType == PanelType.PerDoc)
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
      if (doc == null)
        return null;
    }

    var containers = Definition.Containers(docSerialNumber);
    // Instance creation runs inside a SloppyFpuCall scope. The using block disposes that scope
    // even if creation throws.
    using (new SloppyFpuCall())
    {
      // The result is null when no instance could be found or created.
      return containers.FindOrCreateInstance(RuntimeId, Definition, docSerialNumber)?.Control;
    }
  }

  public override bool IsPerDocPanel => Definition?.PanelType == PanelType.PerDoc;

  public override void OnCloseDocument(uint docSerialNumber)
  {
    // Only per-document panels are destroyed here. Other panel types are left alone.
    if (PanelType.PerDoc == Definition.PanelType)
    {
      var containers = Definition.Containers(docSerialNumber);
      var instance = containers.Instance(RuntimeId);
      if (instance != null)
        global::UnsafeNativeMethods.RhinoPanels_Destroy(instance.PointerToPanel);
    }
  }

  public override void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
  {
    // On macOS, show notices are dropped entirely while the app is closing, and the native panel
    // is not told.
    if (RhinoApp.IsClosing && HostUtils.RunningOnOSX)
      return;

    // When PanelShown is called while RhinoApp.IsClosing is true, we don't want
    // to call RefreshFromFactory because a new Eto control will be created that
    // will never be closed and cause the app to not close properly. The
    // PanelClosed will never fire because the app will actually close before
    // the new window is opened and before the user ever gets a chance to close
    // it.
    if (!RhinoApp.IsClosing)
    {
      // When RefreshFromFactory returns true, the owning collection is asked to update its tab
      // control.
      if (Definition.RefreshFromFactory())
        Collection?.OnUpdateTabControl();
    }
    var containers = Definition.Containers(documentSerialNumber);
    var instance = containers.Instance(RuntimeId);
    if (instance != null)
      global::UnsafeNativeMethods.RhinoPanels_OnShowManagedPanel(instance.PointerToPanel, true, Collection.DockBarId);
  }

  public override void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
  {
    if (RhinoApp.IsClosing && HostUtils.RunningOnOSX)
      return;

    var containers = Definition.Containers(documentSerialNumber);
    var instance = containers.Instance(RuntimeId);
    if (instance != null)
      global::UnsafeNativeMethods.RhinoPanels_OnShowManagedPanel(instance.PointerToPanel, false, Collection.DockBarId);
  }

  public override void PanelClosing(uint documentSerialNumber, bool onCloseDocument, bool disposing)
  {
  }

  internal bool OnDockContextStartDrag(bool start)
  {
    // The docking and tracking hooks below use the collection's own document serial number rather
    // than one passed in.
    var containers = Definition.Containers(Collection.DocumentRuntimeSerialNumber);
    var instance = containers.Instance(RuntimeId);
    // With no instance the drag is allowed by returning true. Otherwise the native panel decides.
    return instance == null || global::UnsafeNativeMethods.RhinoPanels_OnDockContextStartDrag(instance.PointerToPanel, start);
  }

  internal void OnToggleDocking(bool start)
  {
    var containers = Definition.Containers(Collection.DocumentRuntimeSerialNumber);
    var instance = containers.Instance(RuntimeId);
    if (instance != null)
      global::UnsafeNativeMethods.RhinoPanels_OnToggleDocking(instance.PointerToPanel, start);
  }

  internal void OnStartTracking(bool doneTracking)
  {
    var containers = Definition.Containers(Collection.DocumentRuntimeSerialNumber);
    var instance = containers.Instance(RuntimeId);
    if (instance != null)
      global::UnsafeNativeMethods.RhinoPanels_OnStartTracking(instance.PointerToPanel, doneTracking);
  }

  internal void OnShowDockBar(uint showArgs)
  {
    var containers = Definition.Containers(Collection.DocumentRuntimeSerialNumber);
    var instance = containers.Instance(RuntimeId);
    // showArgs is passed through unchanged to the native panel.
    if (instance != null)
      global::UnsafeNativeMethods.RhinoPanels_OnShowDockBar(instance.PointerToPanel, showArgs);
  }

  public override void Help(uint documentSerialNumber)
  {
    var containers = Definition.Containers(documentSerialNumber);
    // Help from the native panel is shown when an instance exists. Otherwise a general help page
    // opens.
    if (containers != null)
    {
      var instance = containers.Instance(RuntimeId);
      if (instance != null)
      {
        global::UnsafeNativeMethods.CRhinoUiPanel_Help(instance.PointerToPanel);
        return;
      }
    }
    RhinoHelp.Show("information/welcome_to_rhinoceros.htm");
  }

  public override bool IsToolBar => false;
}
