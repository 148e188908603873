/*
 * Supplies the colours, pens and brushes the SVG editor draws with. Colours come from the current
 * theme settings, with built-in defaults as a fallback. Pens, brushes and resolved colours are
 * each cached in a dictionary on one shared instance, so repeated requests return the same
 * objects. ClearCache empties all three caches, so later requests rebuild them from the current
 * settings.
 */
using Eto.Drawing;
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using static Rhino.UI.ThemeSettings;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  internal class SvgStyles
  {
    /// <summary>
    /// Selects which colour set the mode-dependent properties return. Any mode other than LightMode
    /// gets the violet edit colour, and UserOverridenMode uses the workspace background as its
    /// selection colour.
    /// </summary>
    internal enum CurrentMode
    {
      LightMode,
      DarkMode,
      UserOverridenMode,
    }

    internal CurrentMode Mode { get; set; }

    public SvgStyles() { }


    /// <summary>
    /// Value-equality key for the pen cache: requests with the same colour, thickness, cap, join
    /// and first three dash lengths share one Pen. Unused dash slots are null, so a solid pen and a
    /// dashed pen of the same colour get different keys.
    /// </summary>
    private record struct PenKey(Color Color, float Thickness, PenLineCap LineCap = PenLineCap.Square,
                                    PenLineJoin LineJoin = PenLineJoin.Miter,
                                    float? DashOne = null, float? DashTwo = null, float? DashThree = null);

    private readonly Dictionary<PenKey, Pen> Pens = [];

    private record struct BrushKey(Color Color);

    private readonly Dictionary<BrushKey, Brush> Brushes = [];

    /// <summary>
    /// Resolved colours keyed by theme key and dark-mode flag; null, true and false are cached
    /// separately, so one theme key can hold up to three entries.
    /// </summary>
    private readonly Dictionary<(string, bool?), Color> CachedColours = [];

    public Pen GetPen(Color color, float thickness = 1, PenLineCap lineCap = PenLineCap.Square,
                                                          PenLineJoin lineJoin = PenLineJoin.Miter,
                                                          params float[] dashes)
    {
      // Only the first three dash lengths go into the key; for dashes [2, 2] that gives 2, 2 and
      // null.
      var dashOne   = dashes.Length > 0 ? dashes[0] : (float?)null;
      var dashTwo   = dashes.Length > 1 ? dashes[1] : (float?)null;
      var dashThree = dashes.Length > 2 ? dashes[2] : (float?)null;

      var key = new PenKey(color, thickness, lineCap, lineJoin, dashOne, dashTwo, dashThree);

      if (!Pens.TryGetValue(key, out var pen))
      {
        // The brush comes from the brush cache, so all pens of one colour share a single
        // SolidBrush.
        pen = new Pen(this.GetBrush(color), thickness)
        {
          LineCap = lineCap,
          LineJoin = lineJoin
        };

        if (dashes is not null && dashes.Length > 0)
          pen.DashStyle = new DashStyle(0, dashes);

        Pens.Add(key, pen);
      }

      return pen;
    }

    public Brush GetBrush(Color color)
    {
      var key = new BrushKey(color);

      if (!Brushes.TryGetValue(key, out var brush))
      {
        brush = new SolidBrush(color);

        Brushes.Add(key, brush);
      }

      return brush;
    }


    internal Color SvgEdit     => Mode is CurrentMode.LightMode ? Colors.Blue : Colors.BlueViolet;
    internal Color SvgSelected => Mode switch
    {
      CurrentMode.LightMode => AppearanceSettings.SelectedObjectColor.ToEto(),
      CurrentMode.DarkMode => Colors.Coral,
      _ => WorkspaceBackground
    };

    /// <summary>
    /// Dashed edit outline, 0.2 thick with dashes of 2 on and 2 off; built on first use and cached
    /// after that.
    /// </summary>
    internal Pen SvgEditDash => GetPen(this.SvgEdit, 0.2f, dashes: [2, 2]);

    internal Pen SvgSelectPen(float thickness = 0.2f, PenLineCap lineCap = PenLineCap.Square,
                                                      PenLineJoin lineJoin = PenLineJoin.Miter)
    {
      return this.GetPen(SvgSelected, thickness, lineCap, lineJoin);
    }

    internal Color GridlineDarker => AppearanceSettings.GridThickLineColor.ToEto();

    public Color WorkspaceBackground => GetColourFromKey("Content.Background", Mode == CurrentMode.DarkMode);

    public Color WorkspaceForeground => GetColourFromKey("Content.Background", Mode == CurrentMode.LightMode);

    public Color WorkspaceBorder     => GetColourFromKey("Content.Tab.Enabled.Border", HostUtils.RunningInDarkMode);

    internal Color TextColor         => GetColourFromKey("Content.Text.Enabled", HostUtils.RunningInDarkMode);

    internal Color FrameBackground   => GetColourFromKey("Frame.Background");

    internal Color ActiveTab         => GetColourFromKey("Frame.Tab.Checked.Background", HostUtils.RunningInDarkMode);

    public Color TabHighlight => GetColourFromKey("Frame.Button.EnabledHover.Background", HostUtils.RunningInDarkMode);

    /// <summary>
    /// Returns a cached result first, then the colour from the current theme settings, then the
    /// built-in default for the key, using the dark or light variant when darkMode is given. Every
    /// result is stored under (key, darkMode), so later theme changes are not seen until ClearCache
    /// runs.
    /// </summary>
    internal Color GetColourFromKey(string key, bool? darkMode = null)
    {
      var result = Colors.Transparent;

      if (CachedColours.TryGetValue((key, darkMode), out result)) return result;

      if (ThemeSettings.Settings.Settings.TryGetValue(key, out SettingValue value) &&
          value.TryGetColor(false, out var uiColor) && uiColor.HasValue)
      {
        return CachedColours[(key, darkMode)] = uiColor.Value.ToEto();
      }

      if (!darkMode.HasValue)
      {
        if (DefaultColors.GetDefaultColor(key) is Color col)
          result = col;
      }
      else
      {
        if (DefaultColors.GetDefaultColor(key, darkMode.Value) is Color col)
          result = col;
      }

      result = Color.FromArgb(result.Rb, result.Gb, result.Bb, result.Ab);

      return CachedColours[(key, darkMode)] = result;
    }

    internal void ClearCache()
    {
      this.Pens.Clear();
      this.Brushes.Clear();
      this.CachedColours.Clear();
    }

    /// <summary>
    /// Single shared instance, so all callers use the same Mode and caches.
    /// </summary>
    public static SvgStyles Instance { get; } = new SvgStyles();
  }
}
