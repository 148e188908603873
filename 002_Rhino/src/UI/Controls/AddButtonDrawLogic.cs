/*
 * Draws a plus-shaped "add" button inside Rect, with different styling per platform. On Windows it
 * draws a square outline with a 2-pixel plus. On macOS it draws a rounded outline whose colour
 * depends on IsHot, with a thin plus inside. Colours come from Rhino paint colours on Windows and
 * from Eto system colours elsewhere. The caller sets Rect, IsHot and optionally Color, then calls
 * DrawControl with its Graphics.
 */
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using Rhino.UI;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class AddButtonDrawLogic
  {
    Color m_color;
    Rectangle m_rect;
    bool m_hot = false;
    public bool IsHot { get => m_hot; set => m_hot = value; }
    public Rectangle Rect { get => m_rect; set => m_rect = value; }
    /// <summary>
    /// Write-only; replaces the default text colour chosen in the constructor for all later draws.
    /// </summary>
    public Color Color { set => m_color = value; }

    public AddButtonDrawLogic()
    {
      m_color = TextColor_MacWin();
    }

    public void DrawControl(Graphics g)
    {
      Pen pen = new Pen(m_color, 1.0f);

      if (HostUtils.RunningOnWindows) // paint the square
      {
        g.DrawLine(pen, m_rect.Left, m_rect.Top, m_rect.Right, m_rect.Top); // top
        g.DrawLine(pen, m_rect.Left, m_rect.Bottom, m_rect.Right, m_rect.Bottom); // bottom
        g.DrawLine(pen, m_rect.Left, m_rect.Top, m_rect.Left, m_rect.Bottom); // left
        g.DrawLine(pen, m_rect.Right, m_rect.Top, m_rect.Right, m_rect.Bottom); // right
        pen = new Pen(m_color, 2.0f);
        // Each arm of the plus spans the middle half of the rect. For rect (0,0,20,20) the
        // vertical arm runs from (10,5) to (10,15).
        g.DrawLine(pen,
          m_rect.Left + m_rect.Width / 2,
          m_rect.Top + m_rect.Height / 4,
          m_rect.Left + m_rect.Width / 2,
          m_rect.Bottom - m_rect.Height / 4); // vertical plus
        g.DrawLine(pen,
          m_rect.Left + m_rect.Width / 4,
          m_rect.Top + m_rect.Height / 2,
          m_rect.Right - m_rect.Width / 4,
          m_rect.Top + m_rect.Height / 2); // horizontal plus
      }

      if (HostUtils.RunningOnOSX)
      {
        using (var rounded = RoundedRectangle(m_rect, 4))
        {
          int posMinus = 4;
          // plusJut trims the vertical arm so it matches the horizontal arm's length of
          // 2*posMinus. For Height 20: (20-8)/2 = 6, so the arm runs from Top+6 to Bottom-6, 8
          // pixels, the same as Center.X±4.
          int plusJut = (m_rect.Height - (2 * posMinus)) / 2;
          // The rounded outline uses the button colour only while hot, and light grey otherwise.
          pen = new Pen(m_hot ? m_color : Colors.LightGrey, 1.0f);
          g.DrawPath(pen, rounded);
          pen = new Pen(m_color, 1.0f);
          g.DrawLine(pen, m_rect.Center.X - posMinus, m_rect.Center.Y, m_rect.Center.X + posMinus, m_rect.Center.Y);
          g.DrawLine(pen, m_rect.Center.X, m_rect.Top + plusJut, m_rect.Center.X, m_rect.Bottom - plusJut);
        }
      }
    }

    /// <summary>
    /// Builds a closed path of four quarter-arcs of diameter 2*radius, going clockwise from the
    /// top-left corner. For rect (0,0,20,20) and radius 4, the 8x8 arc boxes sit at (0,0), (12,0),
    /// (12,12) and (0,12). A radius of 0 returns a plain rectangle.
    /// </summary>
    public static GraphicsPath RoundedRectangle(Rectangle rect, int radius)
    {
      int diameter = radius * 2;
      Size size = new Size(diameter, diameter);
      Rectangle arc = new Rectangle(rect.Location, size);
      GraphicsPath path = new GraphicsPath();

      if (radius == 0)
      {
        path.AddRectangle(rect);
        return path;
      }

      // top left arc
      path.AddArc(arc, 180, 90);

      // top right arc
      arc.X = rect.Right - diameter;
      path.AddArc(arc, 270, 90);

      // bottom right arc
      arc.Y = rect.Bottom - diameter;
      path.AddArc(arc, 0, 90);

      // bottom left arc 
      arc.X = rect.Left;
      path.AddArc(arc, 90, 90);
      path.CloseFigure();
      return path;
    }

    /// <summary>
    /// Returns the highlight colour when hot and the normal text colour otherwise.
    /// </summary>
    public static Color AddButtonColor(bool hot)
    {
      if (hot)
      {
        return HotBorderColor_MacWin();
      }
      else
      {
        return TextColor_MacWin();
      }
    }

    private static Color HotBorderColor_MacWin()
    {
      if (HostUtils.RunningOnWindows) return HotBorderColor();
      return SystemColors.Highlight;
    }

    private static Color HotBorderColor()
    {
      // Darkens the pressed-background paint colour by blending it with black at factor 0.30.
      return Color.Blend(SelectedBackgroundColor(), Colors.Black, 0.30f);
    }

    private static Color SelectedBackgroundColor()
    {
      return EtoPaintCol(PaintColor.PressedEnd);
    }

    private static Color EtoPaintCol(PaintColor pc)
    {
      return AppearanceSettings.GetPaintColor(pc).ToEto();
    }

    private static Color TextColor()
    {
      return EtoPaintCol(PaintColor.TextEnabled);
    }

    private static Color TextColor_MacWin()
    {
      if (HostUtils.RunningOnWindows) return TextColor();
      return SystemColors.ControlText;
    }
  }
}
