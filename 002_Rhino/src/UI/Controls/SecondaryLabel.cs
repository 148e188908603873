/*
 * A label drawn in the theme's secondary text colour, using the small font on macOS. While the
 * label is loaded it listens for theme changes to re-read that colour. When it is disabled it
 * switches to the theme's disabled text colour.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI;
using System;

namespace Rhino.UI.Controls
{
  internal class SecondaryLabel : Label
  {
    private static Color _textColor()
    {
      return ThemeSettings.Frame.Text.Secondary;
    }

    public SecondaryLabel(string text)
    {
      Text = text;
      TextColor = _textColor();

      if (HostUtils.RunningOnOSX)
      {
        Font = EtoFonts.SmallFont;
      }
    }

    public SecondaryLabel()
    {
      TextColor = _textColor();
      if (HostUtils.RunningOnOSX)
      {
        Font = EtoFonts.SmallFont;
      }
    }

    void OnThemeChanged(object sender, EventArgs e)
    {
      TextColor = _textColor();
      Invalidate();
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Subscribing on load and unsubscribing on unload keeps the static theme event from holding
      // on to labels that are no longer shown.
      ThemeSettings.ThemeChanged += OnThemeChanged;
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);

      ThemeSettings.ThemeChanged -= OnThemeChanged;
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      // Enabled labels re-read the secondary colour, so re-enabling picks up any theme change made
      // in the meantime.
      TextColor = Enabled ? _textColor() : ThemeSettings.Frame.Text.Disabled;
    }
  }
}
