// Stand-in for the CAD host's native window interface.
namespace Rhino.UI
{
  public interface IWindow
  {
    string LocalCaption { get; }
    string EnglishCaption { get; }
    void Move(System.Drawing.Rectangle pos, bool bRepaint, bool bRepaintBorder);
    bool Shown { get; set; }
    bool Enabled { get; set; }
    System.IntPtr WindowPtr { get; }
    System.IntPtr Parent { set; }
    bool Created { get; }
  }
}
