namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// Command ids of the action a native toolbar hook asks for (CRhToolbarHooks.VoidHook).
  /// </summary>
  internal enum ToolBarVoidCommands
  {
    ShowSidebarPanel = 0,
    RegenerateToolBars = 1
  }
}
