/*
 * Keeps static caches for toolbar icons. It renders SVG into multi-scale icons per id, size and
 * dark mode, finds icons for command macros by searching loaded toolbar files, and snaps sizes so
 * they scale to even pixel counts. ScreenScales is computed once and also drives BitmapIcon
 * frames. GetIcon fills Cache, TryGetIcon only reads it, and the purge methods empty it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.IO;

internal static class ImageCache
{
    /// <summary>
    /// Characters removed from macros before comparing, so "! _Line" and "Line" match.
    /// </summary>
    private const string MacroRegex = "[! _?`'^%&*@#-]+";

    private static HashSet<float> PrivateScales { get; set; }

    public static HashSet<float> ScreenScales
    {
        get
        {
            // Built on first read and never refreshed: always 1 and 2, plus each screen's scale
            // rounded to two decimals and clamped to 1..4, so 0.8 becomes 1.
            if (PrivateScales == null)
            {
                var scales = new HashSet<float> { 1f, 2f };
                foreach (var screen in Screen.Screens)
                {
                    var scale = (float)Math.Round((double)screen.LogicalPixelSize, 2);
                    scales.Add(scale switch
                    {
                        < 1f => 1f,
                        > 4f => 4f,
                        _ => scale,
                    });
                }
                PrivateScales = scales;
            }
            return PrivateScales;
        }
    }

    public static void PurgeIcon(Guid id)
    {
        Cache.Remove(id);
    }

    public static void PurgeEverything()
    {
        Cache.Clear();
    }

    /// <summary>
    /// Tries size first, then nearby sizes in the order of Checks, returning the first whose
    /// product with the scale is an even whole pixel count. Example: scale 1.5 and size 15 give
    /// 2250 (no), then 14 gives 2100 (no), then 16 gives 2400, so 16 is returned and cached. With
    /// no hit, size is returned uncached.
    /// </summary>
    public static int GetPerfectSize(float logicalPixelSize, int size)
    {
        if (size < 1)
        {
            return 0;
        }
        if (logicalPixelSize < 0.1f)
        {
            return size;
        }

        // Scale is keyed in hundredths, so 1.254 and 1.25 share an entry.
        var key = ((int)(logicalPixelSize * 100f), size);
        if (CachedSizes.TryGetValue(key, out var perfectSize))
        {
            return perfectSize;
        }

        perfectSize = size;
        for (var i = 0; i < Checks.Length; i++)
        {
            var scaled = (int)(logicalPixelSize * perfectSize * 100f);
            if (scaled > 0 && scaled % 200 == 0)
            {
                CachedSizes[key] = perfectSize;
                return perfectSize;
            }
            perfectSize = size + Checks[i];
        }
        return size;
    }

    public static Icon GetIcon(Guid id, string svg, int size, bool darkMode)
    {
        if (string.IsNullOrEmpty(svg))
        {
            return null;
        }

        // Creates the per-id dictionary even when the lookup ends up missing.
        if (!Cache.TryGetValue(id, out var icons) || icons == null)
        {
            Cache[id] = icons = new Dictionary<SizeAndDarkMode, Icon>();
        }

        var key = new SizeAndDarkMode(size, darkMode);
        if (icons.TryGetValue(key, out var cached))
        {
            return cached;
        }

        var frames = new List<IconFrame>(ScreenScales.Count);
        foreach (var scale in ScreenScales.OrderBy(s => s))
        {
            var scaledSize = (int)Math.Round((double)(size * scale));
            // Skips scales whose rounded size is zero, as with size 0.
            if (scaledSize < 1)
            {
                continue;
            }
            var bitmap = ImageResources.CreateEtoBitmap(svg, scaledSize, scaledSize, darkMode);
            if (bitmap != null)
            {
                frames.Add(new IconFrame(scale, bitmap));
            }
        }

        // A failed render is not cached, so the next call renders again.
        if (frames.Count == 0)
        {
            return null;
        }

        var icon = new Icon(frames);
        icons[key] = icon;
        return icon;
    }

    public static bool TryGetIcon(Guid id, int size, bool darkMode, out Icon icon)
    {
        // Never renders; it only reports what GetIcon has stored, adding an empty per-id
        // dictionary on a miss.
        if (!Cache.TryGetValue(id, out var icons) || icons == null)
        {
            Cache[id] = icons = new Dictionary<SizeAndDarkMode, Icon>();
        }

        var key = new SizeAndDarkMode(size, darkMode);
        if (icons.TryGetValue(key, out var cached))
        {
            icon = cached;
            return icon != null;
        }

        icon = null;
        return false;
    }

    public static bool TryGetIconFromCommand(string command, int size, Guid pluginId, out Icon icon)
    {
        icon = null;
        if (string.IsNullOrEmpty(command))
        {
            return false;
        }

        var cleaned = CleanCommand(command);
        if (string.IsNullOrEmpty(cleaned))
        {
            return false;
        }

        // A cached item whose icon now comes back null falls through to the full search.
        if (CommandCache.TryGetValue(cleaned, out var cachedItem))
        {
            icon = cachedItem.Icon.GetIcon(size, HostUtils.RunningInDarkMode);
            if (icon != null)
            {
                return true;
            }
        }

        // Scans files, toolbars and items in order; the first item whose cleaned left-click script
        // matches ignoring case and whose icon is non-null wins. The cache key stays
        // case-sensitive, so "Line" and "line" get separate entries.
        foreach (var file in RuiCache.GlobalInstance.Files)
        {
            foreach (var toolbar in file.Toolbars)
            {
                foreach (var item in toolbar.Items)
                {
                    if (item.IsSeparator() || !ItemHasCommand(item, cleaned))
                    {
                        continue;
                    }
                    icon = item.Icon.GetIcon(size, HostUtils.RunningInDarkMode);
                    if (icon != null)
                    {
                        CommandCache[cleaned] = item;
                        return true;
                    }
                }
            }
        }

        return false;
    }

    private static string CleanCommand(string command)
    {
        return Regex.Replace(command, MacroRegex, string.Empty);
    }

    private static bool ItemHasCommand(ToolbarItem item, string command)
    {
        if (item == null)
        {
            return false;
        }
        return string.Equals(CleanCommand(item.Left.Script), command, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Icon id mapped to rendered icons per size and dark mode.
    /// </summary>
    private static Dictionary<Guid, Dictionary<SizeAndDarkMode, Icon>> Cache { get; } =
        new Dictionary<Guid, Dictionary<SizeAndDarkMode, Icon>>();

    private static Dictionary<(int, int), int> CachedSizes { get; } = new Dictionary<(int, int), int>();

    private static int[] Checks { get; } = { -1, 1, -2, 2, -3, 3 };

    private static Dictionary<string, ToolbarItem> CommandCache { get; } = new Dictionary<string, ToolbarItem>();

    private record struct SizeAndDarkMode(int Size, bool DarkMode);
}
