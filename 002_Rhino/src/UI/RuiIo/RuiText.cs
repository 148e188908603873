/*
 * Holds a localized string keyed by numeric language id. It is read from and written to an element
 * whose children are named "locale_" followed by that id. The Text getter prefers the current
 * language, then language 1033, then any non-empty string.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Rhino.UI.RuiIo
{
  class RuiText
  {
    private Dictionary<int, string> Strings { get;  }= new Dictionary<int, string>();
    public RuiText()
    {
    }

    /// <summary>
    /// All existing strings are replaced by the source's strings; a null source leaves the text
    /// empty.
    /// </summary>
    internal void CopyFrom(RuiText source)
    {
      Strings.Clear();
      if (source != null)
      {
        foreach (var kvp in source.Strings)
          Strings[kvp.Key] = kvp.Value;
      }
    }

    public string Text
    {
      get
      {
        var currentLanguage = Localization.CurrentLanguageId;
        if (Strings.TryGetValue(currentLanguage, out var result))
          return result;

        // For example, with current language 1031 and strings stored for 1033 and 1036, the getter
        // returns the 1033 string.
        if (currentLanguage != 1033 && Strings.TryGetValue(1033, out result))
          return result;

        foreach (var str in Strings)
        {
          if (!String.IsNullOrEmpty(str.Value))
            return str.Value;
        }

        return null;
      }
      set
      {
        // The setter writes only the current language, and a null value is stored as an empty
        // string.
        Strings[Localization.CurrentLanguageId] = value ?? "";
      }
    }

    #region Parse / Write

    internal void Write(XmlWriter writer, string key)
    {
      // When strings exist but all are empty, an empty key element is still written, because the
      // empty check happens per entry.
      if (Strings.Count < 1)
        return;

      writer.WriteStartElement(key);
      foreach (var kvp in Strings)
      {
        if (!string.IsNullOrEmpty(kvp.Value))
          writer.WriteElementString(String.Format("locale_{0}", kvp.Key), kvp.Value);
      }
      writer.WriteEndElement();
    }

    internal static RuiText Parse(XmlReader reader)
    {
      var text = new RuiText();
      // Null comes back when the read fails or no non-blank string was kept, so callers store null
      // rather than an empty RuiText.
      if (text.Read(reader) && text.Strings.Count > 0)
        return text;
      return null;
    }

    internal bool Read(XmlReader reader)
    {
      int depth = reader.Depth;
      if (reader.IsEmptyElement)
      {
        // An empty element has no content to walk; one Read moves past it.
        reader.Read();
        return true;
      }
      reader.Read();
      do
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          // The locale prefix is matched case-insensitively, so "locale_1033" becomes 1033. A
          // suffix that is not a number is ignored, and blank values are not stored.
          if (reader.Name?.StartsWith("locale_", StringComparison.OrdinalIgnoreCase) == true &&
              int.TryParse(reader.Name.Substring("locale_".Length), out var language))
          {
            var textValue = reader.GetTextValue();
            if (!String.IsNullOrWhiteSpace(textValue))
              Strings[language] = textValue;
          }
          reader.Read();
        }
        else
          reader.Read();
      }
      while (!reader.EOF && reader.Depth > depth);

      // Success means the reader stopped back at the element's own depth, on the node after it,
      // without reaching the end of the document.
      return !reader.EOF && reader.Depth == depth;
    }
    #endregion
  }
}
