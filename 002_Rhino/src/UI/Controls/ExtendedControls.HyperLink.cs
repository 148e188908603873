/*
 * Paints a single line of clickable text and raises Clicked when a press and a release both happen
 * on it. Text uses the normal color, switches to the system link color and an underlined font
 * while hovered (or always, with AlwaysUseHoverColor), and uses the disabled color when the
 * control is disabled. On Windows the colors come from appearance settings and are refreshed
 * through an AppSettingsChanged subscription added on load and removed on unload. Setting Text
 * resizes the width to fit the current Font.
 */
using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Runtime;

namespace Rhino.UI.Controls
{
  class HyperLink : Drawable
  {
    string m_text;
    bool m_Hovering;

    /// <summary>
    /// Keeps the settings handler from being attached twice or detached when it was never attached.
    /// </summary>
    bool m_app_settings_hook;
    private Color m_text_color = SystemColors.ControlText;
    private Color m_text_disabled_color = SystemColors.DisabledText;

    public Color BackColor { get; set; }
    public bool CenteredText { get; set; }

    public bool AlwaysUseHoverColor { get; set; }

    /// <summary>
    /// When true, and only on Windows in dark mode, the hover link color is blended toward white at
    /// 60% alpha.
    /// </summary>
    public bool CustomColorsSet { get; set; }
    public Font Font { get; set; }

    public Color TextColor
    {
      get => m_text_color;
      set
      {
        // Repaints only on a real change; the other color and text setters follow the same rule.
        if (m_text_color != value)
        {
          m_text_color = value;
          Invalidate();
        }
      }
    }

    public Color TextColorDisabled
    {
      get => m_text_disabled_color;
      set
      {
        if (m_text_disabled_color != value)
        {
          m_text_disabled_color = value;
          Invalidate();
        }
      }
    }

    public string Text
    {
      get => m_text;
      set
      {
        if (m_text != value)
        {
          m_text = value;
          if (Font != null)
          {
            // Width is the measured text width plus 2, or 20 for empty text. With no Font the
            // width is left unchanged.
            Width = String.IsNullOrEmpty(m_text) ? 20 : (int)Font.MeasureString(m_text).Width + 2;

          }
          Invalidate();
        }
      }
    }

    public HyperLink()
    {
      Width = 20;
      Height = 20;
      CenteredText = false;
      // Non-Windows hosts shrink the default font to 90%, so a 13-point default becomes 11.7
      // points. Windows keeps the full size and takes its colors from appearance settings.
      var default_scale_factor = 0.9f;

      if (HostUtils.RunningOnWindows)
      {
        TextColor = AppearanceSettings.GetPaintColor(PaintColor.TextEnabled).ToEto();
        TextColorDisabled = AppearanceSettings.GetPaintColor(PaintColor.TextDisabled).ToEto();
        default_scale_factor = 1.0f;
      }

      var default_font = SystemFonts.Default();

      Font = new Font(default_font.Family, default_font.Size * default_scale_factor, default_font.FontStyle, default_font.FontDecoration);
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      // need to hook this back on current theme updates
      if (HostUtils.RunningOnWindows && !m_app_settings_hook)
      {
        RhinoApp.AppSettingsChanged += AppSettingsChanged;
        m_app_settings_hook = true;
      }
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);

      if (HostUtils.RunningOnWindows && m_app_settings_hook)
      {
        RhinoApp.AppSettingsChanged -= AppSettingsChanged;
        m_app_settings_hook = false;
      }
    }

    /// <summary>
    /// Re-reads both paint colors after a settings change; the setters already invalidate when a
    /// color differs.
    /// </summary>
    private void AppSettingsChanged(object sender, EventArgs e)
    {
      var curr_color = AppearanceSettings.GetPaintColor(PaintColor.TextEnabled).ToEto();
      if (TextColor != curr_color)
      {
        TextColor = curr_color;
        Invalidate();
      }
      curr_color = AppearanceSettings.GetPaintColor(PaintColor.TextDisabled).ToEto();
      if (TextColorDisabled != curr_color)
      {
        TextColorDisabled = curr_color;
        Invalidate();
      }
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      // set state based on control state
      Invalidate();
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      if (Enabled)
      {
        // Hover swaps in an underlined copy of the font and leave swaps back to no decoration.
        // Both are skipped while the control is disabled.
        Font = new Font(Font.FamilyName, Font.Size, Font.FontStyle, FontDecoration.Underline);
        m_Hovering = true;
        Invalidate();
      }
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      if (Enabled)
      {
        Font = new Font(Font.FamilyName, Font.Size, Font.FontStyle, FontDecoration.None);
        m_Hovering = false;
        Invalidate();
      }
    }

    /// <summary>
    /// Set on press over this control and cleared on every release, so a click needs both the press
    /// and the release here.
    /// </summary>
    private bool _mouseDownOccured;
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      e.Handled = true;
      _mouseDownOccured = true;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      e.Handled = true;
      if (_mouseDownOccured)
      {
        // The release must land inside the control's own bounds, so dragging off before releasing
        // cancels the click. Any mouse button counts.
        if (RectangleF.FromSides(0, 0, Width, Height).Contains(e.Location))
        {
          OnClicked(e);
        }
      }
      _mouseDownOccured = false;
    }

    protected void OnClicked(MouseEventArgs e)
    {
      Clicked?.Invoke(this, e);
    }

    public event EventHandler Clicked;

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      if (HostUtils.RunningOnWindows)
      {
        // Only Windows fills BackColor; other hosts leave the background as the base paint left
        // it.
        Brush brush = new SolidBrush(BackColor);
        RectangleF bounds = new RectangleF(ClientSize);
        e.Graphics.FillRectangle(brush, bounds);
      }

      DrawText(e.Graphics);
    }

    internal void DrawText(Graphics g)
    {
      // textvoffset is the spare height around the text. With Height 20 and text 15 high, the
      // offset is 5, so on Windows the rectangle runs from y 0.5 to 17.5; elsewhere it starts at
      // 1.5.
      SizeF s = g.MeasureString(Font, m_text);

      float textvoffset = Height - (int)(s.Height);
      Color c = TextColor;

      if (Enabled)
      {
        // Hover color wins only while enabled; a disabled control always uses TextColorDisabled.
        if (m_Hovering || AlwaysUseHoverColor)
        {
          c = SystemColors.LinkText;

          if (CustomColorsSet)
          {
            if (HostUtils.RunningOnWindows && HostUtils.RunningInDarkMode)
              c = Color.Blend(c, new Color(1, 1, 1, 0.6f));            
          }
        }
      }
      else
      {
        c = TextColorDisabled;
      }

      FormattedTextAlignment textAlign = FormattedTextAlignment.Left;

      if (CenteredText)
        textAlign = FormattedTextAlignment.Center;

      float offset_y = 1.0f;

      if(HostUtils.RunningOnWindows)
      {
        offset_y = 2.0f;
      }

      RectangleF textRectangle = new RectangleF(new PointF(0, textvoffset / 2.0f - offset_y), new PointF(Width, Height - textvoffset / 2.0f));

      SolidBrush textBrush = new SolidBrush(c);

      // Text wraps by character and is trimmed with an ellipsis when it does not fit the
      // rectangle.
      g.DrawText(Font, textBrush, textRectangle, m_text, FormattedTextWrapMode.Character, textAlign, FormattedTextTrimming.CharacterEllipsis);
    }
  }
}
