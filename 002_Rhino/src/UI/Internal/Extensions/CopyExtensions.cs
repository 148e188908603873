/*
 * Builds the name for a copied item in every locale of a LocaleText, either by appending that
 * locale's word for copy or by increasing the number after it. Each entry is matched against a
 * pattern built per locale from the translation table. For English, "Toolbar" becomes "Toolbar
 * Copy", "Toolbar Copy" becomes "Toolbar Copy 1" and "Toolbar Copy 2" becomes "Toolbar Copy 3".
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Rhino.UI.Internal.TabPanels.IO;

namespace Rhino.UI.Internal.Extensions
{
  internal static class CopyExtensions
  {
    private static string NameCopyPattern(Locale locale)
    {
      // Group 1 is the base name, group 2 the translated copy word and group 3 an optional
      // trailing number; the table's indexer throws for a locale it does not contain.
      return "^([\\w -_]+)(" + CopyTranslations[locale] + "*)[ ]*([\\d]+)*";
    }

    private static Dictionary<Locale, string> CopyTranslations { get; } = new()
    {
      { Locale.English_US, "Copy" },
      { Locale.German, "Kopieren" },
      { Locale.Spanish, "Copiar" },
      { Locale.French, "Copier" },
      { Locale.Italian, "Copia" },
      { Locale.Japanese, "コピー" },
      { Locale.Korean, "복사" },
      { Locale.Chinese, "复制" },
      { Locale.Chinese_Taiwan, "複製" },
      { Locale.Czech, "Kopírovat" },
      { Locale.Polish, "Kopiuj" },
      { Locale.Portugese_Portugal, "Copiar" },
      { Locale.Russian, "Копировать" },
      { Locale.Turkish, "Kopyala" },
    };

    public static LocaleText CreateNameCopy(this LocaleText preCopyText)
      {
      LocaleText localCopyText = new();
      foreach (KeyValuePair<Locale, string> kvp in preCopyText)
      {
        MatchCollection matches = Regex.Matches(kvp.Value, NameCopyPattern(kvp.Key));
        string updateName = string.Empty;
        if (matches.Count < 1)
        {
          // No match means the name has no copy word yet, so the word is appended after a space.
          updateName = kvp.Value + " " + CopyTranslations[kvp.Key];
          localCopyText.TryAddLocale(kvp.Key, updateName);
        }
        else
        {
          GroupCollection groups = matches[0].Groups;
          if (groups.Count > 1)
          {
            updateName += groups[1].Value;
          }
          if (groups.Count > 2)
          {
            updateName += groups[2].Value;
          }
          if (groups.Count >= 3)
          {
            // An empty or non-numeric group 3 starts the numbering at 1; a number is incremented,
            // so 2 becomes 3.
            if(int.TryParse(groups[3].Value, out int num))
            {
              updateName += string.Format(" {0}", num+1);
            }
            else
            {
              updateName += " 1";
            }
          }
          localCopyText.TryAddLocale(kvp.Key, updateName);
        }
      }
      return localCopyText;
    }
  }
}
