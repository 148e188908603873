/*
 * Draws a border by nesting an inner panel inside this one. The outer padding sets the border
 * thickness and the outer background sets the border color. Content, Padding and BackgroundColor
 * are redirected to the inner panel, so callers style what is inside the border. On Windows both
 * colors follow the current theme.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;

namespace Rhino.UI.Controls
{
  public class PanelWithBorder : Panel
  {
    public PanelWithBorder()
    {
      var panel = new Panel();
      if (HostUtils.RunningOnWindows)
      {
        this.ApplyTheme(panel, c => c.BackgroundColor = ThemeSettings.Content.Background);
      }

      ContentPanel = panel;
      base.Padding = 1; // fix border

      if (HostUtils.RunningOnWindows)
      {
        this.ApplyTheme(() =>
        {
          base.BackgroundColor = ThemeSettings.Content.Entry.Enabled.Border;
        });
      }

      base.Content = ContentPanel;
    }

    protected Panel ContentPanel { get; }

    public new Color BackgroundColor
    {
      get { return ContentPanel.BackgroundColor; }
      set { ContentPanel.BackgroundColor = value; }
    }

    public Color BorderColor
    {
      get { return base.BackgroundColor; }
      set { base.BackgroundColor = value; }
    }

    public int BorderThickness
    {
      // Reading returns only the left padding. Setting applies the same value to all four sides.
      get { return base.Padding.Left; }
      set { base.Padding = new Padding(value); }
    }

    public new Control Content
    {
      get { return ContentPanel.Content; }
      set { ContentPanel.Content = value; }
    }

    public new Padding Padding
    {
      get { return ContentPanel.Padding; }
      set { ContentPanel.Padding = value; }
    }
  }
}
