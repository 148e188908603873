/*
 * Paints a solid black, downward-pointing triangle used as a drop-down arrow. The control requests
 * a 12 by 15 size, and OnPaint passes the graphics to DrawControl. DrawControl either stretches
 * the triangle over the whole client area or centers a fixed 12 by 15 triangle inside a larger
 * one.
 */
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using Eto;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects.Tables;
using Rhino.Render.ChangeQueue;
using Rhino.UI.Controls.ThumbnailUI;

namespace Rhino.UI.Controls.Thumbnaillist
{
  class DropDownListArrow:Drawable
  {
    int m_width = 12;
    int m_height = 15;
    public DropDownListArrow()
    {
      Size = new Size(m_width, m_height);
    }
    Rectangle RectViewport()
    {
      return new Rectangle(ClientSize);
    }
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      DrawControl(e.Graphics);
    }
    void DrawControl(Graphics g)
    {
      RectangleF rect = new RectangleF(ClientSize);
      float width = (int)(rect.Width);
      float height = (int)(rect.Height);
      //when the drawable area is shrunk, shrink the icon
      if (width <= m_width && height <= m_height)
      {
        PointF s = new PointF(0, 0);
        PointF o1 = new PointF(width, 0);
        PointF o2 = new PointF((width / 2), height);
        PointF[] points = new PointF[] { s, o1, o2 };
        g.FillPolygon(Colors.Black, points);
      }
      else
      {
        // The spare space is split evenly on each side. For example, a 20 by 25 client gives wd 8
        // and hd 10, so the points are (4,5), (16,5) and (10,20). The shrink branch needs both
        // sizes to fit, so an area that is narrow but tall ends up in this branch.
        float wd = width - m_width;
        float hd = height - m_height;
        PointF s = new PointF(wd / 2, hd / 2);
        PointF o1 = new PointF((m_width + (wd / 2)), (hd / 2));
        PointF o2 = new PointF(((m_width / 2f) + (wd / 2)), (m_height + (hd / 2)));
        PointF[] points = new PointF[] { s, o1, o2 };
        g.FillPolygon(Colors.Black, points);
      }

      
      
    }
    
  }
}
