using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;

#pragma warning disable 1591

namespace Rhino.UI.Internal
{
  /// <summary>
  /// Centres a window on a screen point, then clamps it into the working area of the screen under
  /// that point.
  /// </summary>
  internal static class MarkupDialogPlacement
  {
    public static void CenterOn(Window window, System.Drawing.Point point)
    {
      var mousePosition = HostUtils.RunningOnWindows ? point.ToEtoScreen() : new PointF(point.X, point.Y);

      Size dialogSize = window.Size;
      float x = mousePosition.X - (dialogSize.Width / 2);
      float y = mousePosition.Y - (dialogSize.Height / 2);

      // Stay on screen
      Screen screen = Screen.FromPoint(mousePosition);
      if (screen != null)
      {
        RectangleF workingArea = screen.WorkingArea;
        // Example: with a working area of 0–1920, a width of 325 and a point at x 1900, x goes
        // from 1737.5 to 1595. Because Max is applied last, a window wider than the area aligns to
        // its left edge.
        x = Math.Max(workingArea.Left, Math.Min(x, workingArea.Right - dialogSize.Width));
        y = Math.Max(workingArea.Top, Math.Min(y, workingArea.Bottom - dialogSize.Height));
      }

      window.Location = new Point((int)x, (int)y);
    }
  }
}
