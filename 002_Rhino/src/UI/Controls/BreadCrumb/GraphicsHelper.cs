/*
 * Measures the size a string takes in a given font, drawing on a throwaway 1x1 bitmap that is
 * disposed afterwards.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls.BreadCrumb
{
  public static class GraphicsHelper
  {
    public static SizeF MeasureString(string s, Font font)
    {
      using (var image = new Bitmap(1,1, PixelFormat.Format32bppRgba))
      using (var graphics = new Graphics(image))
      {
        return  graphics.MeasureString(font, s);
      }
    }
  }
}
