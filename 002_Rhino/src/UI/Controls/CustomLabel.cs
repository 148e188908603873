/*
 * Paints one text string as a custom-drawn control, limited to a centered horizontal band as wide
 * as ThumbSize. Setting Text or TextColor invalidates the control, and the next OnPaint hands the
 * graphics to DrawLine. DrawLine paints with m_draw_text_color, which OnEnabledChanged switches
 * between TextColor and the system disabled color. With the default zero ThumbSize, the band has
 * no width.
 */
using System;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class CustomLabel : Drawable
  {
    private string m_text;
    private Eto.Drawing.Color m_text_color;
    /// <summary>
    /// Color actually used when painting: TextColor while enabled, SystemColors.DisabledText while
    /// disabled.
    /// </summary>
    private Eto.Drawing.Color m_draw_text_color;
    private Eto.Drawing.Font m_font;
    private WrapMode m_wrap_mode;
    private TextAlignment m_text_alignement;

    private Eto.Drawing.Bitmap m_image;
    /// <summary>
    /// Width of the band the text is drawn in. It is read only at paint time, so changing it does
    /// not by itself trigger a repaint.
    /// </summary>
    private Size m_size_thumb;

    private Eto.Forms.Control m_parent = null;

    public Size ThumbSize
    {
      set
      {
        m_size_thumb = value;
      }
      get
      {
        return m_size_thumb;
      }
    }

    public TextAlignment TextAlignment
    {
      set
      {
        m_text_alignement = value;
      }
      get
      {
        return m_text_alignement;
      }
    }

    public WrapMode WrapMode
    {
      set
      {
        m_wrap_mode = value;
      }
      get
      {
        return m_wrap_mode;
      }
    }

    public Eto.Drawing.Font Font
    {
      set
      {
        m_font = value;
      }
      get
      {
        return m_font;
      }
    }

    public Eto.Drawing.Color TextColor
    {
      set
      {
        m_text_color = value;
        m_draw_text_color = m_text_color;
        Invalidate();
      }

      get
      {
        return m_text_color;
      }
    }

    public Eto.Forms.Control ParentControl
    {
      get { return m_parent; }
      set { m_parent = value; }
    }

    /// <summary>
    /// Set label text.
    /// </summary>
    public string Text
    {
      set
      {
        m_text = value;
        Invalidate();
      }
      get
      {
        return m_text;
      }
    }

    public Eto.Drawing.Bitmap Image
    {
      set
      {
        if (value != m_image)
        {
          m_image = value;
        }
      }

      get
      {
        return m_image;
      }
    }

    public CustomLabel()
    {
      Width = 20;
      Height = 20;
      TextColor = SystemColors.ControlText;
      m_draw_text_color = TextColor;
      Eto.Drawing.Font f = SystemFonts.Default();
      // Builds a separate Font from the default font's family, size, style and decoration, so
      // m_font is its own instance.
      Font = new Eto.Drawing.Font(f.Family, f.Size, f.FontStyle, f.FontDecoration);
      CanFocus = true;
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);

      if (Enabled)
      {
        // Re-enabling restores the stored TextColor, so the disabled color never replaces it.
        m_draw_text_color = TextColor;
      }
      else
      {
        m_draw_text_color = SystemColors.DisabledText;
      }

      Invalidate();
    }

    protected override void OnPaint(Eto.Forms.PaintEventArgs e)
    {
      base.OnPaint(e);

      DrawLine(e.Graphics);
    }

    internal void DrawLine(Graphics g)
    {
      RectangleF rec = new RectangleF(ClientSize);

      if (rec.Width > 0 && rec.Height > 0)
      {
        // Negative when the client area is narrower than the thumb band, and then nothing is
        // drawn.
        float diffWidth = rec.Width - m_size_thumb.Width;

        if (diffWidth >= 0)
        {
          // Inflate shrinks the rectangle by half of diffWidth on each side while keeping it centered. For
          // example, client 120 and thumb 100 give diff 20, so the rectangle spans 10 to 110.
          rec.Inflate(-diffWidth / 2, 0);

          var fnt = m_font;
          var brush = new SolidBrush(m_draw_text_color);
          FormattedTextAlignment align = FormattedTextAlignment.Center;

          // Only Left maps to left alignment; every other TextAlignment value draws centered.
          if (TextAlignment == TextAlignment.Left)
          {
            align = FormattedTextAlignment.Left;
          }

          g.DrawText(fnt, brush, rec, m_text, FormattedTextWrapMode.Character, align, FormattedTextTrimming.None);
        }
      }
    }
  }
}
