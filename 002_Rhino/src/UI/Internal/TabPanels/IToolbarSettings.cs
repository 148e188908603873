/*
 * Groups toolbar settings into tabs, buttons, style, tooltips, accessibility and windows.
 */
namespace Rhino.UI.Internal.TabPanels;

interface IToolbarSettings
{
  IToolbarTabSettings Tabs { get; }
  ToolbarButtonSettings Buttons { get; }
  ToolbarStyleSettings Style { get; }
  ToolbarToolTipSettings ToolTips { get; }
  ToolbarAccessibilitySettings Accessibility { get; }
  ToolbarWindowSettings Windows { get; }
}
