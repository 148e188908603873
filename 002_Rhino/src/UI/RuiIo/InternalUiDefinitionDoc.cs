using Rhino.Runtime.InteropWrappers;

namespace Rhino.UI.RuiIo
{
  /// <summary>
  /// Used to specify where to dock a toolbar or tabpanel by deafult.
  /// </summary>
  enum DockLocation
  {
    ///<summary>Dock to top of main window.</summary>
    top = 0,
    ///<summary>Dock to left side of main window.</summary>
    left = 1,
    ///<summary>Dock to right side of main window.</summary>
    right = 2,
    ///<summary>Dock to bottom of main window.</summary>
    bottom = 3,
  }

  /// <summary>
  /// Values after Normal are implied by declaration order, so reordering the members changes their
  /// numbers.
  /// </summary>
  enum MenuItemType
  {
    /// <summary>No type read; the type attribute is not written.</summary>
    Invalid = -1,

    /// <summary>Standard menu item.</summary>
    Normal = 0,

    /// <summary>A separator</summary>
    Separator,

    /// <summary>A menu item that can be checked.</summary>
    Check,

    /// <summary>A menu item that can be part of a set of radio buttons.
    /// Modified - a section of Radio type items n the WPF app must have unique names
    /// </summary>
    Radio,
  }

  enum ToolbarItemButtonType
  {
    Bitmap = 0,
    Separator = 1,
    Sticky = 2,
    ComboBox = 3
  }

  // Rhino::UI::LinkStyle
  enum ToolbarItemLinkStyle
  {
    /// <summary>
    /// The values do not follow declaration order, with FloatToTop = 0 and Normal = 1. Keep the
    /// explicit values as they are.
    /// </summary>
    Unlinked = -1,
    Normal = 1,
    FloatToTop = 0
  }

  // Rhino::UI::ItemDisplayStyle
  enum ItemDisplayStyle
  {
    /// <summary>
    /// Uses the same numbering as TabControlDisplayStyle.
    /// </summary>
    None = -1,
    Bitmap = 0,
    Text = 1,
    BitmapAndText = 2
  }
}
