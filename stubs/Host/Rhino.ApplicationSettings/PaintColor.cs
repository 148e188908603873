// Stand-in for the CAD host's paint colours of the interface.
namespace Rhino.ApplicationSettings
{
  public enum PaintColor
  {
    NormalStart = 0, NormalEnd = 1, NormalBorder = 2, HotStart = 3, HotEnd = 4, HotBorder = 5, PressedStart = 6, PressedEnd = 7,
    PressedBorder = 8, TextEnabled = 9, TextDisabled = 10, MouseOverControlStart = 11, MouseOverControlEnd = 12,
    MouseOverControlBorder = 13, ActiveCaption = 14, InactiveCaption = 15, PanelBackground = 16, ActiveViewportTitle = 17,
    InactiveViewportTitle = 18, PanelsGeneralBackground = 19, ButtonFace = 19, ButtonText = 20, EditBoxModified = 21,
    TreeViewText = 22, TreeViewDisabledText = 23, FrameSelectionBoxPreview = 24, Element = 25, FloatingCaption = 26, Background = 27, Base = 28, Edge = 29, FrameBackground = 30, HighlightBackground = 31, ListBackground = 32, PanelControl = 33, PanelControlText = 34, TabSelectedColor = 35, TabUnselectedColor = 36, TextBox = 37, ToolTipBackground = 38, ToolbarFaceLighter = 39, UIDockBarTabBorderLine = 40, UIText = 41,
    RUINewItem = 42, EditMenuPopUpBackground = 43, ActiveEditorControlBack = 44
  }
}
