// Stand-in for the CAD host's why a panel is shown.
namespace Rhino.UI
{
  public enum ShowPanelReason { Show = 0, ShowAndActivate = 1, Activate = 2, Hide = 3, Closing = 4, DockBarSelectionChanged = 5, DocumentChange = 6, HideTab = 7, Moved = 8, Restored = 9, SelectedTab = 10 }
}
