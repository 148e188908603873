/*
 * Paints one piece of a custom group box frame, chosen by GroupBoxBorderType. A Top piece draws
 * the caption, border segments broken around the caption, an X remove button and rounded top
 * corners. A Bottom piece draws a line with rounded corners, and Left and Right pieces fill their
 * whole area. Releasing the mouse over the button raises PropertyChanged named
 * "RemoveButtonClick".
 */
using System;
using System.ComponentModel;
using Eto.Drawing;

namespace Rhino.UI.Controls
{
  internal class GroupBoxBorder : Eto.Forms.Drawable, INotifyPropertyChanged
  {
    public static float LeftRightBorderWidth = 1;
    /// <summary>
    /// Half of this value is the corner radius and the y of the top line; the default of 16 gives a
    /// radius of 8.
    /// </summary>
    public static float TopBottomBorderHeigth = 16;
    public string Text;
    public Font Font;
    readonly GroupBoxBorderType m_type;
    /// <summary>
    /// This is set only while painting a Top piece, and the mouse handlers test against the last
    /// painted position.
    /// </summary>
    RectangleF m_remove_btn;

    bool m_bHighlightRemoveButton;
    Color m_text_color;

    public Color TextColor
    {
      get { return m_text_color; }
      set
      {
        m_text_color = value;
        Invalidate();
      }
    }

    public Color BorderColor
    {
      get
      {
        // On macOS the border is the control text color at 12.5% opacity. Elsewhere it is the
        // native paint manager's expander header border color, with its alpha forced to 255.
        if (Rhino.Runtime.HostUtils.RunningOnOSX)
          return new Color(SystemColors.ControlText, 0.125f);

        var border_color = System.Drawing.Color.FromArgb(UnsafeNativeMethods.CRhinoUiPaintManager_DrawExpanderHeaderDefaultColor(
          UnsafeNativeMethods.PaintManagerExpanderHeaderDefaultColorPart.Border));

        return Color.FromArgb(border_color.R, border_color.G, border_color.B, 255);
      }
    }

    public GroupBoxBorder(GroupBoxBorderType type)
    {
      TextColor = SystemColors.ControlText;
      Font = SystemFonts.Default();
      Text = "";
      m_type = type;
    }

    public override bool Enabled
    {
      set
      {
        if (Enabled == value)
          return;
        base.Enabled = value;
        Invalidate();
      }
    }

    protected override void OnMouseMove(Eto.Forms.MouseEventArgs e)
    {
      base.OnMouseMove(e);
      if (m_remove_btn.Contains(e.Location))
      {
        if (!m_bHighlightRemoveButton)
        {
          m_bHighlightRemoveButton = true;
          Invalidate();
        }
      }
      else if (m_bHighlightRemoveButton)
      {
        m_bHighlightRemoveButton = false;
        Invalidate();
      }
    }

    protected override void OnMouseUp(Eto.Forms.MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (m_remove_btn.Contains(e.Location))
      {
        // PropertyChanged doubles as the click notification, so listeners must match this name
        // rather than a real property.
        this.OnPropertyChanged("RemoveButtonClick");
      }
    }

    protected override void OnMouseEnter(Eto.Forms.MouseEventArgs e)
    {
      base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(Eto.Forms.MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      // Once the pointer is outside the control, OnMouseMove no longer sees it, so the highlight
      // is cleared here.
      m_bHighlightRemoveButton = false;
      Invalidate();
    }

    protected override void OnPaint(Eto.Forms.PaintEventArgs e)
    {
      base.OnPaint(e);
      DrawText(e.Graphics);
    }

    internal void DrawText(Graphics g)
    {
      var clip = new RectangleF(ClientSize);

      float radius = 0;

      var border_color = BorderColor;

      radius = TopBottomBorderHeigth / 2f;
      if (m_type == GroupBoxBorderType.Top)
      {
        var text_size = g.MeasureString(Font, Text);
        float text_height = text_size.Height;
        float text_width = text_size.Width;
        float btn_size = 20;
        float offset = 2;
        // The remove button is a square one pixel shorter than the control, for example 15 by 15
        // at height 16, centered on y = radius like the caption.
        float x_btn_size = Height - 1;
        float remove = Height - 1;
        float text_left_offset = 20;
        float text_right_offset = 5;
        float text_rect_x = radius + text_left_offset;
        float text_end = text_rect_x + text_width;

        float text_rect_y = radius - text_height / 2f;
        float remove_btn_top_y = radius - remove / 2f;

        g.DrawText(Font, TextColor, text_rect_x, text_rect_y, Text);


        // The top edge is three segments: from the left corner to 5 px before the caption, from 5
        // px after the caption to 2 px left of the button, and from 2 px right of the button to
        // the right corner. Each runs from y = radius to height − radius.
        g.DrawLine(border_color, radius, radius, text_rect_x - text_right_offset, clip.Height - radius);
        g.DrawLine(border_color, text_end + text_right_offset, radius, clip.Width - radius - btn_size - offset, clip.Height - radius);
        g.DrawLine(border_color, clip.Width - radius - btn_size + x_btn_size + offset, radius, clip.Width - radius, clip.Height - radius);

        //Remove button (X)
        m_remove_btn = new RectangleF(clip.Width - radius - btn_size, remove_btn_top_y, x_btn_size, remove);
        if (!m_bHighlightRemoveButton)
        {
          g.FillRectangle(SystemColors.Control, m_remove_btn);
        }
        else
        {
          g.FillRectangle(SystemColors.Highlight, m_remove_btn);
        }

        int buffer = 3;
        g.DrawLine(Colors.Black, m_remove_btn.TopRight.X - buffer, m_remove_btn.TopRight.Y + buffer,
          m_remove_btn.BottomLeft.X + buffer, m_remove_btn.BottomLeft.Y - buffer);
        g.DrawLine(Colors.Black, m_remove_btn.BottomRight.X - buffer, m_remove_btn.BottomRight.Y - buffer,
          m_remove_btn.TopLeft.X + buffer, m_remove_btn.TopLeft.Y + buffer);

        // With radius 8, this box spans (0,8) to (16,24), so the 180 to 270 degree arc ends at
        // (8,8), where the first top segment starts.
        var topLeft = new RectangleF(0, radius, radius * 2, 2 * radius);
        g.DrawArc(border_color, topLeft, 180, 90);

        var topRight = new RectangleF(clip.Width - radius * 2 - LeftRightBorderWidth,
          radius, 2 * radius, 2 * radius);
        g.DrawArc(border_color, topRight, 270, 90);
      }

      if (m_type == GroupBoxBorderType.Bottom)
      {
        g.DrawLine(border_color, radius, radius, clip.Width - radius, clip.Height - radius);

        // The bottom of this box sits at height − radius, so the arcs meet the bottom line at its
        // level.
        var bottomLeft = new RectangleF(0, clip.Height - 3 * radius, 2 * radius, 2 * radius);
        g.DrawArc(border_color, bottomLeft, 90, 90);

        var bottomRight = new RectangleF(clip.Width - radius * 2 - LeftRightBorderWidth, clip.Height - 3 * radius,
          2 * radius, 2 * radius);
        g.DrawArc(border_color, bottomRight, 0, 90);
      }

      if (m_type == GroupBoxBorderType.Right || m_type == GroupBoxBorderType.Left)
      {
        g.FillRectangle(border_color, clip);
      }
    }

    protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string memberName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(memberName));
    }

    public event PropertyChangedEventHandler PropertyChanged;
  }
}
