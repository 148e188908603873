/*
 * Maps named interface colors onto Rhino's appearance settings and switches the whole set between
 * dark and light presets. Each UIColor resolves its name either as a PaintColor member or as a
 * static AppearanceSettings property found by reflection, then reads, writes or looks up the
 * preset default through that route. GetAllColors builds a fresh UIColors table of grouped names
 * on each call. MakeDark and MakeLight collect the preset defaults of four groups into a
 * name-to-color dictionary and write it back to every group with a matching name. IsDark and
 * IsLight compare the current colors against the same dictionaries, so detection and application
 * always use identical presets.
 */
using Eto.Drawing;

using Rhino.ApplicationSettings;
using System.Collections.Generic;
using System;
using System.Reflection;
using Rhino;
using Rhino.Runtime;
using Rhino.UI;

#pragma warning disable 1591 // disable warnings about docs for this internal class
namespace Rhino.UI.Internal.TabPanels
{
  internal static class ColorModes
  {
    #region Utility classes for manipulating arrays of UI colors
    /// <summary>
    /// Custom means the current colors match neither preset; applying it changes nothing.
    /// </summary>
    public enum ColorMode { Dark, Light, Custom }

    public enum ColorGroup
    {
      Textbox,
      UIPageColors,
      UIText,
      ViewportAccent,
      NewObject,
      OtherColors,
    }

    /// <summary>
    /// One setting addressed only by its string name, which must match a PaintColor member or a
    /// static AppearanceSettings property of type System.Drawing.Color to have any effect.
    /// </summary>
    public class UIColor
    {
      public UIColor(string settingName)
      {
        Name = settingName;
      }

      public string Name { get; }
      /// <summary>
      /// Sentinel returned by Color and GetDefault when the name resolves to neither lookup route.
      /// </summary>
      public static Color UnsetColor { get; } = new Color {
        R = 0.0f,
        G = 0.1f,
        B = 0.2f,
        A = 0.3f
      };

      public Color Color
      {
        get
        {
          // PaintColor names take priority over reflection; for these the theme hook is consulted
          // first, and the appearance setting is used only when the hook yields no value.
          if (Enum.TryParse(Name, out PaintColor wellKnownColor))
          {
            var newColor = ThemeSettings.GetPaintColorHook(wellKnownColor);
            if (!newColor.HasValue)
            {
              return AppearanceSettings.GetPaintColor(wellKnownColor).ToEto();
            }
            return newColor.Value.ToEto();
          }
          // Static property, so Invoke below passes a null target; a missing property or a
          // non-Color value falls through to UnsetColor.
          var propertyGetter = typeof(AppearanceSettings)
            .GetProperty(Name)
            ?.GetGetMethod();
          if (propertyGetter != null)
          {
            var theValue = propertyGetter.Invoke(null, null);
            if (theValue is System.Drawing.Color systemColor)
              return systemColor.ToEto();
          }
          return UnsetColor;
        }
        // Writes go straight to AppearanceSettings without the theme hook; a name with no matching
        // property or no setter is silently ignored.
        set {
          if (Enum.TryParse(Name, out PaintColor wellKnownColor))
          {
            AppearanceSettings.SetPaintColor(wellKnownColor, value.ToSystemDrawing());
            return;
          }
          var propertySetter = typeof(AppearanceSettings)
            .GetProperty(Name)
            ?.GetSetMethod();
          propertySetter?.Invoke(null, new object[] {value.ToSystemDrawing()});
        }
      }

      public Color GetDefault(bool darkMode)
      {
        if (Enum.TryParse(Name, out PaintColor wellKnownColor))
        {
          var newColor = DefaultColors.GetDefaultPaintColor(darkMode, wellKnownColor);
          if (!newColor.HasValue)
          {
            return AppearanceSettings.DefaultPaintColor(wellKnownColor, darkMode).ToEto();
          }
          return newColor.Value;
        }
        // Non-paint defaults come from an instance state object for the requested mode, read
        // through its own property of the same name; a null state falls through to UnsetColor.
        var defaultState = AppearanceSettings.GetDefaultState(darkMode);
        var propertyGetter = defaultState?.GetType().GetProperty(Name)
          ?.GetGetMethod();
        if (propertyGetter != null)
        {
          var theValue = propertyGetter.Invoke(defaultState, null);
          if (theValue is System.Drawing.Color systemColor)
            return systemColor.ToEto();
        }
        return UnsetColor;
      }
    }

