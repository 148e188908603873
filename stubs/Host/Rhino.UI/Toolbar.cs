// Stand-in for the CAD host's toolbar settings (the size toolbar bitmaps are drawn at).
namespace Rhino.UI
{
  public static class Toolbar
  {
    public static System.Drawing.Size BitmapSize { get; set; } = new System.Drawing.Size(24, 24);
  }
}
