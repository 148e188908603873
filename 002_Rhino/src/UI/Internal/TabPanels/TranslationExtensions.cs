/*
 * Converts legacy value types into their new counterparts while files are translated.
 */
using Rhino.UI.Internal.TabPanels.IO;
using LegacyLocale = Rhino.UI.Internal.TabPanels.IO.Legacy.LegacyLocale;
using LegacyLocaleText = Rhino.UI.Internal.TabPanels.IO.Legacy.LegacyLocaleText;
using LegacyPercent = Rhino.UI.Internal.TabPanels.IO.Legacy.LegacyPercent;
using IO = Rhino.UI.Internal.TabPanels.IO;
#pragma warning disable CS0612

namespace Rhino.UI.Internal.TabPanels
{
  internal static class TranslationExtensions
  {
    /// <summary>
    /// Copies every locale and text pair, casting each legacy locale key to Locale.
    /// </summary>
    public static LocaleText FromLegacy(this LegacyLocaleText legacy)
    {
      var result = new LocaleText();

      foreach (var item in legacy)
      {
        result.TryAddLocale((Locale)item.Key, item.Value);
      }

      return result;
    }

    /// <summary>
    /// The fraction is scaled to a whole percent and truncated by the byte cast; for example 0.75
    /// gives 75 and 0.999 gives 99.
    /// </summary>
    public static IO.Structures.BandFillOption FromLegacy(this LegacyPercent percent) =>
      (IO.Structures.BandFillOption)(byte)((double)percent * 100);
  }
}
