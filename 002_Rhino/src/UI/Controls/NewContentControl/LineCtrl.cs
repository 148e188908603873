/*
 * Paints a gray horizontal line through the vertical middle of its client area, from the left edge
 * to the right, on every paint; changing Enabled to a different value forces a repaint.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls.NewContentControl
{
   class LineCtrl : Drawable
   {
      public LineCtrl()
      {
      }

      public override bool Enabled
      {
         set
         {
            if (Enabled != value)
            {
               base.Enabled = value;
               Invalidate();
            }
         }
      }

      
      protected override void OnPaint(PaintEventArgs e)
      {
         base.OnPaint(e);
         DrawLine(e.Graphics);
      }

      internal void DrawLine(Graphics g)
      {
         Color pen_color = Colors.Gray;
         RectangleF rect = new RectangleF(ClientSize);
         g.DrawLine(pen_color, 0, rect.Height / 2,
            rect.Width, rect.Height / 2);
      }
   }
}