    public class UIColorGroup
    {
      public UIColorGroup(params UIColor[] colors)
      {
        Colors = colors;
      }

      public void SetColor(Color color)
      {
        foreach (var uiColor in Colors)
          uiColor.Color = color;
      }

      public UIColor[] Colors { get; }

      /// <summary>
      /// Indexer assignment, so a name already in the dictionary is overwritten rather than
      /// throwing; later groups win.
      /// </summary>
      public void AddColorToList(Dictionary<string, Color> colors, bool darkMode)
      {
        foreach (var uiColor in Colors)
          colors[uiColor.Name] = uiColor.GetDefault(darkMode);
      }

      public void AddColorToList(Dictionary<string, Color> colors, Color color)
      {
        foreach (var uiColor in Colors)
          colors[uiColor.Name] = color;
      }

      /// <summary>
      /// Colors whose names are absent from the dictionary keep their current value.
      /// </summary>
      public void ApplyColorDictionary(Dictionary<string, Color> colors)
      {
        foreach (var uiColor in Colors)
        {
          if (colors.TryGetValue(uiColor.Name, out Color color))
            uiColor.Color = color;
        }
      }
    }

    /// <summary>
    /// Groups keyed by ColorGroup; the preset methods below call Group without null checks and so
    /// rely on GetAllColors having added Textbox, UIText, UIPageColors and OtherColors.
    /// </summary>
    public class UIColors : Dictionary<ColorGroup, UIColorGroup>
    {
      public UIColorGroup Group(ColorGroup colorGroup)
      {
        // Returns null for a group that was never added.
        return TryGetValue(colorGroup, out UIColorGroup uiColorGroup) ? uiColorGroup : null;
      }

      static Color CalculateBlendedStartColor(Color normalEndColor, Color textColor)
      {
        return Color.Blend(normalEndColor, textColor, 0.07f);
      }
      #endregion
      #region Setup Colors for UI

      /// <summary>
      /// Only four groups are gathered, so ViewportAccent colors are never written by the presets.
      /// DefaultLayerColor is still set because OtherColors lists it under the same name as
      /// NewObject does.
      /// </summary>
      Dictionary<string, Color> CalculateDarkColors(Color baseColor, Color accentColor)
      {
        var colors = new Dictionary<string, Color>();
        Group(ColorGroup.Textbox).AddColorToList(colors, true);
        Group(ColorGroup.UIText).AddColorToList(colors, true);
        Group(ColorGroup.UIPageColors).AddColorToList(colors, true);
        Group(ColorGroup.OtherColors).AddColorToList(colors, true);
        return colors;
      }
      #endregion
      /// <summary>
      /// Writes only when the dictionary holds a key equal to the enum member's name.
      /// </summary>
      static void SetPaintColor(PaintColor paintColor, Dictionary<string, Color> colors)
      {
        if (colors.TryGetValue($"{paintColor}", out Color color))
          AppearanceSettings.SetPaintColor(paintColor, color.ToSystemDrawing());
      }

      void ApplyColorDictionary(Dictionary<string, Color> colors)
      {
        // Every group is visited, including those that contributed nothing, so any color sharing a
        // name with a gathered one is also updated.
        foreach (var kv in this)
        {
          kv.Value.ApplyColorDictionary(colors);
        }
      }

      public void MakeDark(Color baseColor, Color accentColor)
      {
        try
        {
          // The dark colour set is written, then the mode flag is switched. Failures are logged
          // and swallowed.
          ApplyColorDictionary(CalculateDarkColors(baseColor, accentColor));
          // Reached only if every write succeeded; an exception partway leaves some colors changed
          // and the mode flag untouched.
          AdvancedSettings.DarkMode = true;
        }
        catch (Exception ex)
        {
          TabPanelUtilities.DumpException(ex);
        }
      }

