// Stand-in for the CAD host's panel style flags that a panel class asks of the dock bar hosting it.
namespace Rhino.UI
{
  [System.Flags]
  public enum PanelStyles : long
  {
    Default = 0,
    DrawName = 1L << 0, DrawGripper = 1L << 1, HideSingleTab = 1L << 2, SizeContentToContainer = 1L << 3, AnimateDock = 1L << 4,
    AutoCompleteList = 1L << 5, CanBeAllFloating = 1L << 6, CommandHistory = 1L << 7, CommandIcon = 1L << 8, CommandName = 1L << 9,
    CommandPrompt = 1L << 10, DisableLabelWhenDockedHorizontal = 1L << 11, DisableLabelWhenDockedVertical = 1L << 12,
    DocumentDraggableOut = 1L << 13, DragWindow = 1L << 14, EdgeDockable = 1L << 15, Floatable = 1L << 16, FlyOutDock = 1L << 17,
    GroupFixedOrder = 1L << 18, HideCaptionBar = 1L << 19, HideForRenderPanels = 1L << 20, NameTabWithDocumentTitle = 1L << 21,
    OnlyShowIconOnBottomDockLocation = 1L << 22, OnlyShowIconOnRightDockLocation = 1L << 23, OptionsList = 1L << 24,
    SearchString = 1L << 25, TabsCanBeFloatingFromFile = 1L << 26, VisibleFromFile = 1L << 27, VisualStudio = 1L << 28,
    All = (1L << 29) - 1
  }
}
