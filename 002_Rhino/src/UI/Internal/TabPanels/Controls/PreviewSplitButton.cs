/*
 * A drawn split button: a square on the left shows a preview image on a light or dark background,
 * and a narrow strip on the right shows a drop-down arrow for an optional context menu. Mouse
 * moves store the pointer position, and each paint derives the image-area and arrow-strip hover
 * colours from it. A primary release over the strip opens the menu. Anywhere else it raises Click
 * and then ignores further releases for about 600 ms. DataContext changes are forwarded to the
 * menu so its items bind to the same model.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Eto.Drawing;
using Eto.Forms;

using Rhino.Runtime;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class PreviewSplitButton : Drawable
  {
    private const int ArrowWidth = 12;
    private const int BorderWidth = 3;

    #region Instance fields

    private Color PreviewBackgroundColor(bool darkMode = false) => darkMode ? DarkModeBackgroundColour : LightModeBackgroundColour;

    private Color LightModeBackgroundColour { get; }

    private Color DarkModeBackgroundColour { get; }

    private bool DarkMode { get; }

    public int ImageSize { get; }

    public Image Image { get; set; }

    private Eto.Forms.ContextMenu Menu { get; set; }

    private bool ArrowEnabled => !(Menu is null);

    /// <summary>
    /// (-1, -1) means the pointer is outside; MouseOver tests for non-negative coordinates.
    /// </summary>
    private PointF ActiveMouseLocation { get; set; } = new PointF(-1, -1);

    #endregion

    public PreviewSplitButton(int imageSize, bool darkMode = false)
    {
      ImageSize = imageSize;
      DarkMode = darkMode;

      var lightColour =
        DefaultColors.GetDefaultColor("Content.Background", darkMode: false)!.Value;
      var darkColour =
        DefaultColors.GetDefaultColor("Content.Background", darkMode: true)!.Value;

      LightModeBackgroundColour = Color.FromArgb(lightColour.Rb, lightColour.Gb, lightColour.Bb, lightColour.Ab);
      DarkModeBackgroundColour = Color.FromArgb(darkColour.Rb, darkColour.Gb, darkColour.Bb, darkColour.Ab);

      // For example, imageSize 32 gives a width of 3 + 32 + 12 = 47 and a height of 3 + 32 + 3 =
      // 38.
      Width = BorderWidth + imageSize + ArrowWidth;
      Height = BorderWidth + imageSize + BorderWidth;
    }

    public void RegisterContextMenu(Eto.Forms.ContextMenu menu)
    {
      // A null menu is ignored, leaving any earlier menu, and the arrow's enabled state,
      // unchanged.
      if (menu is null) return;

      Menu = menu;
      Menu.Closed += (_, _) => Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      var bgColour = PreviewBackgroundColor(DarkMode);
      e.Graphics.DrawRectangle(ThemeSettings.Content.Button.Enabled.Border, 0, 0, Width - 1f, Height - 1f);
      e.Graphics.FillRectangle(bgColour, BorderWidth, BorderWidth, ImageSize, ImageSize);
      var mouseAreaColour = MouseOver ? ThemeSettings.Content.Button.EnabledHover.Background : bgColour;
      // The image square is filled again, with the hover colour when the pointer is over it but
      // not over the arrow strip, and otherwise with the background.
      e.Graphics.FillRectangle(new SolidBrush(mouseAreaColour), BorderWidth, BorderWidth, ImageSize, ImageSize);

      if (Image != null)
      {
        e.Graphics.DrawImage(Image, BorderWidth, BorderWidth, ImageSize, ImageSize);
      }

      RenderArrow(e);
    }

    /// <summary>
    /// With Width 47 the box starts at x = 37, is 9 wide and spans the height minus one pixel top
    /// and bottom.
    /// </summary>
    private RectangleF ArrowHitBox => new RectangleF(Width - ArrowWidth + 2, 1, ArrowWidth - 3, Height - 2);

    private void RenderArrow(PaintEventArgs e)
    {
      var height = Height - 2;

      var arrowHeight = 6;

      // Only a button with a menu gets a hover background on the arrow strip.
      if (ArrowEnabled)
      {
        var arrowBg = new SolidBrush(MouseOverArrow ? ThemeSettings.Content.Button.EnabledHover.Background : Colors.Transparent);
        e.Graphics.FillRectangle(arrowBg, ArrowHitBox);
      }

      var arrowBrush = new SolidBrush(ArrowEnabled ? ThemeSettings.Content.Text.Enabled : ThemeSettings.Content.Text.Disabled);

      // From here, coordinates are relative to the strip's left edge.
      e.Graphics.TranslateTransform(Width - ArrowWidth + 1.5f, 0);


      var arrowWidth = arrowHeight * 1.25F;

      // With the default height 6: arrowX = 6 - 4 = 2 and arrowWidth = 7.5. For Height 38, arrowY
      // = 18 - 1.75 = 16.25, giving a downward triangle from (2,16.25)-(8,16.25) to (5,23.75).
      var arrowX = ArrowWidth / 2 - (arrowHeight / 2 + 1);
      var arrowY = (height / 2) - (arrowWidth / 2.0F - 2);

      var arrowPoints = new[]
      {
        new PointF(arrowX, arrowY),
        new PointF(arrowX + arrowHeight, arrowY),
        new PointF(arrowX + arrowHeight / 2F, arrowY + arrowWidth)
      };

      e.Graphics.FillPolygon(arrowBrush, arrowPoints);
    }

    /// <summary>
    /// The image area does not highlight while the pointer is over the arrow strip, so only one
    /// region is lit at a time.
    /// </summary>
    private bool MouseOver => ActiveMouseLocation.X >= 0 && ActiveMouseLocation.Y >= 0 && !MouseOverArrow;

    private bool MouseOverArrow => ArrowHitBox.Contains(ActiveMouseLocation);

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      ActiveMouseLocation = e.Location;
      Invalidate();
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      // No hover is shown on entry until the first mouse move supplies a position.
      ActiveMouseLocation = new PointF(-1, -1);
      Invalidate();
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      ActiveMouseLocation = new PointF(-1, -1);
      Invalidate();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (e.Buttons != MouseButtons.Primary) return;
      e.Handled = true;
    }

    /// <summary>
    /// Set while a click is in its cool-down period.
    /// </summary>
    private bool ClickInvoked { get; set; }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      if (e.Buttons != MouseButtons.Primary) return;
      e.Handled = true;
      // During the cool-down, primary releases are consumed but ignored, including releases over
      // the arrow.
      if (ClickInvoked) return;

      if (ArrowHitBox.Contains(e.Location) && Menu != null)
      {
        // The menu is anchored at the hit box's top-right corner, converted to Parent coordinates
        // and shifted right by BorderWidth; Parent must be set.
        var menuPoint = PointToScreen(ArrowHitBox.TopRight);
        var localPoint = Parent.PointFromScreen(menuPoint);
        localPoint.X += BorderWidth;
        Menu.Show(Parent, localPoint);
      }
      else
      {
        // The flag is set before Click runs, and a continuation queued through AsyncInvoke clears
        // it after a delay of at least 600 ms.
        ClickInvoked = true;
        Click?.Invoke(this, e);
        Application.Instance.AsyncInvoke(
          () => 
          {
            _ = Task.Delay(600).ContinueWith(
            _ => ClickInvoked = false);
          });
      }

      Invalidate();
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
      if (e.Buttons != MouseButtons.Primary) return;
      e.Handled = true;
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
      if (Menu is not null)
      {
        // A menu registered after the last DataContext change only receives the context on the
        // next change.
        Menu.DataContext = DataContext;
      }

      base.OnDataContextChanged(e);
    }

    /// <summary>
    /// Handlers receive the MouseEventArgs, so they can inspect the modifier keys.
    /// </summary>
    public event EventHandler<MouseEventArgs> Click;
  }
}
