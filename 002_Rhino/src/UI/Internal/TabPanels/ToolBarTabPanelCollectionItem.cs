/*
 * Presents a toolbar as an item in a tab panel collection. It wraps a ToolBarController, builds
 * its tab icon lazily and asks a lazily created ControlDictionary for the control of a document
 * serial number. It serializes itself as a tool_bar XML element. The sidebar it belongs to is
 * recorded as collection, file and group ids, and is resolved again through TabPanelCollections on
 * every access. Show, hide and closing notices go only to controls the dictionary already has, and
 * the document lifecycle hooks do nothing.
 */
using System;
using System.Xml;
using Eto.Drawing;
using Eto.Forms;
using Rhino.PlugIns;
using Rhino.Runtime;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.TabPanels;

class ToolBarTabPanelCollectionItem : TabPanelCollectionItem, IToolBarTabPanelCollectionItem
{
  /// <summary>
  /// Set once the icon lookup has run, so the lookup is not repeated on each Image access.
  /// </summary>
  bool _iconSearchRun;
  Icon _icon;
  /// <summary>
  /// The theme the cached icon was built for. Image compares it with the current dark mode to
  /// decide whether to rebuild.
  /// </summary>
  bool _iconDarkMode;

  public Guid FileId => ToolBar.FileId;
  public Guid ToolBarId => ToolBar.Id;

  internal ToolBarTabPanelCollectionItem(TabPanelCollection collection, RuiToolBar toolBar, Guid sidebarFile, Guid sidebarId)
    : base(collection)
  {
    // The RUI toolbar is checked before ToolBarsController.ToolBar turns it into the controller
    // this item wraps. This overload leaves SideBarCollectionId as Guid.Empty.
    if (toolBar == null)
      throw new ArgumentNullException(nameof(toolBar));
    SideBarFileId = sidebarFile;
    SideBarId = sidebarId;
    ToolBar = ToolBarsController.ToolBar(toolBar);
  }

  internal ToolBarTabPanelCollectionItem(TabPanelCollection collection, ToolBarController toolBarController, Guid sidebarFile, Guid sidebarId, Guid sidebarCollectionId)
    : base(collection)
  {
    SideBarFileId = sidebarFile;
    SideBarId = sidebarId;
    SideBarCollectionId = sidebarCollectionId;
    ToolBar = toolBarController ?? throw new ArgumentNullException(nameof(toolBarController));
  }

  public override void Dispose()
  {
    // Releases the cached icon and any controls created so far. If Controls is read afterwards, it
    // builds a new dictionary.
    ClearCachedImage();
    _controls?.Dispose();
    _controls = null;
  }

  public override void DockSiteChanged(uint documentRuntimeSerialNumber)
  {
  }

  internal override void Write(RhinoDoc doc, XmlWriter writer)
  {
    writer.WriteStartElement("tool_bar");
    writer.WriteAttributeValue("guid", ToolBar.Id);
    writer.WriteAttributeValue("file", ToolBar.FileId);
    // Empty sidebar ids are left out, so a toolbar outside any sidebar writes only its guid and
    // file attributes.
    if (!SideBarId.IsEmpty())
      writer.WriteAttributeValue("side_bar", SideBarId);

    if (!SideBarFileId.IsEmpty())
      writer.WriteAttributeValue("side_bar_file", SideBarFileId);

    if (!SideBarCollectionId.IsEmpty())
      writer.WriteAttributeValue("side_bar_colletion", SideBarCollectionId);

    writer.WriteEndElement();
  }

  protected override void MovedTo(TabPanelCollection from)
  {
  }

  public override void ClearCachedImage()
  {
    // The search flag is reset only when an icon exists, so the next Image access rebuilds it.
    if (_icon != null)
    {
      _iconSearchRun = false;
      _icon.Dispose();
      _icon = null;
    }
  }

  internal ToolBarController ToolBar { get; }

  /// <summary>
  /// The lookup tries the dock bar id in SideBarCollectionId first, then the file and group ids.
  /// Both properties are recomputed on every access, not cached.
  /// </summary>
  public IToolBarTabPanelCollectionItem SideBarItem => TabPanelCollections.ItemFromDockBarId(SideBarCollectionId) ?? TabPanelCollections.ItemFromGroupId(SideBarFileId, SideBarId);
  public TabPanelCollection SideBarCollection => TabPanelCollections.FromDockBarId(SideBarCollectionId) ?? TabPanelCollections.FromGroupId(SideBarFileId, SideBarId);
  public override Guid Id => ToolBar.Id;

