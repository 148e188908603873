using System;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  [Flags]
  /// <summary>
  /// The popup menu items that can be displayed when you click-hold on the gumball dragger
  /// </summary>
  enum GUMBALL_POPUP_MENU_ITEM : uint
  {
    /// <summary>
    /// Every item is one bit, so a menu is described by combining the items it shows.
    /// </summary>
    gb_menu_nothing = 0x0000,
    gb_menu_relocate = 0x0001,
    gb_menu_autogumballon = 0x0002,
    gb_menu_autogumballoff = 0x0004,
    gb_menu_snappyon = 0x0008,
    gb_menu_snappyoff = 0x0010,
    gb_menu_settingscmd = 0x0020,
    gb_menu_reset = 0x0040,
    gb_rotate_view_around_autogumball = 0x0080,
    gb_menu_align_to_object = 0x0100,
    gb_menu_align_to_cplane = 0x0200,
    gb_menu_align_to_world = 0x0400,
    gb_menu_drag_ratio = 0x0800,
    gb_menu_drag_ratio_popup = 0x1000,
    gb_menu_autoreset = 0x2000,
    gb_menu_enter = 0x4000,
    gb_menu_align_to_view = 0x8000,
    /// <summary>
    /// Values above 0xFFFF need more than 16 bits, so the underlying type must stay uint.
    /// </summary>
    gb_extrude_merge_faces = 0x10000,
    gb_menu_align_to_control_polygon = 0x20000, //when in curve extrude mode, align to the plane of the control polygon
    gb_menu_repeat_command = 0x40000, // the menu offers the last command line again (the next free bit)
    /// <summary>
    /// Everything sets all 32 bits, including bits with no item defined.
    /// </summary>
    gb_menu_everything = 0xffffffff,
  }
}
