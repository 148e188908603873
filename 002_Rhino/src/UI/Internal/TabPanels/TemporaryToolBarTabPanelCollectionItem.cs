/*
 * Holds, in an immutable record, the ids of a toolbar, its file, and the sidebar file, group and
 * collection it belongs to, and exposes them through IToolBarTabPanelCollectionItem without a live
 * toolbar controller. Because it is a record, two instances compare equal when all their fields
 * match.
 */
using System;

namespace Rhino.UI.Internal.TabPanels;

record TemporaryToolBarTabPanelCollectionItem : IToolBarTabPanelCollectionItem
{
  readonly Guid _toolbarId;
  readonly Guid _sidebarCollectionId;
  readonly Guid _sidebarFileId;
  readonly Guid _sidebarId;
  readonly Guid _docDependentToolbarId;
  readonly Guid _fileId;
  readonly IToolBarTabPanelCollectionItem _sidebarItem;
  readonly TabPanelCollection _sidebarCollection;

  public TemporaryToolBarTabPanelCollectionItem(Guid fileId, Guid toolbarId, Guid sidebarFileId, Guid sidebarId, Guid sidebarCollectionId)
  {
    _toolbarId = toolbarId;
    // The same toolbar id feeds both Id and ToolBarId.
    _docDependentToolbarId = toolbarId;
    _fileId = fileId;
    _sidebarCollectionId = sidebarCollectionId;
    _sidebarFileId = sidebarFileId;
    _sidebarId = sidebarId;
  }

  public Guid Id => _toolbarId;

  public Guid SideBarCollectionId => _sidebarCollectionId;

  public Guid SideBarFileId => _sidebarFileId;

  public Guid SideBarId => _sidebarId;

  public Guid ToolBarId => _docDependentToolbarId;

  public Guid FileId => _fileId;

  public IToolBarTabPanelCollectionItem SideBarItem => _sidebarItem;

  public TabPanelCollection SideBarCollection => _sidebarCollection;
}
