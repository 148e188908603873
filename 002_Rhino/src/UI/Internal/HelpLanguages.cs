/*
 * Lists the Windows language identifiers that help is offered in and turns an identifier into a
 * display name. DisplayName tries the Windows locale API first, then the .NET culture's native
 * name, then the number itself.
 */
namespace Rhino.UI.Internal
{
  internal static class HelpLanguages
  {
    /// <summary>
    /// Zero is not in the table below, so IsSupported returns false for it.
    /// </summary>
    public const int FollowUserInterface = 0;

    static readonly int[] g_language_identifiers = {
          1033, // English
          1029, // Czech
          1031, // German
          1034, // Spanish
          1036, // French
          1040, // Italian
          1041, // Japanese
          1042, // Korean
          1045, // Polish
          2070, // Portuguese
          1049, // Russian
          1055, // Turkish
          2052, // Chinese (simple)
          1028, // Chinese (traditional)
    };

    public static System.Collections.Generic.IReadOnlyList<int> LanguageIdentifiers => g_language_identifiers;

    public static bool IsSupported(int languageIdentifier)
    {
      // Linear search of the fixed table; any value not listed, including negatives, returns
      // false.
      return System.Array.IndexOf(g_language_identifiers, languageIdentifier) >= 0;
    }

    public static string DisplayName(int languageIdentifier)
    {
      if (Rhino.Runtime.HostUtils.RunningOnWindows)
      {
        string name = WindowsLanguageName(languageIdentifier);
        // A null or empty Windows result falls through to the culture lookup rather than being
        // returned.
        if (!string.IsNullOrEmpty(name))
          return name;
      }

      try
      {
        var culture = System.Globalization.CultureInfo.GetCultureInfo(languageIdentifier);
        var native_name = culture.NativeName;

        if (!string.IsNullOrEmpty(native_name))
        {
          // Only the first character is upper-cased, using the culture's own casing rules; the
          // rest of the native name is kept as is.
          char upper = char.ToUpper(native_name[0], culture);
          return upper + native_name.Substring(1);
        }
      }
      catch (System.Globalization.CultureNotFoundException) { }
      catch (System.ArgumentException) { }

      // If all else fails return the language identifier as a string
      return languageIdentifier.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    static extern int GetLocaleInfoW(uint locale, uint lcType, System.Text.StringBuilder lcData, int cchData);

    const uint LOCALE_SLANGUAGE = 0x00000002;

    static string WindowsLanguageName(int languageIdentifier)
    {
      try
      {
        // Uses a 256-character buffer; the call returns zero on failure, which leads to a null
        // result.
        var sb = new System.Text.StringBuilder(256);
        if (GetLocaleInfoW((uint)languageIdentifier, LOCALE_SLANGUAGE, sb, sb.Capacity) > 0)
          return sb.ToString();
      }
      catch (System.DllNotFoundException) { }
      catch (System.EntryPointNotFoundException) { }

      // Null is returned both when the call fails and when kernel32 or the function cannot be
      // loaded.
      return null;
    }
  }
}
