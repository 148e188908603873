/*
 * Hosts a content panel and keeps its background in step with the application paint colors. Six
 * paint colors are cached; on load and on each settings change the cache is compared with the
 * current settings, and only a difference refreshes the cache and background and raises a style
 * change. The settings handler is attached on load and removed when the content unloads.
 */
using Rhino.ApplicationSettings;
using System;
using System.Collections.Generic;
using System.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class HostPanel : Panel
  {
    Dictionary<PaintColor, Color> Colors
    {
      get;
    } = new Dictionary<PaintColor, Color>();

    public HostPanel(Panel content)
    {
      // Fills the cache before load so GetPaintColor already works here.
      UpdateColors();
      Content = content;
      content.UnLoad += (s, e) => RhinoApp.AppSettingsChanged -= OnAppSettingsChanged;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      UpdateColors();
      BackgroundColor = GetPaintColor(PaintColor.Background);
      OnStyleChanged(EventArgs.Empty);
      RhinoApp.AppSettingsChanged += OnAppSettingsChanged;
    }

    /// <summary>
    /// Only the colors listed in PaintColors are cached; any other value is missing from the
    /// dictionary and the lookup throws.
    /// </summary>
    public Eto.Drawing.Color GetPaintColor(PaintColor paintColor) => Colors[paintColor].ToEto();

    static PaintColor[] PaintColors
    {
      get;
    } = new[]
      {
          PaintColor.PanelControl,
          PaintColor.PanelControlText,
          PaintColor.TabSelectedColor,
          PaintColor.TabUnselectedColor,
          PaintColor.Background,
          PaintColor.TextBox,
      };

    void OnAppSettingsChanged(object sender, EventArgs e)
    {
      ApplyChangedColors();
    }

    void ApplyChangedColors()
    {
      if (ColorsChanged())
      {
        UpdateColors();
        BackgroundColor = GetPaintColor(PaintColor.Background);
        // The style change is posted to run later on the UI thread instead of inside the settings
        // handler.
        Eto.Forms.Application.Instance.AsyncInvoke(() =>
        {
          OnStyleChanged(EventArgs.Empty);
        });
      }
    }

    void UpdateColors()
    {
      foreach (var paintColor in PaintColors)
      {
        Colors[paintColor] = AppearanceSettings.GetPaintColor(paintColor);
      }
    }

    bool ColorsChanged()
    {
      foreach (var paintColor in PaintColors)
      {
        // The first differing color is enough to report a change.
        if (Colors[paintColor] != AppearanceSettings.GetPaintColor(paintColor))
          return true;
      }
      return false;
    }
  }
}
