/*
 * Maps Locale values to two-letter codes, English display names and a Latin-alphabet flag. The
 * Flags table backs GetFlag, GetLocales and GetFlags, so the last two enumerate its keys and
 * values in matching order.
 */
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO;

internal static class LocaleExtensions
{
    /// <summary>
    /// Only the nine locales in the first arm return true; every other value, including ones not
    /// named here, returns false.
    /// </summary>
    public static bool IsCurrentLocaleLatinAlphabet()
    {
        return LocaleText.CurrentLocale switch
        {
            Locale.Czech or
            Locale.German or
            Locale.English_US or
            Locale.Spanish or
            Locale.French or
            Locale.Italian or
            Locale.Polish or
            Locale.Turkish or
            Locale.Portugese_Portugal => true,
            Locale.Chinese_Taiwan or
            Locale.Japanese or
            Locale.Korean or
            Locale.Russian or
            Locale.Chinese => false,
            _ => false,
        };
    }

    public static string GetFlag(this Locale locale)
    {
        Flags.TryGetValue(locale, out var flag);
        // A locale missing from Flags gets a fixed fallback string instead of a code.
        return flag ?? "\U0001F3F4\u200D\u2620\uFE0F";
    }

    public static string ToUsefulString(this Locale locale)
    {
        // Unmapped values come back as "Gibberish"; spellings are kept as shown.
        return locale switch
        {
            Locale.English_US => "English",
            Locale.Spanish => "Spanish",
            Locale.Chinese_Taiwan => "Taiwanese",
            Locale.Czech => "Czech",
            Locale.German => "German",
            Locale.French => "French",
            Locale.Italian => "Italian",
            Locale.Japanese => "Japanese",
            Locale.Korean => "Korean",
            Locale.Polish => "Polish",
            Locale.Russian => "Russian",
            Locale.Chinese => "Chinese",
            Locale.Turkish => "Turkish",
            Locale.Portugese_Portugal => "Portugese",
            _ => "Gibberish",
        };
    }

    public static IEnumerable<Locale> GetLocales()
    {
        return Flags.Keys;
    }

    public static IEnumerable<string> GetFlags()
    {
        return Flags.Values;
    }

    /// <summary>
    /// Values are short codes; Chinese_Taiwan uses "zt" and Chinese uses "zh".
    /// </summary>
    private static Dictionary<Locale, string> Flags { get; } = new Dictionary<Locale, string>
    {
        { Locale.English_US, "en" },
        { Locale.Spanish, "es" },
        { Locale.Chinese_Taiwan, "zt" },
        { Locale.Czech, "cs" },
        { Locale.German, "de" },
        { Locale.French, "fr" },
        { Locale.Italian, "it" },
        { Locale.Japanese, "ja" },
        { Locale.Korean, "ko" },
        { Locale.Polish, "pl" },
        { Locale.Russian, "ru" },
        { Locale.Chinese, "zh" },
        { Locale.Turkish, "tr" },
        { Locale.Portugese_Portugal, "pt" },
    };
}
