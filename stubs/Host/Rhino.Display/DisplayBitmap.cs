// Stand-in for the CAD host's display bitmap.
namespace Rhino.Display
{
  public class DisplayBitmap : System.IDisposable
  {
    public DisplayBitmap(System.Drawing.Bitmap bitmap) { Size = bitmap?.Size ?? System.Drawing.Size.Empty; }
    public System.Drawing.Size Size { get; }
    public void Dispose() { }
  }
}
