/*
 * Holds one string per locale id and picks the best one for the current UI language. It supports
 * copying and value equality across all locales.
 */
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.RuiIo
{
  internal class RuiText : IEquatable<RuiText>
  {
    public Dictionary<int, string> Strings { get; } = new Dictionary<int, string>();

    public string Text
    {
      // The lookup order is the current language, then 1033, then the first non-empty string in
      // dictionary order, then null. For example, with only {1031:"Linie"} and the current
      // language 1036, the result is "Linie".
      get
      {
        var langId = Localization.CurrentLanguageId;
        if (Strings.TryGetValue(langId, out string s))
          return s;
        if (langId != 1033 && Strings.TryGetValue(1033, out s))
          return s;
        foreach (var item in  Strings)
        {
          if(!string.IsNullOrEmpty(item.Value))
            return item.Value;
        }
        return null;
      }
      // Writes only the current language's slot, and stores null as "".
      set => Strings[Localization.CurrentLanguageId] = value ?? "";
    }

    public string GetText(int locale) => Strings.TryGetValue(locale, out string v) ? v : null;

    public RuiText()
    {
    }

    public static RuiText FromString(string s)
    {
      // Null or empty input yields a null RuiText rather than an empty one.
      return string.IsNullOrEmpty(s) ? (RuiText)null : new RuiText() {Text = s};
    }

    public RuiText Copy()
    {
      var o = new RuiText();
      o.CopyFrom(this);
      return o;
    }

    public bool IsEmpty => Strings.Count < 1;

    /// <summary>
    /// Equal when both hold the same locale keys with ordinally equal strings, in any order. An
    /// empty RuiText equals null.
    /// </summary>
    public bool Equals(RuiText other)
    {
      foreach (KeyValuePair<int, string> keyValuePair in Strings)
      {
        if (other == null || !other.Strings.TryGetValue(keyValuePair.Key, out var other_val) || !string.Equals(keyValuePair.Value, other_val, StringComparison.Ordinal))
          return false;
      }
      return Strings.Count == (other?.Strings.Count ?? 0);
    }

    /// <summary>
    /// Clears first, so a null source leaves this text empty.
    /// </summary>
    internal void CopyFrom(RuiText source)
    {
      Strings.Clear();
      if (source == null)
        return;
      foreach (var keyValuePair in source.Strings)
        Strings[keyValuePair.Key] = keyValuePair.Value;
    }

    public override string ToString() => Text;
  }
}
