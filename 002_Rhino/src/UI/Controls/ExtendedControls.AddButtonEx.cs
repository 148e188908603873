/*
 * Draws an add button by handing all painting to an AddButtonDrawLogic helper, which this control
 * feeds a rectangle, a color and a hot flag. Resizing recomputes the inset rectangle, and mouse
 * enter or leave swaps the hover color and flag, then invalidates so the next paint uses them.
 */
using System;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class AddButtonEx : Drawable
  {
    AddButtonDrawLogic m_AddButtonDraw;

    public AddButtonEx()
    {
      m_AddButtonDraw = new AddButtonDrawLogic();
      m_AddButtonDraw.Color = AddButtonDrawLogic.AddButtonColor(false);

      Size = new Size(10, 10);
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);

      Rectangle add_button_rect = new Rectangle(Size);
      // Shrinks the rectangle by 2 on every side, so the default 10x10 control draws into a 6x6
      // area at (2,2).
      add_button_rect.Inflate(-2, -2);
      m_AddButtonDraw.Rect = add_button_rect;
    }

    // Paint Handler
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      DrawLine(e.Graphics);
    }

    internal void DrawLine(Graphics g)
    {
      m_AddButtonDraw.DrawControl(g);
    }

    protected override void OnMouseEnter(Eto.Forms.MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      // Hover
      m_AddButtonDraw.Color = AddButtonDrawLogic.AddButtonColor(true);

      m_AddButtonDraw.IsHot = true;

      Invalidate();
    }

    protected override void OnMouseLeave(Eto.Forms.MouseEventArgs e)
    {
      base.OnMouseLeave(e);

      m_AddButtonDraw.Color = AddButtonDrawLogic.AddButtonColor(false);

      m_AddButtonDraw.IsHot = false;

      Invalidate();
    }
  }
}