      public bool IsDark(Color baseColor, Color accentColor)
      {
        // Theme-level paint colors must already be at their dark defaults, otherwise no per-color
        // comparison is done.
        if (!DefaultColors.ThemeColorsAreSetToDefault(true))
          return false;
        var colors = CalculateDarkColors(baseColor, accentColor);

        foreach (var kv in this)
        {
          var csGroup = kv.Value;
          foreach (var uiColor in csGroup.Colors)
          {
            if (colors.TryGetValue(uiColor.Name, out Color color))
            {
              // Uses tolerance because values round-trip through System.Drawing bytes and Eto
              // floats.
              if (FuzzyAreDifferent(uiColor.Color, color))
                return false;
            }
          }
        }

        // Exact byte comparison against the preset; these keys exist because OtherColors lists all
        // four selection-window names.
        if (AppearanceSettings.SelectionWindowStrokeColor !=
            colors["SelectionWindowStrokeColor"].ToSystemDrawing())
          return false;

        if (AppearanceSettings.SelectionWindowCrossingStrokeColor !=
            colors["SelectionWindowCrossingStrokeColor"].ToSystemDrawing())
          return false;

        if (AppearanceSettings.SelectionWindowFillColor !=
            colors["SelectionWindowFillColor"].ToSystemDrawing())
          return false;

        if (AppearanceSettings.SelectionWindowCrossingFillColor !=
            colors["SelectionWindowCrossingFillColor"].ToSystemDrawing())
          return false;

        // This could be more exhaustive if needed, but the changes above and to the isLight function
        // should detect customized rectangle colors
        return true;
      }

      Dictionary<string, Color> CalculateLightColors(Color baseColor, Color accentColor)
      {
        var colors = new Dictionary<string, Color>();
        Group(ColorGroup.UIPageColors).AddColorToList(colors, false);
        Group(ColorGroup.Textbox).AddColorToList(colors, false);
        Group(ColorGroup.UIText).AddColorToList(colors, false);
        Group(ColorGroup.OtherColors).AddColorToList(colors, false);
        return colors;
      }

      public void MakeLight(Color baseColor, Color accentColor)
      {
        try
        {
          // Same order and failure handling as MakeDark: colors are applied first, and the flag is
          // cleared only on success.
          ApplyColorDictionary(CalculateLightColors(baseColor, accentColor));
          AdvancedSettings.DarkMode = false;
        }
        catch (Exception ex)
        {
          TabPanelUtilities.DumpException(ex);
        }
      }

      /// <summary>
      /// Channels are floats in 0 to 1, and a channel differs only when the gap exceeds one byte
      /// step. Example: 0.500 against 0.503 gives 0.003, under 1/255 (about 0.0039), so they count
      /// as equal.
      /// </summary>
      bool FuzzyAreDifferent(Color c1, Color c2)
      {
        return Math.Abs(c1.R - c2.R) > 1.0f / 255.0f ||
               Math.Abs(c1.G - c2.G) > 1.0f / 255.0f ||
               Math.Abs(c1.B - c2.B) > 1.0f / 255.0f ||
               Math.Abs(c1.A - c2.A) > 1.0f / 255.0f;
      }

      public bool IsLight(Color baseColor, Color accentColor)
      {
        // Mirrors IsDark with the light defaults; a theme not at light defaults is never reported
        // as light.
        if (!DefaultColors.ThemeColorsAreSetToDefault(false))
          return false;
        var colors = CalculateLightColors(baseColor, accentColor);

        foreach (var kv in this)
        {
          var csGroup = kv.Value;
          foreach (var uiColor in csGroup.Colors)
          {
            if (colors.TryGetValue(uiColor.Name, out Color color))
            {
              if (FuzzyAreDifferent(uiColor.Color, color))
                return false;
            }
          }
        }

        if (AppearanceSettings.SelectionWindowStrokeColor !=
            colors["SelectionWindowStrokeColor"].ToSystemDrawing())
          return false;

        if (AppearanceSettings.SelectionWindowCrossingStrokeColor !=
            colors["SelectionWindowCrossingStrokeColor"].ToSystemDrawing())
          return false;

        if (AppearanceSettings.SelectionWindowFillColor !=
            colors["SelectionWindowFillColor"].ToSystemDrawing())
          return false;

        if (AppearanceSettings.SelectionWindowCrossingFillColor !=
            colors["SelectionWindowCrossingFillColor"].ToSystemDrawing())
          return false;

        // This could be more exhaustive if needed, but the changes above and to the isDark function
        // should detect customized rectangle colors
        return true;
      }
    }

