/*
 * Emphasizes a text control by recoloring its text. Turning emphasis on disables RhinoLayout's
 * panel foreground styling for the control, then applies the emphasis color. Turning it off
 * re-enables that styling and restores the theme's enabled text color.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class EmphasizedTextControlHelper
  {
    private readonly Color m_emphasize_color;
    private readonly TextControl m_control;
    private bool m_emphasize;

    internal EmphasizedTextControlHelper(TextControl control, Color? emphasizeColor = null)
    {
      m_control = control;
      // A null color falls back to the theme's highlight color.
      m_emphasize_color = emphasizeColor ?? DefaultEmphasizeColor();
    }

    public bool Emphasize
    {
      get { return m_emphasize; }
      set
      {
        // Setting the current value again does nothing, so each disable of the styling is followed
        // by at most one enable.
        if (value != m_emphasize)
        {
          m_emphasize = value;
          if (m_emphasize)
          {
            RhinoLayout.DisablePanelColorStyling(m_control, RhinoLayout.DisablePanelColorStylingProperty.Foreground);
            m_control.TextColor = m_emphasize_color;
          }
          else
          {
            RhinoLayout.EnablePanelColorStyling(m_control, RhinoLayout.DisablePanelColorStylingProperty.Foreground, true);
            m_control.TextColor = DefaultNormalColor();
          }
        }
      }
    }

    public static Color DefaultEmphasizeColor()
    {
      return ThemeSettings.Content.Highlight;
    }

    public static Color DefaultNormalColor()
    {
      return ThemeSettings.Content.Text.Enabled;
    }
  }
}
