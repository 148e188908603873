/*
 * One menu entry: a command bound to a macro id, or a separator. The entry also carries its
 * enabled state, checked state and plug-in load flags. The macro is resolved on demand through the
 * parent menu's file.
 */
using System;

namespace Rhino.UI.Internal.RuiIo
{
  internal sealed class RuiMenuItem : RuiMenuObject
  {
    public static class Key
    {
      public const string Macro = "macro_id";
      public const string ItemType = "item_type";
      public const string Enabled = "enabled";
      public const string Checked = "checked";
      public const string DemandLoadUpdatePlugIn = "DemandLoadUpdatePlugIn";
      public const string MacroLibraryId = "macro_lib_id";
    }

    public RuiMenuItem(RuiMenu parentMenu) : base(parentMenu) { }
    public RuiMenuItem(RuiMenu parentMenu, Guid id) : base(parentMenu) { Id = id; }

    public Guid MacroId { get; set; }

    public Guid MacroLibraryId { get; set; }

    public MenuItemType ItemType { get; set; }

    public bool IsSeparator => ItemType == MenuItemType.Separator;
    public bool Enabled { get; set; } = true;
    public bool Checked { get; set; }
    /// <summary>
    /// Needs a non-null ParentMenu, because it reads ParentMenu.File.
    /// </summary>
    public RuiFile File => ParentMenu.File;
    /// <summary>
    /// Looks the macro up in the file's macro table on each access. It returns null when the file
    /// is null or MacroId is not in the table.
    /// </summary>
    public RuiMacro Macro => File?.Macros.GetItem(MacroId);

    public bool DemandLoadUpdatePlugIn { get; set; }

    /// <summary>
    /// Separators have no text, so the item type name is shown in their place.
    /// </summary>
    public override string ToString() => ItemType == MenuItemType.Separator ? ItemType.ToString() : base.ToString();
  }
}
