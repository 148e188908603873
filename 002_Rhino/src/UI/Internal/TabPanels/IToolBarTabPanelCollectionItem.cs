/*
 * Collection item linking its own Id to side bar, toolbar and file Ids, plus the side bar item and
 * its collection.
 */
using System;

namespace Rhino.UI.Internal.TabPanels;

interface IToolBarTabPanelCollectionItem
{
  Guid Id { get; }

  Guid SideBarCollectionId { get; }
  Guid SideBarFileId { get; }
  Guid SideBarId { get; }

  Guid ToolBarId { get; }
  Guid FileId { get; }

  IToolBarTabPanelCollectionItem SideBarItem { get; }
  TabPanelCollection SideBarCollection { get; }
}
