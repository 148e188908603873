/*
 * Resolves Eto UI fonts by style and size through the platform service. Each font the service
 * returns is cached in a static two-level dictionary keyed by style and then by size as an int.
 * When the service returns null or throws, the system default font is returned without being
 * cached, so a later call asks the service again. Each named property stores the first result of
 * GetUiFont in its own static field, and that result may be the default fallback.
 */
using System.Collections.Generic;
using Eto.Drawing;
using Rhino.UI.Runtime;
using Style = Rhino.UI.Fonts.Style;
using Size = Rhino.UI.Fonts.Size;

namespace Rhino.Resources
{
  public static class EtoFonts
  {
    static Dictionary<Style, Dictionary<int, Font>> Cache { get; } = new Dictionary<Style, Dictionary<int, Font>>();
    public static Font GetUiFont(Style style, Size size)
    {
      // The inner dictionary for a style is created on its first request, even if no font is later
      // found for it.
      var styleCache = Cache.TryGetValue(style, out Dictionary<int, Font> currentCacheVal) ? currentCacheVal : (Cache[style] = new Dictionary<int, Font>());

      var styleSizeFont = styleCache.TryGetValue((int)size, out var res) ? res : null;

      if (styleSizeFont != null)
        return styleSizeFont;

      try
      {
        styleSizeFont = PlatformServiceProvider.Service.GetEtoUiFont(style, size);
        if (styleSizeFont != null)
        {
          styleCache[(int)size] = styleSizeFont;
          return styleSizeFont;
        }
      }
      catch { }

      return DefaultFont;
    }
    /// <summary>
    /// SystemFonts.Default() is called on every fallback; its result is not cached here.
    /// </summary>
    static Font DefaultFont => SystemFonts.Default();

    static Font g_normal_font;
    /// <summary>
    /// Small is used for normal text, Medium for headings, Large for titles and ExtraSmall for the
    /// small fonts.
    /// </summary>
    public static Font NormalFont => (g_normal_font ?? (g_normal_font = GetUiFont(Style.Normal, Size.Small)));
    static Font g_bold_normal_font;
    public static Font NormalBoldFont => (g_bold_normal_font ?? (g_bold_normal_font = GetUiFont(Style.Bold, Size.Small)));
    static Font g_heading_font;
    public static Font HeadingFont => (g_heading_font ?? (g_heading_font = GetUiFont(Style.Normal, Size.Medium)));
    static Font g_bold_heading_font;
    public static Font BoldHeadingFont => (g_bold_heading_font ?? (g_bold_heading_font = GetUiFont(Style.Bold, Size.Medium)));
    static Font g_title_font;
    public static Font TitleFont => (g_title_font ?? (g_title_font = GetUiFont(Style.Bold, Size.Large)));
    static Font g_small_font;
    public static Font SmallFont => (g_small_font ?? (g_small_font = GetUiFont(Style.Normal, Size.ExtraSmall)));
    static Font g_small_bold_font;
    public static Font SmallBoldFont => (g_small_bold_font ?? (g_small_bold_font = GetUiFont(Style.Bold, Size.ExtraSmall)));
  }
}
