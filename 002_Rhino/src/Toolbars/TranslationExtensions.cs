/*
 * Converts legacy localized text and band sizes into their current types.
 */
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Legacy;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars;

internal static class TranslationExtensions
{
  public static LocaleText FromLegacy(this LegacyLocaleText legacy)
  {
    var translated = new LocaleText();

    foreach ((LegacyLocale key, string value) in legacy)
    {
      // Keys are cast numerically, so the mapping depends on Locale sharing LegacyLocale's
      // underlying values.
      translated.TryAddLocale((Locale)key, value);
    }

    return translated;
  }

  public static BandFillOption FromLegacy(this LegacyPercent percent)
  {
    // For example, a percent that converts to 0.25 gives 25, which is truncated to a byte and cast
    // to BandFillOption.
    double value = (double)percent * 100d;

    return (BandFillOption)(byte)value;
  }
}
