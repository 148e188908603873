/*
 * Presents an RUI toolbar as a tab-panel item. Its id and both captions come from the toolbar, and
 * its icon is built lazily from the bitmap id. One RuiToolBarControl is created on first request
 * and shared by every document. The side bar group is looked up on each access from the open RUI
 * file by the stored file and group ids. Panel show, hide and close notifications go to that
 * control once it exists.
 */
using System;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.UI.RuiIo;
using Rhino.UI.RuiIo.Controls;

namespace Rhino.UI.TabPanels
{
  class ToolBarTabPanel : ITabPanelCollectionItem //Toolbars shown as panels
  {
    Eto.Drawing.Icon _icon;
    TabPanelCollection Collection { get; }

    internal RuiToolBar ToolBar { get; }
    internal RuiToolBarGroup SideBarGroup
    {
      get
      {
        // Returns null when the file is not open or holds no group with this id. Nothing is
        // cached, so the result follows the file's current state.
        var runiFile = Rhino.UI.RuiIo.RuiFile.GetOpenFile(SideBarFileId);
        if(runiFile is not null)
          if(runiFile.ToolBarGroups.Collection.TryGetValue(SideBarId, out var managedItem))
            return managedItem;
        return null;
      }
    }
    public Guid SideBarFileId { get; }
    public Guid SideBarId { get; }


    internal ToolBarTabPanel(TabPanelCollection collection, RuiToolBar toolBar, Guid sidebarFile, Guid sidebarId)
    {
      Collection = collection;
      SideBarFileId = sidebarFile;
      SideBarId = sidebarId;

      ToolBar = toolBar ?? throw new ArgumentNullException(nameof(toolBar));
    }


    #region TabPanelCollectionItem

    public Guid Id => ToolBar.Id;

    /// <summary>
    /// Both captions use the same toolbar text; there is no separate English string.
    /// </summary>
    public string EnglishText => ToolBar.Text?.Text;

    public string LocalizedText => ToolBar.Text?.Text;

    public Eto.Drawing.Icon Image
    {
      get
      {
        if (_icon is null)
        {
          var iconSize = TabPanels.IconSize;
          // The dark-mode flag is read only when the icon is first built, and the cached icon
          // keeps that look afterwards.
          _icon = ImageResources.CreateEtoIcon(
            ToolBar.BitmapId,
            iconSize.Width,
            iconSize.Height,
            Rhino.Runtime.HostUtils.RunningInDarkMode
          );
        }
        return _icon;
      }
    }

    public void Dispose()
    {
      _icon?.Dispose();
      _icon = null;
    }

    RuiToolBarControl _control;
    /// <summary>
    /// The serial number is ignored, so every document gets the same control.
    /// </summary>
    public Control Content(uint docSerialNumber)
    {
      if (_control is null)
        _control = new RuiToolBarControl(ToolBar);
      return _control;
    }

    /// <summary>
    /// The panel is not per-document, so closing a document leaves the shared control in place.
    /// </summary>
    public bool IsPerDocPanel => false;

    public void OnNewDocuement(RhinoDoc doc) { }

    public void OnCloseDocuement(RhinoDoc doc) { }

    public void OnActiveDocumentChanged(RhinoDoc doc) { }




    #endregion TabPanelCollectionItem

    #region IPanel
    /// <summary>
    /// Before the first Content call there is no control, and these notifications do nothing.
    /// </summary>
    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason) => _control?.PanelShown(documentSerialNumber, reason);

    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason) => _control?.PanelHidden(documentSerialNumber, reason);

    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument) => _control?.PanelClosing(documentSerialNumber, onCloseDocument);

    #endregion IPanel

  }
}
