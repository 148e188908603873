namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// Command ids of the size a native toolbar hook asks for or sets (CRhToolbarHooks.SizeHook).
  /// </summary>
  internal enum ToolBarSizeCommands
  {
    ScaledTabIconButtonSize = 0,
    ScaledTabIconSize = 1,
    ScaledToolBarButtonSize = 2,
    GetToolBarImageSize = 3,
    SetToolBarImageSize = 4
  }
}
