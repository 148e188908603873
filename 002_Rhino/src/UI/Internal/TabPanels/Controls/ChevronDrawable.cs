/*
 * Draws a chevron icon that is highlighted while the mouse is over it. On a primary-button press,
 * it raises Clicked later through the application's async invoke. The hover state in _isHot is set
 * by the mouse handlers and read by OnPaint.
 */
using System;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// A drawable representation of a chevron
  /// </summary>
  internal class ChevronDrawable : Drawable
  {
    private bool _isHot;

    public ChevronDrawable()
    {
      // Twice the icon's width and three times its height, for example a 10×8 icon gives 20×24.
      Width = Drawing.ChevronIcon.Width*2;
      Height = Drawing.ChevronIcon.Height*3; // extra room to create a bit of padding above and below
      CanFocus = true;
    }
    
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      // The parent's background is used, falling back to the frame background when there is no
      // parent or its color is fully transparent.
      var backgroundColor = Parent?.BackgroundColor ?? Colors.Transparent; 
      if (backgroundColor.A <= 0)
        backgroundColor = TabPanelColors.FrameBackgroundColor;

      Drawing.DrawChevron(e.Graphics, RectangleF.FromSides(0, 0, Width, Height), _isHot, backgroundColor);
    }

    public event EventHandler<MouseEventArgs> Clicked;

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      _isHot = true;
      Invalidate();
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      _isHot = false;
      Invalidate();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (e.Buttons == MouseButtons.Primary && Clicked != null)
      {
        // Hover is cleared and a repaint requested before the handler is queued. Clicked then runs
        // after this mouse event has returned.
        _isHot = false; // helps in some cases
        Invalidate();
        Application.Instance.AsyncInvoke(() =>
        {
          Clicked?.Invoke(this, e);
        });
      }
    }
  }
}
