using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// A thin separator line. It runs along the longer side of the control, centred in the shorter
  /// one, unless ForceHorizontalLine is set, which always draws it horizontally.
  /// </summary>
  public class Divider : Drawable
  {
    Color m_color = new Color(SystemColors.ControlText, 0.25f);
    bool m_force_horizontal_line;

    /// <summary>
    /// Gets or sets the color of the line.
    /// </summary>
    public Color Color
    {
      get => m_color;
      set
      {
        m_color = value;
        Invalidate();
      }
    }

    /// <summary>
    /// Gets or sets whether the line is drawn horizontally whatever the control's shape.
    /// </summary>
    public bool ForceHorizontalLine
    {
      get => m_force_horizontal_line;
      set
      {
        m_force_horizontal_line = value;
        Invalidate();
      }
    }

    public Divider()
    {
      Size = new Size(3, 3);
    }

    protected override void OnSizeChanged(System.EventArgs e)
    {
      base.OnSizeChanged(e);
      Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      var size = Size;
      if (ForceHorizontalLine || size.Width >= size.Height)
      {
        var y = size.Height / 2;
        e.Graphics.DrawLine(Color, 0, y, size.Width, y);
      }
      else
      {
        var x = size.Width / 2;
        e.Graphics.DrawLine(Color, x, 0, x, size.Height);
      }
    }
  }
}
