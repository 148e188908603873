// Stand-in for the CAD host's localization service: returns the English text it is given.
namespace Rhino.UI
{
  using System;
  public static class Localization
  {
    /// <summary>
    /// Returns the English unchanged, where the host returns its translation.
    /// </summary>
    public static string LocalizeString(string english) => english;
    public static string LocalizeString(string english, int contextId) => english;
    public static string LocalizeString(string english, object assemblyOrObject, int contextId) => english;
    public static string LocalizeString(string english, object assemblyOrObject) => english;
    public static string LocalizeString(string english, object assemblyOrObject, string key) => english;
    public static LocalizeStringPair LocalizeCommandOptionName(string english, int contextId) => new LocalizeStringPair(english, english);
    public static LocalizeStringPair LocalizeCommandOptionValue(string english, int contextId) => new LocalizeStringPair(english, english);
    public static int CurrentLanguageId { get; set; } = 1033;
    /// <summary>The interface languages installed (English only in the stand-in).</summary>
    public static void GetLanguages(out Rhino.Runtime.InteropWrappers.SimpleArrayInt locales, out Rhino.Runtime.InteropWrappers.ClassArrayString names)
    {
      locales = new Rhino.Runtime.InteropWrappers.SimpleArrayInt(new[] { 1033 });
      names = new Rhino.Runtime.InteropWrappers.ClassArrayString();
      names.Add("English");
    }
    public static int LogicalSort(string a, string b) => string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
    /// <summary>
    /// Ignores abbreviate: Millimeters, not capitalized, gives "millimeters" where the host
    /// abbreviates.
    /// </summary>
    public static string UnitSystemName(UnitSystem units, bool capitalize, bool singular, bool abbreviate)
    {
      var name = units.ToString();
      if (!capitalize) name = name.ToLowerInvariant();
      if (singular && name.EndsWith("s")) name = name.Substring(0, name.Length - 1);
      return name;
    }
    public static string FormatNumber(double x) => x.ToString("G", System.Globalization.CultureInfo.CurrentCulture);
    public static string FormatNumber(double x, LengthUnit lengthUnits, DistanceDisplayMode mode, int precision, bool appendUnitSystemName) => FormatNumber(x, lengthUnits.UnitSystem, mode, precision, appendUnitSystemName);
    public static string FormatNumber(double x, UnitSystem units, DistanceDisplayMode mode, int precision, bool appendUnitSystemName)
      => FormatNumber(x, units, mode, precision) + (appendUnitSystemName ? " " + UnitSystemName(units, false, false, true) : "");
    /// <summary>
    /// Ignores units and mode: 1.5 at precision 2 gives "1.50" even for FeetInches, unlike the
    /// host.
    /// </summary>
    public static string FormatNumber(double x, UnitSystem units, DistanceDisplayMode mode, int precision)
      => x.ToString("F" + Math.Max(0, precision), System.Globalization.CultureInfo.CurrentCulture);
    /// <summary>The distance as the dimension style's length resolution shows it.</summary>
    public static string FormatDistanceAndTolerance(double distance, UnitSystem units, Rhino.DocObjects.DimensionStyle dimStyle, bool alternate) => distance.ToString("F" + System.Math.Max(0, dimStyle?.LengthResolution ?? 2), System.Globalization.CultureInfo.CurrentCulture);
  }
}
