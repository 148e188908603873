/*
 * Draws a square close glyph of two crossing white diagonals. While the mouse is over it, the
 * glyph sits on a filled red circle and the lines are more opaque. Hover state is tracked in a
 * flag, and each enter or leave forces a repaint.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.TabPanels
{
  class TabPanelCloseButton : Drawable
  {
    public TabPanelCloseButton(int size)
    {
      Width = Height = size;
      CanFocus = true;
    }

    private bool _isHot;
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

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      var graphics = e.Graphics;
      var sides = RectangleF.FromSides(0, 0, Width, Height);

      var center = sides.Center;
      // The cross extends 20% of the width on each side of the center. For a 16-pixel button,
      // threshold is 3, so one line runs from (5,5) to (11,11).
      int threshold = (int)(sides.Width * 0.2f);

      if (_isHot)
        graphics.FillEllipse(Brushes.Firebrick, sides);

      // The lines are white with alpha 200 when hot and 128 otherwise, drawn 2 pixels wide.
      int alpha = _isHot ? 200 : 128;
      using (var pen = new Eto.Drawing.Pen(Eto.Drawing.Color.FromArgb(255, 255, 255, alpha), 2))
      {
        graphics.DrawLine(pen, center.X - threshold, center.Y - threshold, center.X + threshold, center.Y + threshold);
        graphics.DrawLine(pen, center.X - threshold, center.Y + threshold, center.X + threshold, center.Y - threshold);
      }
    }
  }
}
