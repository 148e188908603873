/*
 * Adapts a managed PanelDefinition to the tab panel system's item interface. The item forwards
 * identity, captions and panel type to the definition, builds the panel control on request in
 * Content, and reports show, hide and close events to PanelSystem as native message codes. Its tab
 * icon is built on first request by ManagedTabPanelDefinitionIcon, which prefers an asset resource
 * and falls back to a clone of the definition's System.Drawing icon, and it is released by
 * ClearCachedImage or Dispose.
 */
using System;
using System.Xml;
using Rhino.FileIO;
using Rhino.PlugIns;
using Rhino.Runtime;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  internal class ManagedTabPanelCollectionItem : TabPanelCollectionItem
  {
    /// <summary>
    /// A null definition throws ArgumentNullException, so later members can dereference Definition
    /// directly.
    /// </summary>
    internal ManagedTabPanelCollectionItem(TabPanelCollection collection, PanelDefinition defenition) : base(collection)
    {
      Definition = defenition ?? throw new ArgumentNullException(nameof(defenition));
    }

    public override void Dispose()
    {
      ClearCachedImage();
    }

    /// <summary>
    /// The instance is found by this item's RuntimeId in the document's containers; a missing
    /// instance or a panel object that does not implement ITabPanelDockSiteChanged is skipped.
    /// </summary>
    public override void DockSiteChanged(uint documentRuntimeSerialNumber)
    {
      if (Definition.Containers(documentRuntimeSerialNumber).Instance(RuntimeId)?.PanelObject is ITabPanelDockSiteChanged containerPlacementCallback)
        containerPlacementCallback.DockSiteChanged(Collection.State(documentRuntimeSerialNumber).DockLocation);
    }

    /// <summary>
    /// Writes one empty panel element; localized_name is added only when it differs ordinally from
    /// the English caption, so identical captions produce just a name attribute.
    /// </summary>
    internal override void Write(Rhino.RhinoDoc doc, XmlWriter writer)
    {
      writer.WriteStartElement("panel");
      writer.WriteAttributeValue("guid", Definition.Id);
      //   At 2.4-SR5, we decided to live with the previous RUI 
      //   reading/writing code that used attributes instead of 
      //   elements.  The problem occurs when these files are
      //   shared on a network. English speaking people see
      //   the English name and non English speaking people
      //   see the localized name. Often the operating system 
      //   user preferences are set to get localized if 
      //   possible. It is import that the localized names get
      //   displayed for that case. Moral: We are now saving
      //   the plug_in guid because we want the "English" panel
      //   name to be identical for all users.
      writer.WriteAttributeValue("plug_in", Definition.PlugInId, true);
      writer.WriteAttributeStringIfNotEmpty("name", Definition.EnglishCaption);
      if (!string.Equals(Definition.EnglishCaption, Definition.LocalCaption, StringComparison.Ordinal))
        writer.WriteAttributeStringIfNotEmpty("localized_name", Definition.LocalCaption);
      writer.WriteEndElement(); // panel
    }

    protected override void MovedTo(TabPanelCollection from) { }

    ManagedTabPanelDefinitionIcon _managedIcon;
    public override void ClearCachedImage()
    {
      _managedIcon?.Dispose();
      _managedIcon = null;
    }

    PanelDefinition Definition { get; }
    public override Guid Id => Definition.Id;

    /// <summary>
    /// Equality is by type and Id only, so two items for the same definition compare equal whatever
    /// their runtime ids.
    /// </summary>
    public override bool EqualsItem(TabPanelCollectionItem otherItem) =>
      otherItem != null && otherItem is ManagedTabPanelCollectionItem && otherItem.Id == Id;

    public override string EnglishText => Definition.EnglishCaption;
    public override string LocalizedText => Definition.LocalCaption;

    public override Eto.Drawing.Icon Image
    {
      get
      {
        // The icon object is built once and kept until ClearCachedImage; if its construction
        // failed it still exists with a null Image, so no retry happens until it is cleared.
        if (null == _managedIcon)
          _managedIcon = new ManagedTabPanelDefinitionIcon(Definition);

        return _managedIcon?.Image;
      }
    }

    public override Eto.Forms.Control Content(uint docSerialNumber, bool poppedUp)
    {
      // Per-document panels return no content when the serial number does not resolve to an open
      // document.
      if (PanelType.PerDoc == Definition.PanelType)
      {
        RhinoDoc doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
        if (null == doc)
          return null;
      }

      var containers = Definition.Containers(docSerialNumber);
      using (var c = new SloppyFpuCall())
      {
        var instance = containers.FindOrCreateInstance(RuntimeId, Definition, docSerialNumber, false);
        // The style comes from a RhinoPanelStyle attribute on the panel object's class and is
        // cached for PanelStyle; when absent, the previous value is kept.
        if (TryGetPanelStyle(instance.PanelObject, out var style))
          _panelStyle = style;

        // An existing Eto host is reused; otherwise the panel object is converted by the platform
        // service and stored on the instance so later calls reuse it.
        if (!(instance.Host is Eto.Forms.Control host))
          instance.Host = host = Runtime.PlatformServiceProvider.Service.ToEtoControl(instance.PanelObject);
        host.UseRhinoStyle();
        return host;
      }
    }

    /// <summary>
    /// Only attributes declared on the type itself are considered (inherit is false), and the first
    /// RhinoPanelStyle wins. Any reflection exception is swallowed and reported as no style.
    /// </summary>
    private bool TryGetPanelStyle(object panelObject, out PanelStyles style)
    {
      try
      {
        var attributes = panelObject?.GetType()
          .GetCustomAttributes(typeof(RhinoPanelStyle), false);
        if (attributes != null && attributes.Length > 0)
        {
          foreach (var attribute in attributes)
          {
            var aa = attribute as RhinoPanelStyle;
            if (aa != null)
            {
              style = aa.PanelStyle;
              return true;
            }
          }
        }
      }
      catch 
      {
      }

      style = default(PanelStyles);
      return false;
    }

    private PanelStyles _panelStyle;
    public override PanelStyles PanelStyle => _panelStyle;

    public override bool IsPerDocPanel => Definition?.PanelType == PanelType.PerDoc;

    /// <summary>
    /// Per-document panels, and every panel on Windows while the application is closing, ask for
    /// their contents to be deleted; the rest keep their UI elements.
    /// </summary>
    public override void OnCloseDocument(uint docSerialNumber)
    {
      // When PanelType.PerDoc panels are open then the
      // document is closing, send a message that the panel is
      // getting closed...
      //
      // Trying to get panels that are dependent on a specific
      // document to also close (but not get deleted) when the
      // document closes...
      if (PanelType.PerDoc == Definition.PanelType || (HostUtils.RunningOnWindows && RhinoApp.IsClosing))
        PanelSystem.OnShowPanelCallback(Id, RuntimeId, docSerialNumber, (uint)UnsafeNativeMethods.RhCmnPanelShowMessage.PanelClosingDeleteContents);
      else
        PanelSystem.OnShowPanelCallback(Id, RuntimeId, docSerialNumber,
          (uint)UnsafeNativeMethods.RhCmnPanelShowMessage.PanelClosingKeepUiElements);
    }

    public override void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
    {
      PanelSystem.OnShowPanelCallback(Id, RuntimeId, documentSerialNumber, (uint)UnsafeNativeMethods.RhCmnPanelShowMessage.PanelShown);
    }

    public override void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
    {
      PanelSystem.OnShowPanelCallback(Id, RuntimeId, documentSerialNumber, (uint)UnsafeNativeMethods.RhCmnPanelShowMessage.PanelHidden);
    }

    public override void PanelClosing(uint documentSerialNumber, bool onCloseDocument, bool disposing)
    {
      // Closing the document while disposing deletes contents on close; closing the document alone
      // keeps UI elements; disposing alone deletes contents; neither is reported as hidden.
      UnsafeNativeMethods.RhCmnPanelShowMessage messageCode;
      if (onCloseDocument && disposing)
        messageCode = UnsafeNativeMethods.RhCmnPanelShowMessage.PanelCloseAndDocCloseDeleteContents;
      else if (onCloseDocument)
        messageCode = UnsafeNativeMethods.RhCmnPanelShowMessage.PanelClosingKeepUiElements;
      else if (disposing)
        messageCode = UnsafeNativeMethods.RhCmnPanelShowMessage.PanelClosingDeleteContents;
      else
        messageCode = UnsafeNativeMethods.RhCmnPanelShowMessage.PanelHidden;
      PanelSystem.OnShowPanelCallback(Id, RuntimeId, documentSerialNumber, (uint)messageCode);
    }

    /// <summary>
    /// HelpUrl is taken from the host when it implements IHelp, else from the panel object; a
    /// missing container or instance, no IHelp, or a blank url falls through to the default topic.
    /// </summary>
    public override void Help(uint documentSerialNumber)
    {
      var container = Definition.Containers(documentSerialNumber);
      if (container != null)
      {
        var instance = container.Instance(RuntimeId);
        if (instance != null)
        {
          if (!(instance.Host is IHelp help))
            help = instance.PanelObject as IHelp;
          if (help != null)
          {
            string url = help.HelpUrl;
            if (!string.IsNullOrWhiteSpace(url))
            {
              RhinoHelp.Show(url);
              return;
            }
          }
        }
      }
      // Display the default help topic about container panels
      RhinoHelp.Show("toolbarsandmenus/customize_containers.htm");
    }

    public override bool IsToolBar => false;
  }

  class ManagedTabPanelDefinitionIcon : IDisposable
  {
    /// <summary>
    /// Looks the resource up in IconAssembly, or this class's assembly when that is null, at tab
    /// icon size and in the dark-mode variant when dark mode is on. If that yields nothing, the
    /// definition's icon is cloned and converted, and only that clone and its converted icon are
    /// disposed here. Any exception is logged and leaves no icon.
    /// </summary>
    public ManagedTabPanelDefinitionIcon(PanelDefinition definition)
    {
      try
      {
        var size = Drawing.TabIconSize;
        if (!string.IsNullOrEmpty(definition.IconResourceId))
        {
          _icon = Rhino.Resources.Assets.Get(definition.IconAssembly ?? GetType().Assembly)
            .Eto.Icons.TryGet(definition.IconResourceId, new Eto.Drawing.Size(size.Width, size.Height), Rhino.Runtime.HostUtils.RunningInDarkMode);
        }
        if (_icon == null)
        {
          _systemIconToDispose = definition?.Icon?.Clone() as System.Drawing.Icon;
          _icon = _iconToDispose = _systemIconToDispose?.ToEto();
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
        _icon = _iconToDispose = null;
        _systemIconToDispose = null;
      }
    }

    Eto.Drawing.Icon _icon;
    Eto.Drawing.Icon _iconToDispose;
    System.Drawing.Icon _systemIconToDispose;

    public Eto.Drawing.Icon Image => _icon;


    /// <summary>
    /// References are cleared after disposing, so Image then returns null and a second Dispose does
    /// nothing.
    /// </summary>
    public void Dispose()
    {
      _iconToDispose?.Dispose();
      _systemIconToDispose?.Dispose();

      _icon = _iconToDispose = null;
      _systemIconToDispose = null;
    }
  }
}
