/*
 * Tab settings for toolbars: layout lock, single-tab hiding, sizes, display styles for each dock
 * state, and tab orientations for vertical, horizontal and floating bars.
 */
namespace Rhino.UI.Internal.TabPanels;

interface IToolbarTabSettings : IToolbarSetting
{
  bool LockLayout { get; set; }
  bool HideSingleTabWhenDocked { get; set; }

  /// <summary>
  /// TabHeight has no setter here, unlike TabIconSize.
  /// </summary>
  int TabHeight { get; }
  int TabIconSize { get; set; }

  TabDisplayStyle FloatingTabStyle { get; set; }
  TabDisplayStyle DockedTopBottomTabStyle { get; set; }
  TabDisplayStyle DockedSideTabStyle { get; set; }

  int TabRadius { get; set; }
  int TabExtraSpacing { get; set; }
  int MaxTabWidth { get; set; }

  ToolbarTabOrientation Vertical { get; set; }
  ToolbarTabOrientation Horizontal { get; set; }
  ToolbarTabOrientation Floating { get; set; }
}
