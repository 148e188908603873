namespace Rhino.UI.Internal
{
  internal class FontSubstitutionItem : ViewModel
  {
    public FontSubstitutionItem()
    {
    }

    public FontSubstitutionItem(string originalFontName)
    {
      _original = originalFontName;
    }
    public FontSubstitutionItem(string originalFontName, string replacementFontName)
    {
      _original = originalFontName;
      _replacement = replacementFontName;
    }

    string _original;
    /// <summary>
    /// Gets or sets font family name that was not found.
    /// </summary>
    public string Original
    {
      // Null is reported as empty, so callers and bindings never receive null.
      get { return _original ?? string.Empty; }
      set { SetProperty(value, ref _original); }
    }

    string _replacement;
    /// <summary>
    /// Gets or sets the required replacement font family name.
    /// If <c>null</c> or empty then you should fallback to the default.
    /// </summary>
    public string Replacement
    {
      get { return _replacement ?? string.Empty; }
      set { SetProperty(value, ref _replacement); }
    }
  }
}
