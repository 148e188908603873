// Stand-in for the CAD host's thumbnail list display modes of the render development kit.
namespace Rhino.UI.Controls.ThumbnailUI
{
  public enum IRhRdkThumbnailList_Modes
  {
    ModeGrid = 0,
    ModeListviewlist = 1,
    ModeTreeviewlist = 2,
    Icon = 3,
    IconList = 4,
    List = 5,
    Tree = 6,
  THUMBNAIL_GRID = 7,
  THUMBNAIL_LIST = 8,
  }
}