  public override bool EqualsItem(TabPanelCollectionItem otherItem)
  {
    // Two toolbar items match only when they share both the file id and the toolbar id. Items of
    // any other type never match.
    if (otherItem is ToolBarTabPanelCollectionItem tbOtherItem)
      return tbOtherItem.ToolBar.FileId == ToolBar.FileId && otherItem.Id == Id;
    return false;
  }

  public Guid SideBarCollectionId { get; internal set; }
  public Guid SideBarFileId { get; internal set; }
  public Guid SideBarId { get; internal set; }

  /// <summary>
  /// 1033 selects the US English text. The result is null when the toolbar has no text.
  /// </summary>
  public override string EnglishText => ToolBar.Text?.GetText(1033);
  public override string LocalizedText => ToolBar.Text?.Text;

  public override Icon Image
  {
    get
    {
      {
        var dark = HostUtils.RunningInDarkMode;
        // A theme change since the last build discards the cached icon, so it is rebuilt for the
        // current mode.
        if (_iconSearchRun && _iconDarkMode != dark)
          ClearCachedImage();
        if (!_iconSearchRun)
        {
          _iconSearchRun = true;
          _iconDarkMode = dark;
          var size = Drawing.TabIconSize;
          var toolBar = ToolBar;
          // Lookup order: a preview rendered from the toolbar file, then the toolbar's own bitmap
          // id, then the first button's left macro bitmap. Each later step runs only while _icon
          // is still null.
          if (toolBar?.FileController != null)
          {
            var previewImage = new PreviewImage(toolBar);
            _icon = previewImage.CreateImage(toolBar.FileController, size.Width, size.Height, dark);
          }

          if (_icon == null)
            _icon = ImageResources.CreateEtoIcon(ToolBar.BitmapId, size.Width, size.Height, dark);

          // Fall back to the image of the first button's left macro
          if (_icon == null && toolBar != null)
          {
            var item = toolBar.ItemAt(0);
            if (item != null)
            {
              var macro = item.LeftMacro.Macro;
              if (macro != null)
              {
                _icon = ImageResources.CreateEtoIcon(macro.BitmapId, size.Width, size.Height, dark);
                if (_icon == null)
                  _icon = PreviewImage.CreateIcon(toolBar.FileController, macro.BitmapId, size.Width, dark);
              }
            }
          }
        }

        return _icon;
      }
    }
  }

  public override Control Content(uint docSerialNumber, bool poppedUp)
  {
    // Gets the control from the per-document dictionary, creating the dictionary on first use.
    return Controls.Control(docSerialNumber, poppedUp);
  }

  /// <summary>
  /// Uses serial number 0 when there is no active document. Returns null while no dictionary has
  /// been created.
  /// </summary>
  internal ToolBarControl HasControl => _controls?.HasControl(RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0);

  ControlDictionary<ToolBarControl> _controls;
  /// <summary>
  /// The factory lambda ignores the serial number it receives and builds each ToolBarControl from
  /// this item's toolbar, with the same fixed arguments.
  /// </summary>
  ControlDictionary<ToolBarControl> Controls => _controls ?? (_controls = new ControlDictionary<ToolBarControl>((sn) => new ToolBarControl(ToolBar, false, null)));

  public override bool IsPerDocPanel => false;

  public void OnNewDocuement(RhinoDoc doc)
  {
  }

  public override void OnCloseDocument(uint docSerialNumber)
  {
  }

  public void OnActiveDocumentChanged(RhinoDoc doc)
  {
  }

  public override void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
  {
    // The _controls?. access means showing a panel never creates the dictionary here, so an item
    // whose content was never built gets no notice.
    var control = _controls?.HasControl(documentSerialNumber);
    control?.PanelShown(documentSerialNumber, reason);
  }

  public override void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
  {
    var control = _controls?.HasControl(documentSerialNumber);
    control?.PanelHidden(documentSerialNumber, reason);
  }

  public override void PanelClosing(uint documentSerialNumber, bool onCloseDocument, bool disposing)
  {
    var control = _controls?.HasControl(documentSerialNumber);
    // The disposing flag is not passed on to the control.
    control?.PanelClosing(documentSerialNumber, onCloseDocument);
  }

  public override void Help(uint documentSerialNumber)
  {
    RhinoHelp.Show("toolbarmap/file_toolbar.htm");
  }

  public override bool IsToolBar => true;
}
