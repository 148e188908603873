/*
 * Draws one header button for an IHeaderButtonHandler slot. The handler supplies the button's
 * size, supplies its image when the theme changes, and receives the click. Mouse enter and leave
 * set a hover flag that picks the background painted under the image. Each state change
 * invalidates the control so OnPaint redraws it.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;

using Color = Eto.Drawing.Color;

namespace Rhino.UI.Controls
{
  public class ButtonDrawable : Drawable
  {
    private bool m_Hovering = false;
    private bool m_app_settings_hook;

    private IHeaderButtonHandler m_hbh;
    private int m_index;
    private Bitmap m_image;
    public ButtonDrawable(IHeaderButtonHandler hbh,
                        int index,
                        Bitmap image,
                        string tooltip)
    {
      m_hbh = hbh;
      m_index = index;
      System.Drawing.Rectangle bounds = new System.Drawing.Rectangle();
      // ButtonRect fills the rectangle for this index. A zero width or height falls back to 20
      // below, so the control never collapses to nothing.
      bounds = m_hbh.ButtonRect(index, bounds);
      Width = bounds.Width;
      Height = bounds.Height;

      if (Width == 0)
        Width = 20;
      if (Height == 0)
        Height = 20;

      m_image = image;
      if (!tooltip.Equals(string.Empty))
        ToolTip = tooltip;

      // ApplyTheme runs ReloadImage for theme changes, so the handler's own image can later
      // replace the one passed in.
      this.ApplyTheme(this, c => c.ReloadImage());
    }

    void ReloadImage()
    {
      if (m_hbh == null) { return; }

      System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(20, 20);
      string null_str = "";

      // If the handler reports no details, the current image stays and no repaint is requested.
      if (!m_hbh.ButtonDetails(m_index, ref bitmap, ref null_str))
      { return; }

      m_image = bitmap.ToEto();
      Invalidate();
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);

      // The flag keeps the settings subscription to one per load, and OnUnLoad removes it.
      if (HostUtils.RunningOnWindows && !m_app_settings_hook)
      {
        Rhino.RhinoApp.AppSettingsChanged += AppSettingsChanged;
        m_app_settings_hook = true;
      }
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);

      if (HostUtils.RunningOnWindows && m_app_settings_hook)
      {
        Rhino.RhinoApp.AppSettingsChanged -= AppSettingsChanged;
        m_app_settings_hook = false;
      }
    }

    private void AppSettingsChanged(object sender, EventArgs e)
    {
    }

    Color GetBackColor()
    {
      Color backColor = SystemColors.Highlight;

      if (!m_Hovering)
      {
        backColor = Colors.Transparent;
      }
      else
      {
        // On Windows, this lightened highlight is replaced by the theme's hover background.
        backColor = ChangeColorStrength(SystemColors.Highlight, 0.65f);

        if (HostUtils.RunningOnWindows)
          backColor = ThemeSettings.Content.Button.EnabledHover.Background;
      }

      return backColor;
    }

    protected static Color ChangeColorStrength(Color color, float factor)
    {
      float red = color.Rb;
      float green = color.Gb;
      float blue = color.Bb;

      if (factor < 0)
      {
        factor = 1 + factor;
        red *= factor;
        green *= factor;
        blue *= factor;
      }
      else
      {
        // Positive factors move each channel toward 255: red 100 with factor 0.65 gives
        // 155*0.65+100 = 200.75, truncated to 200. Negative factors scale toward 0, so -0.25
        // multiplies each channel by 0.75. Alpha is kept.
        red = (float)(255 - red) * factor + red;
        green = (float)(255 - green) * factor + green;
        blue = (float)(255 - blue) * factor + blue;
      }

      return Color.FromArgb((int)red, (int)green, (int)blue, color.Ab);
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      Invalidate();
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      if (Enabled)
      {
        m_Hovering = true;
        Invalidate();
      }

      // base must come last or a loop occurs
      base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      if (Enabled)
      {
        m_Hovering = false;
        Invalidate();
      }

      // base must come last or a loop occurs
      base.OnMouseLeave(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      // The press is marked handled here, and the click itself is reported on release with this
      // button's index.
      e.Handled = true;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      e.Handled = true;
      m_hbh.OnButtonClicked(m_index);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      RectangleF backgroundBounds = new RectangleF(ClientSize);
      // The background fills the whole client area first, then the image is stretched over Width
      // by Height on top.
      e.Graphics.FillRectangle(GetBackColor(), backgroundBounds);
      e.Graphics.DrawImage(m_image, 0, 0, Width, Height);
    }
  }
}
