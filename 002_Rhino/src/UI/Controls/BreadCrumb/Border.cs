/*
 * Draws a one-pixel dark gray line as one side of the frame around the breadcrumb strip. The
 * constructor starts the control at 1x1 and stretches the line's long axis to the given size. Top
 * and Bottom draw across the full width at y 0; Left and Right draw down the full height at x 0.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls.BreadCrumb
{
  class Border : Drawable
  {
    BorderType m_border_type;

    public Border(BorderType type, int size)
    {
      Width = 1;
      Height = 1;

      MinimumSize = new Size(Width, Height);
      m_border_type = type;

      // A size of zero or less leaves the control at 1x1. For example, Top with size 200 becomes
      // 200 wide and 1 high, while its minimum size stays 1x1.
      if(size > 0)
      {
        if(m_border_type == BorderType.Top || m_border_type == BorderType.Bottom)
        {
          Width = size;
        }
        if (m_border_type == BorderType.Left || m_border_type == BorderType.Right)
        {
          Height = size;
        }
      }
    }

    public override bool Enabled
    {
      set
      {
        // Repaints only when the state actually changes.
        if (Enabled == value)
        {
          return;
        }
        base.Enabled = value;
        Invalidate();
      }
    }
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      DrawLine(e.Graphics);
    }

    internal void DrawLine(Graphics g)
    {
      var p = new Pen(Colors.DarkGray, 1);
      var rect = new RectangleF(ClientSize);
      if (m_border_type == BorderType.Top)
      {
        g.DrawLine(p, 0, 0, rect.Width, 0);
      }
      if (m_border_type == BorderType.Bottom)
      {
        g.DrawLine(p, 0, 0, rect.Width, 0);
      }

      if (m_border_type == BorderType.Left)
      {
        g.DrawLine(p, 0, 0, 0, rect.Height);
      }
      if (m_border_type == BorderType.Right)
      {
        g.DrawLine(p, 0, 0, 0, rect.Height);
      }
    }
  }
}
