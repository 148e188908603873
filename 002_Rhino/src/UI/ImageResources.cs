/*
 * Turns SVG icons into Eto bitmaps, System.Drawing bitmaps and multi-resolution Eto icons. An icon
 * is found either by GUID through an embedded id map or by manifest resource name. The id map is
 * loaded lazily from an embedded text file, then overridden by IconSwitch entries in the
 * application settings. GUID lookups prefer dark-mode variants by name suffix and fall back to the
 * plain SVG. Rendering goes through DrawingUtilities, and Eto bitmaps pass each pixel through a
 * colour transform whenever any of the static adjustment properties differs from its default. A
 * browse dialog for picking an image id and helpers that test whether an SVG renders as
 * transparent sit alongside.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Eto.Drawing;
using Icon = Eto.Drawing.Icon;
using Bitmap = Eto.Drawing.Bitmap;
using Rhino.UI.Internal;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Forms;

namespace Rhino.UI
{
  public static class ImageResources
  {
    /// <summary>
    /// Maps an image id to a pair of resource names, filled on first read of ImageIdMap. Lookups in
    /// SvgFromResourceId build names from the first item only; dark variants are found by suffix.
    /// </summary>
    private static Dictionary<Guid, Tuple<string, string>> _idMap;

    /// <summary>
    /// These global pixel adjustments are read by CreateEtoBitmapHelper for every Eto bitmap it
    /// renders. The defaults are the identity, and any non-default value turns on the per-pixel
    /// transform.
    /// </summary>
    internal static double contrast { get; set; } = 1.0;
    internal static double gamma { get; set; } = 1.0;
    internal static int brightness { get; set; } = 0;
    internal static double rMultiplier { get; set; } = 1.0;
    internal static double gMultiplier { get; set; } = 1.0;
    internal static double bMultiplier { get; set; } = 1.0;
    internal static double saturation { get; set; } = 1.0;
    internal static bool invert { get; set; } = false;
    internal static double opacity { get; set; } = 1.0;
    /// <summary>
    /// Shift in degrees; it is divided by 360 before being added to the hue.
    /// </summary>
    internal static double hueShift { get; set; } = 0.0;
    /// <summary>
    /// RGB in the low 24 bits; 0 turns tinting off regardless of tintStrength.
    /// </summary>
    internal static int tintColor { get; set; } = 0;
    internal static double tintStrength { get; set; } = 0.0;

    /// <summary>
    /// Shows the image browser in a modal OK/Cancel dialog and returns the chosen id. Returns
    /// Guid.Empty when the dialog is cancelled or nothing is selected. Double-clicking a cell while
    /// an item is selected closes the dialog with Success, as OK does.
    /// </summary>
    internal static Guid Browse(string title, Eto.Forms.Control parent)
    {
      var panel = new ImageResourcesBrowserPanel();
      var dlg = new CommandDialog
      {
        Title = title,
        Buttons = CommandDialog.ShowButtons.OKCancel,
        Resizable = true,
        Size = new Eto.Drawing.Size(225, 400),
        MinimumSize = new Eto.Drawing.Size(225, 225),
        Content = panel
      };
      dlg.SetPositionType(panel.GetType());
      dlg.SetPositionType(panel.GetType());
      panel.GridView.CellDoubleClick += (s, e) =>
      {
        if(panel.GridView.ViewModel.Selected != null)
        {
          dlg.Close(Rhino.Commands.Result.Success);
        }
      };
      // Vetoes a Success close while nothing is selected, so pressing OK without a choice leaves
      // the dialog open.
      dlg.Closing += (s, e) =>
      {
        if (dlg.Result == Rhino.Commands.Result.Success && panel.GridView.ViewModel.Selected == null)
        {
          e.Cancel = true;
        }
      };
      var rc = dlg.ShowModal(parent);
      if (rc != Rhino.Commands.Result.Success)
      {
        return Guid.Empty;
      }
      var selected = panel.GridView.ViewModel.Selected;
      return selected?.Id ?? Guid.Empty;
    }

    /// <summary>
    /// Builds the map on first access by parsing the embedded icon_ids.txt. It falls back to an
    /// empty map when the resource is missing or parsing gives null, then applies the settings
    /// overrides.
    /// </summary>
    internal static Dictionary<Guid, Tuple<string, string>> ImageIdMap
    {
      get
      {
        if (_idMap == null)
        {
          using (var stream = typeof(ImageResources).Assembly.GetManifestResourceStream("Rhino.UI.Resources.icon_ids.txt"))
          {
            if (stream != null)
            {
              using (var sr = new StreamReader(stream))
              {
                _idMap = RuiBitmapCollections.ParseIdMap(sr, true);
              }
            }
          }

          if (_idMap == null)
            _idMap = new Dictionary<Guid, Tuple<string, string>>();

          // Must run after _idMap is assigned: PerformSwitches reads ImageIdMap, and with _idMap
          // still null that read would re-enter this branch.
          PerformSwitches();
        }
        return _idMap;
      }
    }

    static void PerformSwitches()
    {
      // Each IconSwitch child whose key parses as a Guid and that holds both Light and Dark
      // strings replaces the map entry for that id. Children failing either check are skipped.
      var iconSwitch = PersistentSettings.RhinoAppSettings.AddChild("IconSwitch");
      var iconSwitchChildren = iconSwitch.Children;

      foreach (var child in iconSwitchChildren)
      {
        if (!Guid.TryParse(child.Key, out var id))
        {
          continue;
        }

        var settings = child.Value;

        if (!settings.TryGetString("Light", out var light) || 
          !settings.TryGetString("Dark", out var dark))
        {
          continue;
        }

        ImageIdMap.Remove(id);
        ImageIdMap[id] = new Tuple<string, string>(light, dark);
      }
    }

    /// <summary>
    /// Same as the five-argument overload with forceDarkMode false.
    /// </summary>
    public static System.Drawing.Bitmap CreateBitmap(Guid resourceId, int width, int height, bool adjustForDarkMode)
    {
      return CreateBitmap(resourceId, width, height, adjustForDarkMode, false);
    }

    /// <summary>
    /// Sizes below 1, or an id with no loadable SVG, give null.
    /// </summary>
    public static System.Drawing.Bitmap CreateBitmap(Guid resourceId, int width, int height, bool adjustForDarkMode, bool forceDarkMode)
    {
      if (width < 1 || height < 1)
        return null;
      var svgContent = SvgFromResourceId(resourceId, adjustForDarkMode);
      // With darkMode true, SvgFromResourceId already falls back to the plain name, so this retry
      // runs only when no variant loaded. Any non-empty result takes the else branch, which clears
      // the flag unless forceDarkMode keeps it, so the loaded SVG is then drawn unadjusted.
      if (adjustForDarkMode && string.IsNullOrEmpty(svgContent))
      {
        svgContent = SvgFromResourceId(resourceId, false);
      }
      else if (!forceDarkMode)
      {
        adjustForDarkMode = false;
      }
      if (!string.IsNullOrEmpty(svgContent))
        return DrawingUtilities.BitmapFromSvg(svgContent, width, height, adjustForDarkMode);
      return null;
    }

    /// <summary>
    /// Reads the named manifest resource from the given assembly, or from this one when null, and
    /// builds a two-frame icon from its text.
    /// </summary>
    public static Icon CreateEtoIcon(string fullPathToResource, Assembly assembly, int width, int height, bool adjustForDarkMode)
    {
      return CreateEtoIcon(SvgFromResourceId(fullPathToResource, assembly), width, height, adjustForDarkMode);
    }


    public static Icon CreateEtoIcon(string svgContents, int width, int height, bool adjustForDarkMode)
    {
      // Renders at twice the size for the 2x frame and downsamples it with Eto for the 1x frame.
      // For example, 16x16 renders 32x32, and since 32 is not under 24 the helper adds no extra
      // doubling.
      var bmap = CreateEtoBitmap(svgContents, width * 2, height * 2, adjustForDarkMode);
      if (bmap == null)
        return null;
      var bmap1x = new Eto.Drawing.Bitmap(bmap, width, height, ImageInterpolation.Default);
      return new Icon(new IconFrame(1.0f, bmap1x), new IconFrame(2.0f, bmap));
    }

    /// <summary>
    /// Builds one frame per distinct screen scale plus a 1x frame kept in slot 0. Returns null if
    /// any per-screen render fails.
    /// </summary>
    public static Icon CreateEtoIcon(Guid resourceId, int width, int height, bool adjustForDarkMode)
    {
      var iconframes = new List<IconFrame>();
      iconframes.Add(null); //1x will get set in the loop below

      var sizeAdded = new List<float>();
      // Seeding 1.0 makes the loop skip 1.0 screens, so slot 0 is filled only from a 2x render,
      // the macOS block or the final fallback.
      sizeAdded.Add(1.0f);

      //add a frame for each screen configuration we have
       var screens = Eto.Forms.Screen.Screens;

      foreach (var screen in screens)
      {
        var scale = screen.LogicalPixelSize;
        // An exact float match, so each distinct LogicalPixelSize yields one frame.
        if (sizeAdded.Contains(scale))
          continue;

        // Pixel sizes are truncated: width 17 at scale 1.25 gives 21, not 21.25.
        var w = (int)(width * scale);
        var h = (int)(height * scale);
        sizeAdded.Add(scale);

        var image = CreateEtoBitmap(resourceId, w, h, adjustForDarkMode);
        if (image == null)
          return null;

        iconframes.Add(new IconFrame(scale, image));

         //if scale is 2, we also create a 1.0 frame using a resized version of the 2x image
        if (Math.Abs(2.0f - scale) < 0.01f)
        {
          // A scale within 0.01 of 2 counts as 2x; the downsampled copy replaces whatever sat in
          // slot 0.
          var bmap1x = new Eto.Drawing.Bitmap(image, width, height, ImageInterpolation.Default);
          iconframes[0] = new IconFrame(1.0f, bmap1x);
        }


      }

      //on macOS, make sure there is a 2x frame
      if (Rhino.Runtime.HostUtils.RunningOnOSX && !sizeAdded.Contains(2.0f))
      {
        //create a bitmap with double the size
        var image = CreateEtoBitmap(resourceId, width * 2, height * 2, adjustForDarkMode);
        // Unlike the screen loop, a failed 2x render here is skipped instead of failing the whole
        // icon.
        if (image != null)
        {
          //add that to the icon frames at scale 2.0
          iconframes.Add(new IconFrame(2.0f, image));

          //resize it to the original size and add that to the icon frames at scale 1.0
          var bmap1x = new Eto.Drawing.Bitmap(image, width, height, ImageInterpolation.Default);
          iconframes[0] = new IconFrame(1.0f, bmap1x);
        }
      }

      // if for some reason we didn't create a 1x frame, create one from the original image
      // This should rarely happen since we have already have one added when one of the 
      // screen configurations we have is 1.0f. But as a last resort we do this, even if
      // it does not match the screen config.
      if (iconframes[0] == null)
      {
        // Example: screens at 1.0 and 1.5 with width 16 leave slot 0 empty after the loop. On
        // Windows it gets a direct 16x16 render next to the 24x24 frame.
        var bmap = CreateEtoBitmap(resourceId, width, height, adjustForDarkMode);
        if (bmap == null)
          return null;
        iconframes[0] = new IconFrame(1.0f, bmap);
      }

      return new Icon(iconframes.ToArray());
    }


    public static Bitmap CreateEtoBitmap(string fullPathToResource, Assembly assembly, int width, int height, bool adjustForDarkMode)
    {
      // Sizes are checked before the resource stream is opened.
      if (width < 1 || height < 1)
        return null;
      return CreateEtoBitmap(SvgFromResourceId(fullPathToResource, assembly), width, height, adjustForDarkMode);
    }

    public static Bitmap CreateEtoBitmap(Guid resourceId, int width, int height, bool adjustForDarkMode)
    {
      if (width < 1 || height < 1)
        return null;
      // Any non-empty result clears the flag, so the SVG is drawn without dark-mode adjustment.
      // The flag survives only when the first lookup returned nothing and the plain-name retry
      // runs.
      var svgContent = SvgFromResourceId(resourceId, adjustForDarkMode);
      if (adjustForDarkMode && string.IsNullOrEmpty(svgContent))
      {
        svgContent = SvgFromResourceId(resourceId, false);
      }
      else
      {
        adjustForDarkMode = false;
      }
      return CreateEtoBitmap(svgContent, width, height, adjustForDarkMode);
    }

    public static Bitmap CreateEtoBitmap(string svgContent, int width, int height, bool adjustForDarkMode)
    {
      // Passing canResize true enables the helper's double-size render and downscale for images
      // under 24 pixels.
      return CreateEtoBitmapHelper(svgContent, width, height, adjustForDarkMode, true);

    }
    
    /// <summary>
    /// Example: a map entry "foo.svg" with darkMode tries Rhino.UI.Resources.svg.foo_darkmode.svg,
    /// then foo_auto-darkmode.svg, then foo.svg, and returns the first resource that exists.
    /// Without darkMode only the last is tried. An unknown id gives null.
    /// </summary>
    public static string SvgFromResourceId(Guid resourceId, bool darkMode)
    {
      var tuple = SvgResourceFromId(resourceId);
      if(tuple == null)
        return null;

      var resourceName = tuple.Item1;
      if (resourceName.EndsWith(".svg", StringComparison.OrdinalIgnoreCase))
      {
        // Only the suffixed dark names use the stripped name; the plain name keeps Item1 as given.
        resourceName = resourceName.Substring(0, resourceName.Length - 4);
      }
      var name = $"Rhino.UI.Resources.svg.{tuple.Item1}";
      var resourceNamesToTry = new string[1];
      if (darkMode)
        resourceNamesToTry = new[]
        {
          $"Rhino.UI.Resources.svg.{resourceName}_darkmode.svg",
          $"Rhino.UI.Resources.svg.{resourceName}_auto-darkmode.svg",
          name
        };
      else
      {
        resourceNamesToTry[0] = name;
      }

      var assembly = typeof(ImageResources).Assembly;
      foreach (var r in resourceNamesToTry)
      {
        if (string.IsNullOrWhiteSpace(r))
          continue;
        var contents = SvgFromResourceId(r, assembly);
        if (contents != null)
          return contents;
      }
      return null;
    }


    public static Tuple<string, string> SvgResourceFromId(Guid resourceId)
    {
      // Guid.Empty, unknown ids and entries whose first name is blank give null. Reading
      // ImageIdMap here triggers its lazy load.
      if (resourceId == Guid.Empty)
        return null;

      ImageIdMap.TryGetValue(resourceId, out var tuple);
      if (string.IsNullOrWhiteSpace(tuple?.Item1))
        return null;
      return tuple;
    }


    public static string SvgFromResourceId(string fullPathToResource, Assembly assembly)
    {
      // A null assembly means this assembly; a missing resource gives null, otherwise the whole
      // stream is returned as text.
      using (var stream = (assembly ?? typeof(ImageResources).Assembly).GetManifestResourceStream(fullPathToResource))
      {
        if (stream == null)
          return null;
        using (var sr = new StreamReader(stream))
        {
          return sr.ReadToEnd();
        }
      }
    }

    /// <summary>
    /// Hands the SVG to native code through a StringWrapper whose buffer the call may rewrite, and
    /// reads it back only when a change is reported. Null or empty input is returned as is. Any
    /// exception returns the input unchanged with adjustmentsMade false.
    /// </summary>
    public static string ModifySvgForCustomDarkModeAttributes(string svgContent, out bool adjustmentsMade)
    {
      adjustmentsMade = false;
      if (string.IsNullOrEmpty(svgContent))
        return svgContent;

      try
      {
        string result = svgContent;

        using (var svgWrapper = new Rhino.Runtime.InteropWrappers.StringWrapper(result))
        {
          adjustmentsMade =
            global::UnsafeNativeMethods.ModifySvgForCustomDarkModeAttributes(svgWrapper.NonConstPointer);

          if (adjustmentsMade)
            result = svgWrapper.ToString();
        }

        return result;
      }
      catch
      {
        // Ignore and fallback to original.
        adjustmentsMade = false;      
        return svgContent;
      }
    }

    /// <summary>
    /// Adjusts one premultiplied ARGB pixel in a fixed order: un-premultiply, invert, channel
    /// multipliers, saturation, hue, brightness, contrast, gamma, tint, new alpha, clamp and
    /// re-premultiply. Channels may leave 0..255 between steps; only gamma clamps early, and the
    /// final clamp bounds the output. With default arguments the pixel changes only by rounding.
    /// </summary>
    static int TransformPixelPremultipliedARGB(int argb, double contrast = 1.0, double gamma = 1.0, int brightness = 0,
      double rMultiplier = 1.0, double gMultiplier = 1.0, double bMultiplier = 1.0, double saturation = 1.0, bool invert = false,
      double opacity = 1.0, double hueShift = 0.0, int tintColor = 0, double tintStrength = 0.0)
    {
      int a = (argb >> 24) & 0xFF;
      int r = (argb >> 16) & 0xFF;
      int g = (argb >> 8) & 0xFF;
      int b = (argb) & 0xFF;

      // Skip if fully transparent
      if (a == 0) return argb;

      // Convert from premultiplied to straight alpha for processing
      int originalAlpha = a;
      double normalizedR = r;
      double normalizedG = g;
      double normalizedB = b;

      // Example: a=128 and r=64 give 64*255/128 = 127.5. Re-premultiplying at the end gives
      // round(127.5*128/255) = 64.
      if (originalAlpha > 0 && originalAlpha < 255)
      {
        double alphaRatio = 255.0 / originalAlpha;
        normalizedR *= alphaRatio;
        normalizedG *= alphaRatio;
        normalizedB *= alphaRatio;
      }

      // Invert if needed
      if (invert)
      {
        normalizedR = 255 - normalizedR;
        normalizedG = 255 - normalizedG;
        normalizedB = 255 - normalizedB;
      }

      // Apply color multipliers
      normalizedR *= rMultiplier;
      normalizedG *= gMultiplier;
      normalizedB *= bMultiplier;

      // Apply saturation
      if (Math.Abs(saturation - 1.0) > 0.001)
      {
        // Convert to HSL for saturation adjustments
        // First convert RGB to a grayscale luminance value
        double luminance = 0.299 * normalizedR + 0.587 * normalizedG + 0.114 * normalizedB;

        // Move the color away from or toward the gray value based on saturation
        normalizedR = luminance + saturation * (normalizedR - luminance);
        // Luminance uses the Rec. 601 weights. Saturation 0 turns the pixel gray, and values above
        // 1 push channels away from gray, possibly past 0..255.
        normalizedG = luminance + saturation * (normalizedG - luminance);
        normalizedB = luminance + saturation * (normalizedB - luminance);
      }

      // Apply hue shift
      if (Math.Abs(hueShift) > 0.001)
      {
        // Convert RGB to HSL
        double max = Math.Max(normalizedR, Math.Max(normalizedG, normalizedB)) / 255.0;
        double min = Math.Min(normalizedR, Math.Min(normalizedG, normalizedB)) / 255.0;
        double delta = max - min;

        // Near-gray pixels, with delta at most 0.001, have no usable hue and are left unchanged.
        if (delta > 0.001)
        {
          double h = 0, s = 0;
          double l = (max + min) / 2.0;

          // Calculate saturation
          s = l > 0.5 ? delta / (2.0 - max - min) : delta / (max + min);

          // Calculate hue
          if (max == normalizedR / 255.0)
            h = ((normalizedG / 255.0 - normalizedB / 255.0) / delta + (normalizedG < normalizedB ? 6 : 0)) / 6.0;
          else if (max == normalizedG / 255.0)
            h = ((normalizedB / 255.0 - normalizedR / 255.0) / delta + 2.0) / 6.0;
          else
            h = ((normalizedR / 255.0 - normalizedG / 255.0) / delta + 4.0) / 6.0;

          // Shift hue
          h = (h + hueShift / 360.0) % 1.0;
          // C# % keeps the sign, so negative shifts are wrapped back into 0..1 here. Example: pure
          // red has h 0; a 120 degree shift gives h 1/3, and with q 1 and p 0 the conversion
          // yields pure green.
          if (h < 0) h += 1.0;

          // Convert HSL back to RGB
          double q = l < 0.5 ? l * (1 + s) : l + s - l * s;
          double p = 2.0 * l - q;
          normalizedR = HueToRGB(p, q, h + 1.0 / 3.0) * 255.0;
          normalizedG = HueToRGB(p, q, h) * 255.0;
          normalizedB = HueToRGB(p, q, h - 1.0 / 3.0) * 255.0;
        }
      }

      // Apply brightness
      normalizedR += brightness;
      normalizedG += brightness;
      normalizedB += brightness;

      // Apply contrast
      if (Math.Abs(contrast - 1.0) > 0.001)
      {
        // Contrast pivots on mid-gray: contrast 2 maps 200 to (200-127.5)*2+127.5 = 272.5, which
        // is clamped to 255 later.
        normalizedR = (normalizedR - 127.5) * contrast + 127.5;
        normalizedG = (normalizedG - 127.5) * contrast + 127.5;
        normalizedB = (normalizedB - 127.5) * contrast + 127.5;
      }

      // Apply gamma
      if (Math.Abs(gamma - 1.0) > 0.001)
      {
        // Normalize to 0-1 range, apply gamma, then back to 0-255
        double invGamma = 1.0 / gamma;
        // Example: gamma 2 lifts 64 to (64/255)^0.5*255, about 128. Values are clamped into 0..1
        // first, so Pow never sees a negative base.
        normalizedR = Math.Pow(Math.Max(0, Math.Min(1, normalizedR / 255.0)), invGamma) * 255.0;
        normalizedG = Math.Pow(Math.Max(0, Math.Min(1, normalizedG / 255.0)), invGamma) * 255.0;
        normalizedB = Math.Pow(Math.Max(0, Math.Min(1, normalizedB / 255.0)), invGamma) * 255.0;
      }

      // Apply tint blending
      if (tintColor != 0 && tintStrength > 0.001)
      {
        // Linear blend toward the tint's RGB; tintStrength 0.5 with a white tint moves 100 to
        // 177.5.
        int tintR = (tintColor >> 16) & 0xFF;
        int tintG = (tintColor >> 8) & 0xFF;
        int tintB = (tintColor) & 0xFF;

        // Linear interpolation between source and tint
        normalizedR = normalizedR * (1.0 - tintStrength) + tintR * tintStrength;
        normalizedG = normalizedG * (1.0 - tintStrength) + tintG * tintStrength;
        normalizedB = normalizedB * (1.0 - tintStrength) + tintB * tintStrength;
      }

      // Compute new alpha
      a = (int)Math.Round(originalAlpha * opacity);

      // Clamp color channels
      normalizedR = Math.Max(0, Math.Min(255, normalizedR));
      normalizedG = Math.Max(0, Math.Min(255, normalizedG));
      normalizedB = Math.Max(0, Math.Min(255, normalizedB));

      // Convert back to premultiplied alpha
      if (a == 0)
      {
        // Alpha rounding to 0 zeroes the colour. Otherwise clamped channels times a/255 never
        // exceed the new alpha, keeping a valid premultiplied pixel.
        r = g = b = 0; // Fully transparent
      }
      else if (a == 255)
      {
        r = (int)Math.Round(normalizedR);
        g = (int)Math.Round(normalizedG);
        b = (int)Math.Round(normalizedB);
      }
      else
      {
        // Channels are scaled by the new alpha, so opacity changes both the alpha and the stored
        // colour.
        double alphaRatio = a / 255.0;
        r = (int)Math.Round(normalizedR * alphaRatio);
        g = (int)Math.Round(normalizedG * alphaRatio);
        b = (int)Math.Round(normalizedB * alphaRatio);
      }

      // Convert from normalized a,r,g,b to ARGB
      return (a << 24) | (r << 16) | (g << 8) | b;
    }


    /// <summary>
    /// HSL helper: wraps t into 0..1 once, then returns the piecewise channel value between p and q
    /// for that sixth of the hue circle.
    /// </summary>
    private static double HueToRGB(double p, double q, double t)
    {
      if (t < 0) t += 1;
      if (t > 1) t -= 1;
      if (t < 1.0 / 6.0) return p + (q - p) * 6.0 * t;
      if (t < 1.0 / 2.0) return q;
      if (t < 2.0 / 3.0) return p + (q - p) * (2.0 / 3.0 - t) * 6.0;
      return p;
    }


    /// <summary>
    /// Adjusts a premultiplied pixel without un-premultiplying, scaling brightness and the contrast
    /// pivot by alpha to stay consistent with premultiplied storage. Example: a=128 with brightness
    /// 20 adds about 10 to each channel, and the pivot becomes about 64. Opacity scales alpha and
    /// channels alike, and all four are clamped to 0..255.
    /// </summary>
    static int TransformPixelPremultipliedDirect(int argb, double contrast = 1.0, double gamma = 1.0, int brightness = 0,
      double rMultiplier = 1.0, double gMultiplier = 1.0, double bMultiplier = 1.0, double opacity = 1.0)
    {
      int a = (argb >> 24) & 0xFF;
      int r = (argb >> 16) & 0xFF;
      int g = (argb >> 8) & 0xFF;
      int b = (argb) & 0xFF;

      // Skip if fully transparent
      if (a == 0)
        return argb;

      // For premultiplied color, we need to work with the normalized values
      double normalizedR = r;
      double normalizedG = g;
      double normalizedB = b;

      // Apply color multipliers
      normalizedR *= rMultiplier;
      normalizedG *= gMultiplier;
      normalizedB *= bMultiplier;

      // For premultiplied alpha, brightness effect should be proportional to alpha
      if (brightness != 0 && a < 255) 
      {
        double alphaFactor = a / 255.0;
        normalizedR += brightness * alphaFactor;
        normalizedG += brightness * alphaFactor;
        normalizedB += brightness * alphaFactor;
      }
      else if (brightness != 0)
      {
        // For fully opaque pixels, just apply brightness directly
        normalizedR += brightness;
        normalizedG += brightness;
        normalizedB += brightness;
      }
    
      if (Math.Abs(contrast - 1.0) > 0.001)
      {
        double contrastCenter = 127.5 * (a / 255.0);
        normalizedR = ((normalizedR - contrastCenter) * contrast) + contrastCenter;
        normalizedG = ((normalizedG - contrastCenter) * contrast) + contrastCenter;
        normalizedB = ((normalizedB - contrastCenter) * contrast) + contrastCenter;
      }
    
    
      // Apply opacity to the result
      double newA = a * opacity;
    
      if (opacity < 1.0 && a > 0)
      {
        normalizedR *= opacity;
        normalizedG *= opacity;
        normalizedB *= opacity;
      }
    
      // Ensure values stay in valid range and convert back to integers
      a = Math.Max(0, Math.Min(255, (int)Math.Round(newA)));
      r = Math.Max(0, Math.Min(255, (int)Math.Round(normalizedR)));
      g = Math.Max(0, Math.Min(255, (int)Math.Round(normalizedG)));
      b = Math.Max(0, Math.Min(255, (int)Math.Round(normalizedB)));
    
      // Combine into result
      return (a << 24) | (r << 16) | (g << 8) | b;
    }


    /// <summary>
    /// Renders the SVG to a byte buffer and copies it into a new 32-bit Eto bitmap row by row. Each
    /// pixel goes through TransformPixelPremultipliedARGB when any global adjustment is active.
    /// Errors are logged and give null.
    /// </summary>
    static unsafe Bitmap CreateEtoBitmapHelper(string svgContent, int width, int height, bool adjustForDarkMode, bool canResize)
    {
      if (string.IsNullOrEmpty(svgContent) || width < 1 || height < 1)
        return null;

      try
      {

        // To counteract the Eto on the Mac, which sharpens pixels when scaling bitmaps, draw bitmaps double the
        // requested image and scale it using Eto. We only use a max of 24px, so only smaller bitmaps will have this problem
        var h = height;
        var w = width;
        var resizeImage = false;
        // Example: 16x16 with canResize renders 32x32 and is scaled back to 16x16 at the end. A
        // size of 24 or more on either side renders at the requested size.
        if (height < 24 && width < 24 && canResize)
        {
          h = height * 2;
          w = width * 2;
          resizeImage = true;
        }

        var pixels = DrawingUtilities.PixelsFromSvg(svgContent, w, h, false, System.Drawing.Color.Empty, adjustForDarkMode);
        if (pixels == null)
          return null;

        // The static settings are read once per bitmap, so changing them affects only bitmaps
        // created afterwards.
        bool shouldUseTransforms = false;
        shouldUseTransforms |= contrast != 1.0;
        shouldUseTransforms |= gamma != 1.0;
        shouldUseTransforms |= brightness != 0;
        shouldUseTransforms |= rMultiplier != 1.0;
        shouldUseTransforms |= gMultiplier != 1.0;
        shouldUseTransforms |= bMultiplier != 1.0;
        shouldUseTransforms |= saturation != 1.0;
        shouldUseTransforms |= invert;
        shouldUseTransforms |= opacity != 1.0;
        shouldUseTransforms |= hueShift != 0.0;
        shouldUseTransforms |= tintColor != 0;
        shouldUseTransforms |= tintStrength != 0.0;

        var bmp = new Bitmap(new Eto.Drawing.Size(w, h), Eto.Drawing.PixelFormat.Format32bppRgba);
        using (var bitmapData = bmp.Lock())
        {
          // The source is read as packed R, G, B, A bytes, four per pixel. The destination
          // advances by ScanWidth per row because locked rows may be wider than w*4.
          fixed (byte* pb = pixels)
          {
            byte* p = (byte*) bitmapData.Data;
            byte* inputptr = pb;
            for (var y = 0; y < h; y++)
            {
              var row = (int*) p;
              for (var x = 0; x < w; x++)
              {
                byte red = *inputptr++;
                byte green = *inputptr++;
                byte blue = *inputptr++;
                // MakeArgb takes alpha first, which is the fourth byte read. TranslateArgbToData
                // then converts the packed ARGB into the bitmap's own data layout.
                var pixel = DrawingUtilities.MakeArgb(*inputptr++, red, green, blue);

                if (shouldUseTransforms)
                {
                  pixel = TransformPixelPremultipliedARGB(pixel,
                    contrast: contrast, gamma: gamma, brightness: brightness,
                    rMultiplier: rMultiplier, gMultiplier: gMultiplier, bMultiplier: bMultiplier,
                    saturation: saturation, invert: invert, opacity: opacity,
                    hueShift: hueShift, tintColor: tintColor, tintStrength: tintStrength);
                }

                *row++ = bitmapData.TranslateArgbToData(pixel);
              }

              p += bitmapData.ScanWidth;
            }
          }
        }

        if (resizeImage) 
        {
          try 
          {
            var resizedImage = new Bitmap(bmp, width, height, ImageInterpolation.Default);
            // The double-size source is disposed once the scaled copy exists.
            bmp.Dispose();
            return resizedImage;
          }
          catch(Exception exception)
          {
            //the first time we resize bitmap we see this out of memory, so let's GC, and try once more
            GC.Collect();
            GC.WaitForPendingFinalizers();
            TabPanelUtilities.DumpException(exception);
            // With canResize false the helper draws straight at width by height, so this retry
            // never reaches the resize branch again.
            return CreateEtoBitmapHelper(svgContent, width, height, adjustForDarkMode, false);
          }
        }

        return bmp;
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
        return null;
      }
    }

    /// <summary>
    /// Like the Eto helper but for System.Drawing, without the double-size render or the global
    /// pixel adjustments.
    /// </summary>
    internal static System.Drawing.Bitmap CreateSysDrawingBitmap(string svgContent, int width, int height, bool adjustForDarkMode)
    {
      if (string.IsNullOrEmpty(svgContent) || width < 1 || height < 1)
        return null;

      try
      {
        var pixels = DrawingUtilities.PixelsFromSvg(svgContent, width, height, false, System.Drawing.Color.Empty, adjustForDarkMode);
        if (pixels == null)
          return null;

        // The RGBA buffer has red and blue swapped to the BGRA byte order of Format32bppArgb, then
        // is copied. This assumes the stride is width*4.
        for (var i = 0; i + 3 < pixels.Length; i += 4)
        {
          var t = pixels[i];
          pixels[i] = pixels[i + 2];
          pixels[i + 2] = t;
        }
        var bmp = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        var rect = new System.Drawing.Rectangle(0, 0, width, height);
        var bitmapData = bmp.LockBits(rect, ImageLockMode.WriteOnly, bmp.PixelFormat);
        var scan0 = bitmapData.Scan0;
        // Copies pixels.Length bytes straight into Scan0; the bits are unlocked before the bitmap
        // is returned.
        Marshal.Copy(pixels, 0, scan0, pixels.Length);
        bmp.UnlockBits(bitmapData);
        return bmp;
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
        return null;
      }
    }

    /// <summary>
    /// Whether or not an svg file is empty/transparent
    /// </summary>
    /// <param name="svg"></param>
    /// <param name="size"></param>
    /// <param name="tolerance">Defines for how many pixels can we include non-transparent colors</param>
    /// <returns></returns>
    internal static bool SvgIsEmpty(string svg, int size = 16, int tolerance = 1)
    {
      // Renders at size by size both without and with dark-mode adjustment, and returns true only
      // when both renders are empty. A failed render gives null, which counts as empty. With the
      // default 16, each render is drawn at 32x32 and scaled down.
      return
        BitmapIsEmpty(CreateEtoBitmap(svg, size, size, false), tolerance) &&
        BitmapIsEmpty(CreateEtoBitmap(svg, size, size, true), tolerance);

    }

    /// <summary>
    /// Whether or not an eto.bitmap is empty/transparent
    /// </summary>
    /// <param name="tolerance">Defines for how many pixels can we include non-transparent colors</param>
    internal static bool BitmapIsEmpty(Bitmap bitmap, int tolerance = 1)
    {
      if (bitmap == null)
      {
        return true;
      }

      using (var bitmapData = bitmap.Lock())
      {
        for (var i = 0; i < bitmap.Height; i++)
        {
          for (var j = 0; j < bitmap.Width; j++)
          {
            var pixelColor = bitmapData.GetPixel(j, i);
            // tolerance is compared with each pixel's alpha byte. With 1, alpha 0 or 1 counts as
            // transparent, and the first pixel above it returns false.
            if (pixelColor.Ab > tolerance)
            {
              return false;
            }
          }
        }
      }
      return true;
    }
  }
}
