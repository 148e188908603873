using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels;

/// <summary>
/// Every colour is read from the current theme on each access, so changing the theme needs no cache
/// reset.
/// </summary>
internal static class TabPanelColors
{
  // Background colors for tabs popup/side bar
  public static Color BackgroundColor
    => ThemeSettings.Content.Background;

  // Text colors
  public static Color TextColor(bool enabled)
    => enabled
      ? ThemeSettings.Content.Text.Enabled
      : ThemeSettings.Content.Text.Disabled;

  // Background colors
  public static Color FrameBackgroundColor
    => ThemeSettings.Frame.Background;

  // Edges
  public static Color EdgeColor
    => ThemeSettings.Frame.Edge;

  // Background color when hovering on an item
  public static Color HotBackgroundColor
    => ThemeSettings.Content.Button.EnabledHover.Background;

  // Background color when an item is pressed
  public static Color PressedBackgroundColor
    => ThemeSettings.Content.Button.Checked.Background;

  // Gripper color
  public static Color GripperDotColor
    => ThemeSettings.Frame.GripperDot;

  // Popup window caption bar color
  public static Color PopUpCaptionColor
    => ThemeSettings.Frame.Edge;
}
