/*
 * Keeps the runtime serial numbers of the page views, in one document, whose page names match a
 * filter string. Setting FilterText clears the set and rebuilds it by scanning the document's page
 * views, and IsVisible then checks membership. A text containing * or ? must match the whole name
 * through the regex built by WildcardMatchIgnoreCase; any other text matches as a case-insensitive
 * substring.
 */
namespace Rhino.UI.DialogPanels;

class FilteredViews : HashSet<uint>
{
  readonly uint m_documentSerialNumber;
  string m_filter_text = string.Empty;

  public FilteredViews(uint documentSerialNumber)
  {
    m_documentSerialNumber = documentSerialNumber;
  }

  public uint DocumentSerialNumber => m_documentSerialNumber;

  public string FilterText
  {
    get => m_filter_text;

    set
    {
      m_filter_text = value;

      // The set is cleared before every rescan, so a null or empty text, or a document that cannot
      // be found, leaves it empty.
      Clear();

      if (!string.IsNullOrEmpty(m_filter_text))
      {
        var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber);
        if (null != doc)
        {
          var page_views = doc.Views.GetPageViews();
          foreach (var page_view in page_views)
          {
            if (m_filter_text.Contains('*') || m_filter_text.Contains('?'))
            {
              if (page_view.PageName.WildcardMatchIgnoreCase(m_filter_text))
              {
                Add(page_view.RuntimeSerialNumber);
              }
            }
            else
            {
              if (page_view.PageName.IndexOf(m_filter_text, StringComparison.OrdinalIgnoreCase) >= 0)
              {
                Add(page_view.RuntimeSerialNumber);
              }
            }
          }
        }
      }
    }
  }

  public bool IsVisible(uint pageViewSerialNumber) => Contains(pageViewSerialNumber);
}

static class ExtensionMethods
{
  public static bool WildcardMatchIgnoreCase(this string input, string pattern)
  {
    // Escape regex metacharacters, then unescape wildcards
    string regexPattern = System.Text.RegularExpressions.Regex.Escape(pattern)
      .Replace(@"\*", ".*")
      .Replace(@"\?", ".");

    // The anchors force a whole-name match: "A*" becomes ^A.*$, which matches "A1" but not "BA".
    regexPattern = "^" + regexPattern + "$";

    return System.Text.RegularExpressions.Regex.IsMatch(
      input,
      regexPattern,
      System.Text.RegularExpressions.RegexOptions.IgnoreCase
    );
  }
}
