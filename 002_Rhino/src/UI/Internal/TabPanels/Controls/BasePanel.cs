using System;
using System.Linq;

using Eto.Drawing;
using Eto.Forms;

using Rhino.UI;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Mimics <see cref="Rhino.UI.Controls.BasePanel"/>. <para/>
  /// However, since Rhino's Basepanel uses Rhino's internal theme,
  /// we need to <see cref="UseFrameColor"/> to use respective frame/background colors.
  /// To keep track of color changes, we therefore re-execute the code from 
  /// <see cref="SetHooks(bool)"/> when the theme changes. <para/>
  /// </summary>
  class BasePanel : Panel, IBaseControl
  {
    /// <summary>
    /// Sets the background once at construction so the panel has its theme color before it is ever
    /// loaded.
    /// </summary>
    public BasePanel(bool useFrameColor)
    {
      this.UseFrameColor = useFrameColor;
      this.UpdateBackgroundColor();
    }

    public bool UseFrameColor { get; }

    public void UpdateBackgroundColor()
    {
      //check, might be loaded several time
      var col = this.UseFrameColor ? TabPanelColors.FrameBackgroundColor : TabPanelColors.BackgroundColor;
      // Assigns only when the color differs, so repeated loads or theme events cause no needless
      // repaint.
      if (this.BackgroundColor != col) this.BackgroundColor = col;
    }

    protected override void Dispose(bool disposing)
    {
      this.SetHooks(set: false);
      base.Dispose(disposing);
    }
    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      this.SetHooks(set: true);
    }
    /// <summary>
    /// Detaching on unload keeps the static theme event from holding this panel alive while it is
    /// not shown.
    /// </summary>
    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      this.SetHooks(false);
    }
    private void SetHooks(bool set)
    {
      // Always unsubscribes first, so repeated loads add no duplicate handler and a false argument
      // simply detaches.
      ThemeSettings.ThemeChanged -= this.OnColorThemeChanged;
      if (set)
        ThemeSettings.ThemeChanged += this.OnColorThemeChanged;
    }

    /// <summary>
    /// ApplyRhinoColorChanges receives UseFrameColor so the frame or normal choice survives theme
    /// changes.
    /// </summary>
    protected virtual void OnColorThemeChanged(object sender, EventArgs e)
    {
      this.ApplyRhinoColorChanges(this.UseFrameColor);
    }
  }
}
