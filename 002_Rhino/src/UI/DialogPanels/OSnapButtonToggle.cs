/*
 * Custom-drawn toggle button that holds a nullable checked value and flips it between true and
 * false on a left click. Mouse handlers update a ButtonStateColors object with hover, pressed,
 * checked and disabled flags, and its colors drive painting. A separate pressed flag decides
 * whether a release counts as a click. Painting fills a rounded or square rectangle with a color
 * chosen from the button state, the theme and, for selection filter buttons, a per-theme color
 * kept in application settings, then centers an icon or glyph and the text. Right clicks go to an
 * OSnapViewModel taken from DataContext, and theme changes reload icons by resource id while the
 * control is loaded.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using static Rhino.PersistentSettings;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels;
using Color = Eto.Drawing.Color;
using Graphics = Eto.Drawing.Graphics;

namespace Rhino.UI.DialogPanels
{
  public sealed class OSnapButtonToggle : Drawable
  {
    #region private members

    ///<summary>Gets the control's tristate-enabled button state.</summary>
    private ButtonStateColors ButtonState { get; }

    /// <summary>
    /// Nullable so a binding can carry an indeterminate value; drawing and clicking treat null as
    /// unchecked.
    /// </summary>
    private bool? m_checked;
    private string m_text;
    /// <summary>
    /// Set by an accepted left press, and cleared only when the matching release cycles the checked
    /// state.
    /// </summary>
    private bool m_is_pressed;

    // Custom selection filter colors are stored in application settings.
    // These are persisted with Rhino's app settings so the user can adjust
    // once and keep them across sessions.
    private const string SelFilterUseColorKey = "SelectionFilterUseCheckedColor";
    private const string SelFilterColorLightKey = "SelectionFilterCheckedColorLight";
    private const string SelFilterColorDarkKey = "SelectionFilterCheckedColorDark";

    #endregion

    #region public members

    /// <summary>Raised when checked state has changed.</summary>
    public event EventHandler<EventArgs> CheckedChanged;

    /// <summary> Gets or sets a <see langword="bool"/> value indicating whether the button is checked.</summary>
    public bool? Checked
    {
      get => m_checked;
      set
      {
        // Equal values return early, so the repaint and CheckedChanged happen only on a real
        // change.
        if (m_checked == value)
          return;

        m_checked = value;
        // ButtonState has no null state, so null is shown as unchecked.
        ButtonState.IsChecked = value.GetValueOrDefault();

        Invalidate();
        CheckedChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    /// <summary>The text to display in the button.</summary>
    public string Text
    {
      get => m_text;
      set
      {
        if (m_text == value)
          return;

        m_text = value;
        SetButtonSize();
        Invalidate();
      }
    }

    /// <summary>Whether the button is part of the selection filter.</summary>
    public bool IsSelFilter { get; set; }

    /// <summary> The OSnapMode mapping for the button.</summary>
    public OsnapModes OSnapMode { get; set; }

    public Image Icon { get; set; }
    public string IconResourceId { get; set; }
    public Image DisabledIcon { get; set; }
    public string DisabledIconResourceId { get; set; }
    public string IconGlyph { get; set; }
    public int CornerRadius { get; set; } = 1;
    public bool ShowText { get; set; } = true;
    public int IconSize { get; set; } = 16;
    public float IconOffsetX { get; set; }
    public int AlignBlockWidth { get; set; }



    #endregion

    public OSnapButtonToggle()
    {
      // Placeholder until Text is set, which resizes the control through SetButtonSize.
      Size = new Size(10, 10);
      Enabled = true;

      ButtonState = new ButtonStateColors(this, true);

      EnabledChanged += (_, _) => Invalidate();
      MouseEnter += (_, _) => Invalidate();
      MouseLeave += (_, _) => Invalidate();

      MouseDown += (_, e) =>
      {
        var isLeftButton = e.Buttons == MouseButtons.Primary;
        // On macOS a Control-click arrives as a secondary button press; here it is accepted as a
        // primary click.
        if (HostUtils.RunningOnOSX &&
          Keyboard.Modifiers.HasFlag(Keys.Control) &&
          e.Buttons == MouseButtons.Alternate)
        {
          isLeftButton = true;
        }


        // Disabled buttons and other buttons leave m_is_pressed unset, so the later release does
        // nothing.
        if (!Enabled || !isLeftButton)
        {
          return;
        }

        m_is_pressed = true;
        Invalidate();
      };

      MouseUp += (_, e) =>
      {
        if (!Enabled)
        {
          return;
        }

        var isLeftButton = e.Buttons == MouseButtons.Primary;
        if (HostUtils.RunningOnOSX &&
          Keyboard.Modifiers.HasFlag(Keys.Control) &&
          e.Buttons == MouseButtons.Alternate)
        {
          isLeftButton = true;
        }

        // A release toggles only after an accepted press, so a release with no prior press changes
        // nothing; it also requires the control to still be enabled.
        if (m_is_pressed && isLeftButton)
        {
          // Example: null becomes true, true becomes false, false becomes true.
          CycleCheckedState();
          m_is_pressed = false;
          Invalidate();
        }
      };

      Paint += (s, e) =>
      {
        DrawButton(e.Graphics);
      };
    }

    #region public methods

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Subscribed here and removed in OnUnLoad, so only a loaded button reacts to theme changes.
      ThemeSettings.ThemeChanged += OnThemeChanged;
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      ThemeSettings.ThemeChanged -= OnThemeChanged;
    }

    private void OnThemeChanged(object sender, EventArgs e)
    {
      var ctl = this;
      // Deferred with AsyncInvoke; by the time it runs the control may have lost its parent or
      // been unloaded, hence the check.
      Application.Instance.AsyncInvoke(() =>
      {
        if (ctl.Parent == null || !ctl.Loaded)
        {
          return;
        }

        // Only icons given by a resource id are reloaded at IconSize for the new theme; icons
        // assigned directly stay as they are.
        if (!string.IsNullOrEmpty(IconResourceId))
        {
          Icon = Assets.Rhino.Eto.Icons.TryGet(IconResourceId, new Size(IconSize, IconSize));
        }

        if (!string.IsNullOrEmpty(DisabledIconResourceId))
        {
          DisabledIcon = Assets.Rhino.Eto.Icons.TryGet(DisabledIconResourceId, new Size(IconSize, IconSize));
        }

        ctl.Invalidate();
      });

    }

    #endregion

    #region Bindings

    /// <summary>
    /// Gets a bindable binding for the <see cref="OSnapButtonToggle.Checked" /> property.
    /// </summary>
    /// <value>The checked binding.</value>
    public BindableBinding<OSnapButtonToggle, bool?> CheckedBinding =>
      new BindableBinding<OSnapButtonToggle, bool?>(this,
        c => c.Checked, (c, v) => c.Checked = v,
        (c, h) => c.CheckedChanged += h, (c, h) => c.CheckedChanged -= h);

    /// <summary>
    /// Gets a bindable binding for the <see cref="OSnapButtonToggle.Enabled" /> property.
    /// </summary>
    /// <value>The enabled binding.</value>
    new public BindableBinding<OSnapButtonToggle, bool> EnabledBinding =>
      new BindableBinding<OSnapButtonToggle, bool>(this,
        c => c.Enabled, (c, v) => c.Enabled = v,
        (c, h) => c.EnabledChanged += h, (c, h) => c.EnabledChanged -= h);

    #endregion

    #region mouse events

    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      // Keeps ButtonState in step with Enabled so its colors show the disabled look.
      ButtonState.IsDisabled = !Enabled;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      var isLeftButton = e.Buttons == MouseButtons.Primary;
      if (HostUtils.RunningOnOSX &&
        Keyboard.Modifiers.HasFlag(Keys.Control) &&
        e.Buttons == MouseButtons.Alternate)
      {
        isLeftButton = true;
      }

      if (isLeftButton)
      {
        // The pressed look is set before base.OnMouseDown raises MouseDown, where the
        // constructor's handler records the press.
        ButtonState.IsMouseDown = true;
        // treat left mouse as only valid button click
        e.Handled = true;
        Invalidate();
      }

      base.OnMouseDown(e);

      // A macOS Control-click already counted as primary above, so it is excluded here and never
      // handled as both.
      var isRightButton = e.Buttons == MouseButtons.Alternate;
      if (HostUtils.RunningOnOSX &&
        Keyboard.Modifiers.HasFlag(Keys.Control) &&
        e.Buttons == MouseButtons.Alternate)
      {
        isRightButton = false;
      }

      if (!isRightButton)
        return; // only need to handle right mouse button

      var viewModel = DataContext as OSnapViewModel;
      if (viewModel == null)
      {
        return;
      }

      // While a one-shot mode is active, right clicks leave every button unchanged.
      if (viewModel.OneShotFilterActive || viewModel.OneShotPersistentActive)
        return;

      viewModel.DetermineRightClickCheckStates(this);

    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      // Only certain mouse buttons can flip a checkbox
      if (e.Buttons != MouseButtons.Primary)
        return;

      // Clears the pressed look; OnMouseLeave clears it too when the pointer leaves.
      ButtonState.IsMouseDown = false;
      Invalidate();
      e.Handled = true;
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      if (Enabled)
      {
        // Hover is shown only when enabled, but the control repaints either way.
        ButtonState.IsMouseOver = true;
      }
      Invalidate();
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      ButtonState.IsMouseOver = false;
      ButtonState.IsMouseDown = false;
      Invalidate();
    }

    private void CycleCheckedState()
    {
      // currently toggling between checked and unchecked since the native snap toggles are boolean
      Checked = (!Checked.GetValueOrDefault());
    }

    #endregion

    #region Drawing methods

    private void SetButtonSize()
    {
      var smallBoldFont = EtoFonts.GetUiFont(Fonts.Style.Bold, Fonts.Size.Small);
      var measuredText = smallBoldFont.MeasureString(Text);

      // Width is the bold small-font text width plus 8 pixels, rounded up; height is fixed at 18.
      // Example: text measuring 41.3 gives 50 by 18.
      Size = new Size((int)Math.Ceiling(measuredText.Width + 8), 18);
    }

    private void DrawButton(Graphics g)
    {
      DrawToggleRectangle(g);
    }

    ///<summary>Draw the toggle area when enabled or disabled.</summary>
    private void DrawToggleRectangle(Graphics g)
    {
      var rect = new RectangleF(0, 0, Width, Height);
      var fillColor = ButtonState.BackgroundColor;

      // In the Normal state the opaque fill is blended with the theme content background, weighted
      // by the fill's alpha.
      if (ButtonState.State == Internal.TabPanels.ButtonStateColors.ButtonState.Normal)
      {
        fillColor = Color.Blend(ThemeSettings.Content.Background, new Color(fillColor, 1.0f), (float)fillColor.A);
      }

      // Later rules override earlier ones: a disabled checked button uses the theme's
      // checked-pressed background, then a checked selection filter button with the custom color
      // on uses the stored color unless hovered, desaturated by 0.4 when disabled.
      if (!Enabled)
      {
        if (Checked.GetValueOrDefault())
        {
          fillColor = ThemeSettings.Content.Button.CheckedPressed.Background;
        }
      }

      if (IsSelFilter)
      {
        if (UseSelectionFilterCheckedColor())
        {
          if (Checked.GetValueOrDefault() && !ButtonState.IsMouseOver)
          {
            var darkMode = HostUtils.RunningInDarkMode;
            fillColor = GetSelectionFilterCheckedColor(darkMode);
            if (!Enabled)
              fillColor = GetDesaturatedColor(fillColor, 0.4f);
          }
        }
      }

      DrawRect(g, fillColor, rect);
      DrawIconAndText(g);
    }

    private void DrawIconAndText(Graphics g)
    {
      Image icon;
      // Selection filter buttons show DisabledIcon, falling back to Icon, whenever unchecked or
      // disabled, so the icon itself marks the state; other buttons use DisabledIcon only when
      // disabled and present.
      if (!IsSelFilter)
       icon = Enabled == false && DisabledIcon != null ? DisabledIcon : Icon;
      else if(!Checked.GetValueOrDefault(false) || !Enabled)
        icon = DisabledIcon ?? Icon;
      else
        icon = Icon;

      var hasIcon = icon != null;
      // A glyph is drawn only when no icon image is available.
      var hasGlyph = !hasIcon && !string.IsNullOrEmpty(IconGlyph);
      var hasIconContent = hasIcon || hasGlyph;
      var hasText = ShowText && !string.IsNullOrEmpty(Text);
      if (!hasIconContent && !hasText)
        return;

      // macOS Eto is more font friendly
      var font = GetFont(Checked.GetValueOrDefault() && Enabled);
      var measuredText = hasText ? g.MeasureString(font, Text) : SizeF.Empty;
      // The icon square is IconSize capped at Height - 2 and never below 8.
      var iconSize = hasIconContent ? Math.Max(8, Math.Min(IconSize, Height - 2)) : 0;
      var measuredWidth = iconSize + (hasIconContent && hasText ? 4 : 0) + (hasText ? measuredText.Width : 0);
      // AlignBlockWidth widens the block to at least that value. Example: Width 60, Height 18,
      // IconSize 16, text 30 wide: icon 16, block 16 + 4 + 30 = 50, x = (60 - 50) / 2 = 5, then 4
      // after the nudge below, and the text starts at 4 + 16 + 4 = 24.
      var blockWidth = AlignBlockWidth > 0 ? Math.Max(measuredWidth, AlignBlockWidth) : measuredWidth;

      // Center the icon and text block horizontally.
      var x = (float)Math.Max(2, (Width - blockWidth) / 2);

      if (AlignBlockWidth == 0 & hasIcon)
      {
        x = Math.Max(1, x - 1); //fine tune to look more visually centered
      }

      if (hasIconContent)
      {
        if (hasIcon)
        {
          // Passes the window's logical pixel size when the parent window exists and is not
          // disposed, otherwise null.
          g.DrawPixelPerfectImage(
            ParentWindow?.IsDisposed == false ? ParentWindow.LogicalPixelSize : (float?)null,
            icon,
            new RectangleF(x + IconOffsetX, (Height - iconSize) / 2f, (float)iconSize, iconSize));
        }
        else
        {
          // The glyph is centered inside the icon square and raised by 1.2 pixels, like the text.
          var glyphSize = g.MeasureString(font, IconGlyph);
          g.DrawText(font, ButtonState.TextColor,
            x + (iconSize - glyphSize.Width) / 2f,
            (Height - glyphSize.Height) / 2f - 1.2f,
            IconGlyph);
        }

        x += iconSize + (hasText ? 4 : 0);
      }

      if (hasText)
      {
        var textY = (Height - measuredText.Height) / 2f - 1.2f;
        g.DrawText(font, ButtonState.TextColor,
          x,
          textY,
          Text);
      }
    }

    public static Font GetFont(bool bold)
    {
      // macOS uses the small fonts and other platforms the normal ones; bold is requested for a
      // checked, enabled button.
      if (HostUtils.RunningOnOSX)
      {
        return bold ? EtoFonts.SmallBoldFont : EtoFonts.SmallFont;
      }

      return bold ? EtoFonts.NormalBoldFont : EtoFonts.NormalFont;
    }

    /// <summary>
    /// Made into a private member to possibly move to the formsAPI permanently.
    /// </summary>
    /// <param name="g"></param>
    /// <param name="fill"></param>
    /// <param name="rect"></param>
    private void DrawRect(Graphics g, Color fill, RectangleF rect)
    {
      var edgeColor = GetEdgeColor(ThemeSettings.Content.Background, HostUtils.RunningInDarkMode);
      // Width and height shrink by 1 so the one-pixel edge stays inside the control's bounds.
      var outer = new RectangleF(rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
      var aa = g.AntiAlias;
      // Antialiasing is turned off for the fill and edge and restored afterward, so later drawing
      // keeps the caller's setting.
      g.AntiAlias = false;

      // A CornerRadius of 0 or less draws a plain rectangle.
      if (CornerRadius > 0)
      {
        var path = GraphicsPath.GetRoundRect(outer, CornerRadius);
        g.FillPath(fill, path);
        g.DrawPath(edgeColor, path);
      }
      else
      {

        g.FillRectangle(fill, outer.X, outer.Y, outer.Width, outer.Height);
        g.DrawRectangle(edgeColor, outer.X, outer.Y, outer.Width, outer.Height);
      }
      g.AntiAlias = aa;
    }

    public static Color GetEdgeColor(Color backgroundColor, bool darkMode, float delta = 0.06f)
    {
      var backgroundHsl = new ColorHSL(backgroundColor);
      // Luminosity moves lighter in dark mode and darker in light mode, clamped to 0..1. Example:
      // L 0.97 in light mode gives 0.91; L 0.98 in dark mode gives 1.04, clamped to 1.
      var edgeLuminosity = backgroundHsl.L + (darkMode ? delta : -delta);
      if (edgeLuminosity < 0.0)
        edgeLuminosity = 0.0f;
      else if (edgeLuminosity > 1.0)
        edgeLuminosity = 1.0f;
      var edgeHsl = new ColorHSL(backgroundHsl.H, backgroundHsl.S, edgeLuminosity, backgroundHsl.A);
      return edgeHsl.ToColor();
    }


    public static Color GetDesaturatedColor(Color color, float delta = 0.06f)
    {
      var hsl = new ColorHSL(color);
      // Example: S 0.3 with delta 0.4 gives -0.1, clamped to 0, a gray of the same lightness.
      var s = hsl.S - delta;
      if (s < 0.0)
        s = 0f;
      var newHsl = new ColorHSL(hsl.H, s, hsl.L, hsl.A);
      return newHsl.ToColor();
    }

    public static bool UseSelectionFilterCheckedColor()
    {
      // true is passed as the fallback value for the setting.
      return RhinoAppSettings.GetBool(SelFilterUseColorKey, true);
    }

    public static Color GetSelectionFilterCheckedColor(bool darkMode)
    {
      // Light and dark themes have separate stored colors, each with its own computed default.
      var key = darkMode ? SelFilterColorDarkKey : SelFilterColorLightKey;
      var defaultColor = DefaultSelectionFilterCheckedColor(darkMode);
      System.Drawing.Color stored = RhinoAppSettings.GetColor(key, defaultColor);

      // Use full alpha for thin button-width strips.
      return Color.FromArgb(stored.R, stored.G, stored.B, 255);
    }

    private static System.Drawing.Color DefaultSelectionFilterCheckedColor(bool darkMode)
    {
      if (darkMode)
      {
        return System.Drawing.Color.FromArgb(68, 65, 54);
      }
      else
      {
        // The light default follows the current theme background, moved 60% of the way toward a
        // fixed tint.
        var bg = ThemeSettings.Content.Background;
        var tintColor = Color.FromArgb(255, 245, 220, 255);
        var tinted = Blend(bg, tintColor, 0.6f);
        return System.Drawing.Color.FromArgb(ToByte(tinted.R), ToByte(tinted.G), ToByte(tinted.B));
      }
    }

    private static Color Blend(Color baseColor, Color overlay, float alpha)
    {
      // Per-channel linear interpolation on 0..1 components, converted to 0..255. Example: base
      // 0.5, overlay 1.0, alpha 0.6 gives 0.8, stored as 204.
      return Color.FromArgb(
        ToByte(baseColor.R + (overlay.R - baseColor.R) * alpha),
        ToByte(baseColor.G + (overlay.G - baseColor.G) * alpha),
        ToByte(baseColor.B + (overlay.B - baseColor.B) * alpha), 255);
    }

    private static int ToByte(float value01)
    {
      // Scales, rounds and clamps: 0.8 gives 204, 1.2 gives 255, -0.1 gives 0.
      return Math.Max(0, Math.Min(255, (int)Math.Round(255.0f * value01)));
    }

    #endregion
  }
}
