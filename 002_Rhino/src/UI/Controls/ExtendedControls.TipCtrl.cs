/*
 * Shows a word-wrapped, centered label above a centered HyperLink inside a bordered panel,
 * exposing the link's text and mouse-up events. SetCustomColors tints the background with a
 * warning overlay over the tooltip or control background and marks both this control and the link
 * as custom-colored. Once marked, every app settings change reapplies those colors; otherwise only
 * the label color is reset. The settings handler is attached on load and detached on unload.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Runtime;

namespace Rhino.UI.Controls
{
  class TipCtrl : Drawable
  {
    readonly Eto.Forms.Label m_Label;
    readonly HyperLink m_Hyperlink;
    bool m_custom_colors_set;
    bool m_app_settings_hook;

    public bool AlwaysUseHoverColor
    {
      set { m_Hyperlink.AlwaysUseHoverColor = value; }
    }

    public string LabelText
    {
      get => m_Label.Text;
      set => m_Label.Text = value;
    }

    public string HyperlinkText
    {
      get => m_Hyperlink.Text;

      set => m_Hyperlink.Text = value;
    }

    /// <summary>
    /// Handlers go straight to the link's MouseUp, so they run on every release over it, not only
    /// on a completed Clicked.
    /// </summary>
    public event EventHandler<MouseEventArgs> OnClickHyperlink
    {
      add { m_Hyperlink.MouseUp += value; }
      remove { m_Hyperlink.MouseUp -= value; }
    }

    public TipCtrl()
    {
      Padding = 4;
      m_Label = new Eto.Forms.Label
      {
        Wrap = WrapMode.Word,
        TextAlignment = TextAlignment.Center
      };

      m_Hyperlink = new HyperLink
        {
          Width = 20,
          TextColor = SystemColors.LinkText,
          CenteredText = true
        };

      // The trailing null row takes up extra height, keeping the label and link at the top.
      Content = new TableLayout
      {
        Rows =
        {
          new TableRow(m_Label),
          new TableRow(m_Hyperlink),
          null
        }
      };
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);

      // need to hook this back on current theme updates
      if (!m_app_settings_hook)
      {
        RhinoApp.AppSettingsChanged += AppSettingsChanged;
        m_app_settings_hook = true;
      }
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);

      // need to unhook app settings updated eh..
      if (m_app_settings_hook)
      {
        RhinoApp.AppSettingsChanged -= AppSettingsChanged;
        m_app_settings_hook = false;
      }
    }

    void AppSettingsChanged(object sender, EventArgs e)
    {
      if (m_custom_colors_set)
      {
        SetCustomColors();
      }
      else
      {
        // set labels text color
        m_Label.TextColor = SystemColors.ControlText;
      }
    }

    public void SetCustomColors()
    {
      // set labels text color
      m_Label.TextColor = SystemColors.ControlText;

      // tooltip back color
      var back_color = SystemColors.ControlBackground;

      if (HostUtils.RunningOnWindows)
      {
        // set labels text color
        m_Label.TextColor = AppearanceSettings.GetPaintColor(PaintColor.TextEnabled).ToEto();

        // tooltip back color
        back_color = AppearanceSettings.GetPaintColor(PaintColor.ToolTipBackground).ToEto();
      }

      // based on the fill the warning color changes
      var warning_color = new Color(1f, 1f, 0, 0.2f);

      // Dark mode uses a dimmer orange at 10% alpha instead of yellow at 20%.
      if (HostUtils.RunningInDarkMode)
      {
        warning_color = new Color(0.7f, 0.5f, 0, 0.1f);
      }

      BackgroundColor = Color.Blend(back_color, warning_color);

      m_Hyperlink.CustomColorsSet = true;

      m_Hyperlink.Invalidate();

      // From here on, every app settings change reruns this method.
      m_custom_colors_set = true;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      var area = new RectangleF(ClientSize);
      // Shrinking by 1 keeps the right and bottom border lines inside the client area.
      area.Width -= 1;
      area.Height -= 1;
      var color = AppearanceSettings.GetPaintColor(PaintColor.NormalBorder).ToEto();

      e.Graphics.DrawRectangle(color, area);
    }
  }
}
