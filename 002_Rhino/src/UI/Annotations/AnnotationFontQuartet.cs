/*
 * Maps a font quartet name plus bold and italic flags to a Rhino font, caching each result in a
 * static dictionary keyed by that triple so later requests skip the lookup. When the requested
 * style is not available, the lookup falls back to a plainer face of the same quartet and then to
 * a process-wide default font. The same cache also answers lookups by family and face name, and
 * Rhino fonts can be converted to Eto fonts for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using Rhino.UI.ViewModels;

namespace Rhino.UI.Annotations
{
  class AnnotationFontQuartet
  {
    /// <summary>
    /// Shared by every instance; the stored value may be a fallback font rather than one matching
    /// the key's style.
    /// </summary>
    static Dictionary<Tuple<string, bool, bool>, Rhino.DocObjects.Font> rhinoFontsByFQNames = new Dictionary<Tuple<string, bool, bool>, Rhino.DocObjects.Font>();
    static Rhino.DocObjects.Font defaultRhinoFont = null;

    static Rhino.DocObjects.Font DefaultRhinoFont
    {
      get
      {
        // Computed once: Arial regular if present, otherwise the first installed font.
        if (defaultRhinoFont == null)
          defaultRhinoFont = Font.FromQuartetProperties("Arial", false, false) ?? Font.InstalledFonts().First();
        return defaultRhinoFont;
      }
    }

    static bool compareTuples(Tuple<string, bool, bool> a, Tuple<string, bool, bool> b)
    {
      return (string.Compare(a.Item1, b.Item1) == 0) && (a.Item2 == b.Item2) && (a.Item3 == b.Item3);
    }

    public static Rhino.DocObjects.Font RhinoFont(string quartetName, bool bold, bool italic)
    {
      Rhino.DocObjects.Font rhinoFont;

      if (rhinoFontsByFQNames.Where(kvp => string.CompareOrdinal(kvp.Key.Item1, quartetName) == 0 && kvp.Key.Item2 == bold && kvp.Key.Item3 == italic).Count() == 0)
      {
        // Tries the exact style, then the same italic without bold, then regular; e.g. ("X", true,
        // true) with no bold-italic face yields the italic face.
        rhinoFont = Rhino.DocObjects.Font.FromQuartetProperties(quartetName, bold, italic) ??
          Rhino.DocObjects.Font.FromQuartetProperties(quartetName, false, italic) ??
          Rhino.DocObjects.Font.FromQuartetProperties(quartetName, false, false);
        if (rhinoFont == null)
          rhinoFont = DefaultRhinoFont;
        var fqKey = Tuple.Create(quartetName, bold, italic);
        // The fallback font is stored under the requested key, so a repeat call returns the same
        // fallback without searching again.
        if (rhinoFontsByFQNames.All(kvp => !compareTuples(kvp.Key, fqKey)))
          rhinoFontsByFQNames.Add(fqKey, rhinoFont);
      }
      return rhinoFontsByFQNames.Single(kvp => string.CompareOrdinal(kvp.Key.Item1, quartetName) == 0 && kvp.Key.Item2 == bold && kvp.Key.Item3 == italic).Value;
    }

    public static Rhino.DocObjects.Font RhinoFont(string familyName, string faceName)
    {
      // Only fonts already cached by the quartet lookup are searched, so this returns the default
      // until a matching quartet has been requested.
      var rf = rhinoFontsByFQNames.Select(kvp => kvp.Value).FirstOrDefault(f => string.CompareOrdinal(f.FamilyName, familyName) == 0 && string.CompareOrdinal(f.FaceName, faceName) == 0);
      if (rf == null)
        rf = DefaultRhinoFont;
      return rf;
    }

    public Rhino.DocObjects.FontQuartet FontQuartet { get; set; }

    /// <summary>
    /// With no quartet, FontQuartet stays null and QuartetName reports the varies text.
    /// </summary>
    public AnnotationFontQuartet(Rhino.DocObjects.FontQuartet fontQuartet = null)
    {
      if (fontQuartet == null)
        return;
      FontQuartet = fontQuartet;
    }

    public string QuartetName { get { return FontQuartet?.QuartetName ?? AnnotationViewModel.VariesString; } }

    public override string ToString()
    {
      return QuartetName ?? "";
    }

    public static Eto.Drawing.Font FontToEto(Font rf, Eto.Drawing.FontDecoration fd= Eto.Drawing.FontDecoration.None)
    {
      if(rf == null)
        throw new AnnotationException("Rhino font cannot be null when calling extension method 'ToEto'");
      try
      {
        // The Eto font is always created at size 10.
        var fnt = rf.ToEto(10.0f, fd);
        if (fnt == null)
          throw new AnnotationException($"Calling the 'ToEto' Font extension method returned null for font family:{rf.FamilyName}, face:{rf.FaceName}, quartet:{rf.QuartetName}");
        return fnt;
      }
      catch (Exception exc)
      {
        // Any failure, including the null-result exception thrown just above, reaches the caller
        // wrapped in an AnnotationException that names the font.
        throw new AnnotationException($"Calling the 'ToEto' Font extension method threw an exception for font family:{rf.FamilyName}, face:{rf.FaceName}, quartet:{rf.QuartetName}", exc);
      }
    }
  }
}
