/*
 * Read-only contracts for a legacy RUI file. A file exposes its source, alias, loading assembly,
 * identifiers and version, plus collections of toolbars, toolbar groups, macros, menus, bitmaps
 * and icons. ILegacyGuid gives an Id whose setter is internal.
 */
using System;
using System.Reflection;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy;

interface ILegacyGuid {
  Guid Id { get; internal set; }
}

interface IRuiFile {
  string Source { get; }
  string Alias { get; }
  Assembly Assembly { get; }
  bool IsFromPlugIn { get; }

  Guid Id { get; }

  Guid NewId { get; }
  Version Version { get; }

  Guid SideBar {
    get;
  }

  Guid PlugInId {
    get;
  }

  IRuiToolBarCollection ToolBars {
    get;
  }

  IRuiToolBarGroupCollection ToolBarGroups {
    get;
  }

  IRuiMacroCollection Macros {
    get;
  }

  IRuiMenuCollection Menus {
    get;
  }

  /// <summary>
  /// ExtendMenus uses the same collection contract as Menus.
  /// </summary>
  IRuiMenuCollection ExtendMenus {
    get;
  }

  IRuiBitmapCollections Bitmaps {
    get;
  }

  IRuiVectorImageCollection Icons {
    get;
  }
}

interface IRuiMenuCollection {
  Guid Id { get; }
  bool ExtendRhinoMenus { get; }
}
