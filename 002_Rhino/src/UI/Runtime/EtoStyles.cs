/*
 * Registers Rhino's platform-wide Eto customisations: Rhino color dialog handlers, the debug
 * control inspector, translation of Eto's built-in strings, and images beside button text.
 * Localization works through the Application.LocalizeString event. LocalizeEtoString answers that
 * event from a per-type table of lazily built string maps, and falls back to a base type or
 * interface when the exact type has no entry.
 */
using Eto;
using Eto.Forms;
using Eto.Forms.ThemedControls;
using Eto.Drawing;
using Rhino.Runtime;
using Rhino.UI.Forms;
using Rhino.UI.Controls;
using System;
using System.Collections.Generic;
using static Rhino.PersistentSettings;

namespace Rhino.UI.Runtime
{
  internal static class EtoStyles
  {
    /// <summary>
    /// Defines only None, so any other bits held in the stored setting have no named flag here.
    /// </summary>
    internal enum EtoStyleFeatures
    {
      None = 0,
    }

    /// <summary>
    /// Persisted in the application settings under Options.EtoStyleFeatures with None as the
    /// default; Features reads the current value on each access.
    /// </summary>
    internal static readonly Rhino.UI.Internal.DockBars.CommandBars.FlagsEnumSetting<EtoStyleFeatures> FeatureSettings =
      new Rhino.UI.Internal.DockBars.CommandBars.FlagsEnumSetting<EtoStyleFeatures>(RhinoAppSettings, "Options.EtoStyleFeatures", EtoStyleFeatures.None);

    internal static EtoStyleFeatures Features => FeatureSettings.Value;

    public static void Apply(Platform platform)
    {
      UseEtoColorDialog(platform);
      EtoInspector.Enable();

      Style.Add<Application>(null, app =>
      {
        app.LocalizeString += LocalizeEtoString;
      });

      Style.Add<Button>(null, button =>
      {
        // allow images next to text.
        // since buttons in rhino are all text only currently, this doesn't affect
        // color icons used in toolbars
        button.ImageNextToText = true;
      });
    }

    /// <summary>
    /// Keyed by the Eto type that raises the localize request. Each inner map is built on first
    /// use, so Localization.LocalizeString runs only for types that actually ask. Inner keys are
    /// the English text Eto passes in.
    /// </summary>
    private static Dictionary<Type, Lazy<Dictionary<string, string>>> _localizedStrings = new Dictionary<Type, Lazy<Dictionary<string, string>>>
    {
      {
        typeof(Keys), new Lazy<Dictionary<string, string>>(() => new Dictionary<string, string>
        {
          { "Ctrl", Localization.LocalizeString("Ctrl", 1736) },
          { "Alt", Localization.LocalizeString("Alt", 1737) },
          { "Shift", Localization.LocalizeString("Shift", 1738) },
          { "Win", Localization.LocalizeString("Win", 1739) },
          { "Tab", Localization.LocalizeString("Tab", 3440) },
          { "⇥", Localization.LocalizeString("Tab", 3441) },
        })
      },
      {
        typeof(ThemedCollectionEditor), new Lazy<Dictionary<string, string>>(() => new Dictionary<string, string>
        {
          { "Members", Localization.LocalizeString("Members", 1740) },
          { "Properties", Localization.LocalizeString("Properties", 1741) },
        })
      },
      {
        typeof(ThemedPropertyGrid), new Lazy<Dictionary<string, string>>(() => new Dictionary<string, string>
        {
          { "Cancel", Localization.LocalizeString("Cancel", 1742) },
          { "Misc", Localization.LocalizeString("Misc", 1743) },
          { "{0} Array", Localization.LocalizeString("{0} Array", 1744) },
          { "(Collection)", Localization.LocalizeString("(Collection)", 2739) },
          { "OK", Localization.LocalizeString("OK", 2741) },
        })
      },
      {
        typeof(MenuBar), new Lazy<Dictionary<string, string>>(() => new Dictionary<string, string>()
        {
          {"&File", Localization.LocalizeString("&File", 2742)},
          {"&Edit", Localization.LocalizeString("&Edit", 2743)},
          {"&View", Localization.LocalizeString("&View", 2744)},
          {"&Window", Localization.LocalizeString("&Window", 2745)},
          {"&Help", Localization.LocalizeString("&Help", 2746)}
        })
      },
      {
        typeof(MessageBox.IHandler), new Lazy<Dictionary<string, string>>(() => new Dictionary<string, string>()
        {
          {"OK", Localization.LocalizeString("OK", 2741)},
          {"Cancel", Localization.LocalizeString("Cancel", 1742)},
          {"Yes", Localization.LocalizeString("Yes", 1820)},
          {"No", Localization.LocalizeString("No", 1822)}
        })
      },
    };

    private static void LocalizeEtoString(object sender, LocalizeEventArgs e)
    {
      var sourceType = e.Source.GetType();
      // The exact type is tried first, then the first registered key that the source type derives
      // from or implements, so a platform message box handler matches MessageBox.IHandler. If
      // several keys fit, dictionary order decides.
      if (!_localizedStrings.TryGetValue(sourceType, out var dict))
      {
        foreach (var item in _localizedStrings)
        {
          if (item.Key.IsAssignableFrom(sourceType))
          {
            dict = item.Value;
            break;
          }
        }
      }

      // Text with no entry, or a source with no table, leaves LocalizedText untouched, so Eto
      // keeps its own string.
      if (dict?.Value.TryGetValue(e.Text, out string text) == true)
      {
        e.LocalizedText = text;
      }
    }

    private static void UseEtoColorDialog(Platform platform)
    {
      // Each request for either dialog interface gets a fresh RhinoColorDialogHandler.
      platform.Add<ColorDialog.IHandler>(() => new RhinoColorDialogHandler());
      platform.Add<ColorListDialog.IHandler>(() => new RhinoColorDialogHandler());

      // bug 141745, 142708: Themed Color Picker will not respond to mouse down when editing plugin color options dialog.
      // Restore the old behavior for Mac-only
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
        platform.Add<ColorPicker.IHandler>(() => new ThemedColorPickerHandler { Height = 18 });
    }
  }
}
