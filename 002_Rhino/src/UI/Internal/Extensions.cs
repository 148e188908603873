/*
 * Extension and helper methods for window placement and drag previews. TryGetOnScreen pushes a
 * control's bounds back inside a screen's working area, adding the edge padding from the shared
 * toolbar settings. TryGetPreview renders an interactive flex control into a new bitmap.
 */
namespace Rhino.UI.Internal
{
  using System;

  using Eto.Drawing;
  using Eto.Forms;

  using Rhino.UI.Internal.TabPanels;
  using Rhino.UI.Internal.TabPanels.Flex;

  internal static class WindowExtensions
  {
    private static IToolbarSettings TS => ToolbarSettings.Instance;

    /// <summary>
    /// Uses the screen that contains the control's top-left corner. The overload below falls back
    /// to the primary screen when that lookup yields null.
    /// </summary>
    public static bool TryGetOnScreen(this Control control, out RectangleF bounds)
    {
      return control.TryGetOnScreen(Screen.FromPoint(control.Bounds.TopLeft), out bounds);
    }

    /// <summary>
    /// Returns true only when bounds was moved. It returns false for empty bounds or for bounds
    /// already inside the working area, and in both cases bounds equals the control's bounds.
    /// </summary>
    public static bool TryGetOnScreen(this Control control, Screen screen, out RectangleF bounds)
    {
      screen ??= Screen.PrimaryScreen;
      bounds = control.Bounds;

      if (control.Bounds.IsEmpty)
      {
        return false;
      }

      if (screen.WorkingArea.Contains(bounds))
      {
        return false;
      }

      var workingArea = screen.WorkingArea;

      // Each overhanging edge is shifted inward by its overlap plus EdgePadding; e.g. Left -30
      // against a working-area Left of 0 moves X by 30 + EdgePadding. Bottom and right are checked
      // after top and left, so a control larger than the area ends up aligned to the bottom and
      // right.
      if (bounds.Left < workingArea.Left)
      {
        bounds.X += Math.Abs(workingArea.Left - bounds.Left);
        bounds.X += TS.Windows.EdgePadding;
      }

      if (bounds.Top < workingArea.Top)
      {
        bounds.Y += Math.Abs(workingArea.Top - bounds.Top);
        bounds.Y += TS.Windows.EdgePadding;
      }

      if (bounds.Bottom > workingArea.Bottom)
      {
        bounds.Y -= Math.Abs(bounds.Bottom - workingArea.Bottom);
        bounds.Y -= TS.Windows.EdgePadding;
      }

      if (bounds.Right > workingArea.Right)
      {
        bounds.X -= Math.Abs(bounds.Right - workingArea.Right);
        bounds.X -= TS.Windows.EdgePadding;
      }

      return true;
    }
  }

  internal static class DragDropHelper
  {
    /// <summary>
    /// Draws the control at origin-relative coordinates into a 32-bit RGBA bitmap the size of its
    /// bounds. The bitmap is not disposed here. The result is true whenever the bitmap constructor
    /// returns.
    /// </summary>
    public static bool TryGetPreview(InteractiveFlexControl interactive, out Bitmap preview)
    {
      preview = new Bitmap(interactive.Bounds.Size, PixelFormat.Format32bppRgba);
      using (var graphics = new Graphics(preview))
      {
        interactive.Draw(new PaintEventArgs(graphics, new Rectangle(new Point(0, 0), interactive.Bounds.Size)));
      }

      return (preview is not null);
    }
  }
}
