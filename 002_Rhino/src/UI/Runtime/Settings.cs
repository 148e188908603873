/*
 * Stores UI preferences as typed values in a persistent settings node for the running Rhino id,
 * under UI/Settings. Each property reads its value with a default and writes it back under the
 * property's own name.
 */
using System;
using System.Linq;
using Rhino.UI;
using Rhino.Runtime;

namespace Rhino.UI.Runtime
{
  static class Settings
  {
    static PersistentSettings g_settings_dictionary;

    /// <summary>
    /// Created on first use and cached; if any step returns null, the next access retries.
    /// </summary>
    internal static PersistentSettings SettingsDictionary => g_settings_dictionary ?? (g_settings_dictionary =
      PersistentSettings.FromPlugInId(RhinoApp.CurrentRhinoId)?
      .AddChild("UI")?
      .AddChild("Settings"));

    public static double TextChangingEventsDelay
    {
      // The default is 1.0 on macOS and 0.75 elsewhere; reads and writes are both clamped, so
      // storing -2 saves 0.
      get => Math.Max(0.0, SettingsDictionary.GetDouble(nameof(TextChangingEventsDelay), Rhino.Runtime.HostUtils.RunningOnOSX ? 1.0 : 0.75));
      set => SettingsDictionary.SetDouble(nameof(TextChangingEventsDelay), Math.Max(0.0, value));
    }

    public static double StepEventsDelay
    {
      get => Math.Max(0.0, SettingsDictionary.GetDouble(nameof(StepEventsDelay), 0.75));
      set => SettingsDictionary.SetDouble(nameof(StepEventsDelay), Math.Max(0.0, value));
    }

    public static bool ColorPanelUseDecimals
    {
      get => SettingsDictionary.GetBool(nameof(ColorPanelUseDecimals), false);
      set => SettingsDictionary.SetBool(nameof(ColorPanelUseDecimals), value);
    }

    public static string ColorPanelSelectedPane
    {
      get => SettingsDictionary.GetString(nameof(ColorPanelSelectedPane), null);
      set => SettingsDictionary.SetString(nameof(ColorPanelSelectedPane), value);
    }

    public static Eto.Drawing.Color[] ColorPanelSwatches
    {
      // Swatches are stored as color strings and parsed back in order; a missing list yields an
      // empty array.
      get => SettingsDictionary.GetStringList(nameof(ColorPanelSwatches), Array.Empty<string>())?
                .Select(val => Eto.Drawing.Color.Parse(val))?.ToArray() ?? Array.Empty<Eto.Drawing.Color>();

      set
      {
        // Only the first 50 swatches are saved as hex strings; a null value stores null.
        var settings_strings = value?.Select(r => r.ToHex()).Take(50).ToArray();
        SettingsDictionary.SetStringList(nameof(ColorPanelSwatches), settings_strings);
      }
    }

    public static bool NotesRestoreCursorPosition
    {
      get => SettingsDictionary.GetBool(nameof(NotesRestoreCursorPosition), false);
      set => SettingsDictionary.SetBool(nameof(NotesRestoreCursorPosition), value);
    }
  }
}
