using System;
using System.Linq;

using Eto.Forms;

using Rhino.UI;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Mimics <see cref="Rhino.UI.Controls.BasePanel"/>. <para/>
  /// However, since Rhino's Basepanel uses Rhino's internal theme,
  /// we need to <see cref="UseFrameColor"/> to use respective frame/background colors.
  /// To keep track of color changes, we therefore re-execute the code from 
  /// <see cref="SetColorChangedHooks(bool)"/> when the theme changes. <para/>
  /// </summary>
  internal class BaseTableLayout : TableLayout, IBaseControl
  {
    public BaseTableLayout(bool useFrameColor)
    {
      this.UseFrameColor = useFrameColor;
      this.UpdateBackgroundColor();
    }

    public bool UseFrameColor { get; }

    public void UpdateBackgroundColor()
    {
      // Guards against setting a color on a disposed control, which the theme event or a late call
      // could otherwise reach.
      if (!this.IsDisposed)
      {
        var col = this.UseFrameColor ? TabPanelColors.FrameBackgroundColor : TabPanelColors.BackgroundColor;
        if (this.BackgroundColor != col) this.BackgroundColor = col;
      }
    }

    private void SetColorChangedHooks(bool set)
    {
      // Removing before adding keeps at most one subscription, even when load completes more than
      // once.
      ThemeSettings.ThemeChanged -= this.OnColorThemeChanged;
      if (set)
        ThemeSettings.ThemeChanged += this.OnColorThemeChanged;
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // Detaches after base disposal; the disposed checks in the handler cover any event raised in
      // between.
      this.SetColorChangedHooks(set: false);
    }
    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      this.SetColorChangedHooks(set: true);
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      this.SetColorChangedHooks(set: false);
    }

    protected virtual void OnColorThemeChanged(object sender, EventArgs e)
    {
      if (!IsDisposed)
      {
        this.UpdateBackgroundColor();
        // Redraws only when loaded and visible; hidden layouts pick up the new color when next
        // shown.
        if (this.Loaded && this.Visible)
          this.Invalidate();
      }
    }
  }
}