    /// <summary>
    /// Each call creates new, unshared objects; because the colors are read live from settings, the
    /// same table reflects later changes.
    /// </summary>
    public static UIColors GetAllColors()
    {
      var uiColors = new UIColors();
      uiColors.Add(ColorGroup.Textbox, new UIColorGroup(
        new UIColor("CommandPromptBackgroundColor")
      ));
      uiColors.Add(ColorGroup.UIPageColors, new UIColorGroup(
        new UIColor("PageviewPaperColor")
      ));
      uiColors.Add(ColorGroup.UIText, new UIColorGroup(
        new UIColor("CommandPromptTextColor")
      ));
      uiColors.Add(ColorGroup.ViewportAccent, new UIColorGroup(
        new UIColor("WorldCoordIconXAxisColor"),
        new UIColor("WorldCoordIconYAxisColor"),
        new UIColor("WorldCoordIconZAxisColor"),
        new UIColor("LockedObjectColor")
      ));
      uiColors.Add(ColorGroup.NewObject, new UIColorGroup(
        new UIColor("DefaultLayerColor"),
        new UIColor("DefaultObjectColor")
      ));
      // Holds DefaultLayerColor a second time and the four selection-window names that IsDark and
      // IsLight index directly.
      uiColors.Add(ColorGroup.OtherColors, new UIColorGroup(
        new UIColor("ViewportBackgroundColor"),
        new UIColor("GridThickLineColor"),
        new UIColor("GridThinLineColor"),
        new UIColor("GridXAxisLineColor"),
        new UIColor("GridYAxisLineColor"),
        new UIColor("GridZAxisLineColor"),
        new UIColor("CrosshairColor"),
        new UIColor("DefaultLayerColor"),
        new UIColor("EditCandidateColor"),
        new UIColor("FeedbackColor"),
        new UIColor("FrameBackgroundColor"),
        new UIColor("SelectedObjectColor"),
        new UIColor("TrackingColor"),
        new UIColor("SelectionWindowFillColor"),
        new UIColor("SelectionWindowStrokeColor"),
        new UIColor("SelectionWindowCrossingFillColor"),
        new UIColor("SelectionWindowCrossingStrokeColor")
      ));
      return uiColors;
    }
    #region Color-related public API

    public static ColorMode DetectModeFromCurrentColors()
    {
      // On macOS detection short-circuits to Custom without reading any colors.
      if (HostUtils.RunningOnOSX)
        return ColorMode.Custom; // on mac, we don't support setting colors directly

      var colors = GetAllColors();
      // Dark is tested first, so a configuration matching both presets reports Dark.
      if (colors.IsDark(DefaultDarkModeBaseColor, DefaultDarkModeAccentColor))
        return ColorMode.Dark;
      if (colors.IsLight(DefaultLightModeBaseColor, DefaultLightModeAccentColor))
        return ColorMode.Light;
      return ColorMode.Custom;
    }

    /// <summary>
    /// 50/255 is about 0.196 per channel.
    /// </summary>
    public static Color DefaultDarkModeBaseColor => new Color((50f / 255), (50f / 255), (50f / 255));
    public static Color DefaultLightModeBaseColor => new Color(0.917f, 0.925f, 0.941f);
    public static Color DefaultDarkModeAccentColor => new Color(40f / 255.0f, 40f / 255.0f, 40f / 255.0f);
    public static Color DefaultLightModeAccentColor => Colors.White;


    public static void SetColorMode(ColorMode colorMode, Color baseColor, Color accentColor)
    {
      CalculateColors(colorMode, baseColor, accentColor);
    }
    #endregion
    #region Color Dialog Action
    /// <summary>
    /// Switches the interface to the dark or light color mode; custom mode leaves colors unchanged
    /// </summary>
    /// <param name="mode">dark, light, or custom</param>
    /// <param name="baseColor">Interface color</param>
    /// <param name="accentColor">text entry controls color</param>
    public static void CalculateColors(ColorMode mode, Color baseColor, Color accentColor)
    {
      // Builds a fresh table so the current settings are read at call time.
      var colors = GetAllColors();
      switch (mode)
      {
        case ColorMode.Dark:
          colors.MakeDark(baseColor, accentColor);
          break;
        case ColorMode.Light:
          colors.MakeLight(baseColor, accentColor);
          break;
        // Custom and any other value fall through without touching colors or the dark-mode flag.
        default:
          break;
      }
    }
    #endregion Color Dialog Action
  }
}
