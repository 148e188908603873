/*
 * Draws a splitter grip: a one-pixel line along the control with a 3x3 dot at its midpoint, in the
 * normal border paint colour. On Windows it subscribes to app settings changes while loaded, so it
 * can refresh the colour and repaint.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using Rhino.UI;

namespace Rhino.UI.Controls
{
  class SplitterLine : Drawable
  {
    Color m_color;
    readonly bool m_bVertical = true;

    /// <summary>
    /// Ensures one subscription per load and one removal per unload, even if load events repeat.
    /// </summary>
    bool m_hook = false;

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      if (!m_hook)
      {
        if (HostUtils.RunningOnWindows)
          Rhino.RhinoApp.AppSettingsChanged += OnAppSettingsChanged;

        m_hook = true;
      }
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);

      if (m_hook)
      {
        if (HostUtils.RunningOnWindows)
          Rhino.RhinoApp.AppSettingsChanged -= OnAppSettingsChanged;

        m_hook = false;
      }
    }

    void OnAppSettingsChanged(object sender, EventArgs e)
    {
      m_color = AppearanceSettings.GetPaintColor(PaintColor.NormalBorder).ToEto();
      Invalidate();
    }

    public SplitterLine(bool vertical)
    {

      m_bVertical = vertical;
      // The starting size is just large enough for the 3x3 dot.
      Size = new Size(3, 3);
      m_color = AppearanceSettings.GetPaintColor(PaintColor.NormalBorder).ToEto();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      Draw(e.Graphics);
    }

    internal void Draw(Graphics g)
    {
      if (m_bVertical)
      {
        // The line runs across the width at y=1, and the dot starts at the horizontal midpoint. A
        // width of 40 puts the dot over x 20 to 23.
        g.DrawLine(m_color, 0, 1, Width, 1);
        g.FillEllipse(m_color, Width / 2, 0, 3, 3);
      }
      else
      {
        // The line runs down the height at x=1, and the dot starts at the vertical midpoint.
        g.DrawLine(m_color, 1, 0, 1, Height);
        g.FillEllipse(m_color, 0, Height / 2, 3, 3);
      }
    }
  }
}
