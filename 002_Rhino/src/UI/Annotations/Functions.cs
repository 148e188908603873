using Eto.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using Rhino.UI.ViewModels;
using Rhino.Commands;
using Font = Rhino.DocObjects.Font;

namespace Rhino.UI.Annotations
{
  static class Functions
  {
    static Rhino.Resources.ResourceCache<Eto.Drawing.Icon, Eto.Drawing.Size> Icons => Rhino.Resources.Assets.Rhino.Eto.Icons;
    #region FontQuartets and fonts
    /// <summary>
    /// The installed quartets are listed once on first use; fonts installed later are not seen
    /// until restart.
    /// </summary>
    static Lazy<List<FontQuartet>> fontQuartets = new Lazy<List<FontQuartet>>(() => Font.InstalledFontsAsQuartets().ToList());
    public static List<FontQuartet> FontQuartets => fontQuartets.Value;

    /// <summary>
    /// Checks if <paramref name="qn"/> is a valid installed font quartet.
    /// </summary>
    /// <param name="qn">the font quartet name</param>
    /// <returns>true if is an installed font quartet</returns>
    public static bool QuartetNameIsInstalled(string qn) => FontQuartets.Any(q => string.Compare(q.QuartetName, qn) == 0);

    /// <summary>
    /// Falls back to the first installed font when Arial's regular face is not available, so it
    /// throws if no fonts are installed.
    /// </summary>
    static readonly Lazy<Font> defaultRhinoFont = new Lazy<Font>(() => Font.FromQuartetProperties("Arial", false, false) ?? Font.InstalledFonts().First());
    // NOTE: DO NOT MAKE this "public". Use DimensionStyle?.Font ?? Functions.DefaultRhinoFont
    internal static Font DefaultRhinoFont => defaultRhinoFont.Value;

    /// <summary>
    /// Tries faces from the closest style outward, dropping bold first, then italic, before falling
    /// back to the default font.
    /// </summary>
    public static Font RhinoFont(string quartetName, bool bold, bool italic) =>
      // Beware: 'null' is not indicitive of bad quartet name as this function may be called
      // with a quartet name for a system font and these don't get returned by InstalledFonts()
      // e.g. "DejaVu Sans, DejaVu Sans, DejaVu Sans Condensed, DejaVu Sans Condensed"
      Font.FromQuartetProperties(quartetName, bold, italic) ??
      Font.FromQuartetProperties(quartetName, false, italic) ??
      Font.FromQuartetProperties(quartetName, false, false) ??
      Font.FromQuartetProperties(quartetName, true, false) ??
      Font.FromQuartetProperties(quartetName, false, true) ??
      Font.FromQuartetProperties(quartetName, true, true) ??
      DefaultRhinoFont;

    static string LocalizedFamilyNameFromEnglishFamilyName(string englishFamilyName)
    {
      // The comparison is ordinal and case-sensitive; when no family matches, the English name is
      // passed through unchanged.
      var leff = Eto.Drawing.Fonts.AvailableFontFamilies.FirstOrDefault(ff => ff.Name.Equals(englishFamilyName));
      return leff?.LocalizedName ?? englishFamilyName;
    }

    /// <summary>
    /// The Rhino font's (unlocalized i.e. english) family name, face name
    /// etc. cannot be set, because these properties are always read only.
    /// So they are worked out (mirroring unmanaged code given a family name
    /// and face name.
    /// </summary>
    /// <param name="englishFamilyName">English family name</param>
    /// <param name="englishFaceName">English face name</param>
    /// <returns>the Rhino font if found</returns>
    public static Font RhinoFont(string englishFamilyName, string englishFaceName)
    {
      // 'null' is not indicitive of 'no matching family' as this function may be called
      // with a system font name and these don't get returned by InstalledFonts()
      var matchingFamilyFonts = Font.InstalledFonts(englishFamilyName);
      // First pass matches the face name exactly and ordinally within the family as given; the
      // later passes widen the search step by step.
      var ret = matchingFamilyFonts?.FirstOrDefault(f => string.CompareOrdinal(f.FaceName, englishFaceName) == 0);
      if (null == ret)
      {
        // Text in PanelDimensionStyleText has localized name type in text box
        matchingFamilyFonts = Font.InstalledFonts(LocalizedFamilyNameFromEnglishFamilyName(englishFamilyName));
        // The family looked up here may be a localized name, so either the English or the face
        // name is accepted as a match.
        ret = matchingFamilyFonts?.FirstOrDefault(f => string.CompareOrdinal(f.EnglishFaceName, englishFaceName) == 0 || string.CompareOrdinal(f.FaceName, englishFaceName) == 0);
        if (null == ret)
        {
          // Last resort: any face of the localized family, then the regular quartet face, then the
          // default font, so the result is never null unless DefaultRhinoFont is.
          matchingFamilyFonts = Font.InstalledFonts(LocalizedFamilyNameFromEnglishFamilyName(englishFamilyName));
          ret = matchingFamilyFonts?.FirstOrDefault() ?? Font.FromQuartetProperties(englishFamilyName, false, false) ?? DefaultRhinoFont;
        }
      }
      return ret;
    }

    public static Eto.Drawing.Font FontToEto(Font rf, Eto.Drawing.FontDecoration fd = Eto.Drawing.FontDecoration.None)
    {
      if (rf is null)
        throw new AnnotationException("Rhino font cannot be null when calling extension method 'ToEto'");

      Eto.Drawing.Font retfont = null;
      try
      {
        // The native edit size is halved for Eto; a value of zero or less means none is set, so
        // the size of a fresh RichTextArea is used instead.
        float fontSizeInEto = global::UnsafeNativeMethods.RHC_TextEditFontSize() / 2;
        if (fontSizeInEto <= 0)
        {
          var defaultRichTextArea = new Eto.Forms.RichTextArea();
          fontSizeInEto = defaultRichTextArea.Font.Size;
        }

        retfont = EtoExtensions.ToEto(rf, fontSizeInEto, fd);
      }
      catch (Exception e)
      {
        // Any failure in the conversion is wrapped with the family, face and quartet names so the
        // font that caused it can be identified.
        throw new AnnotationException("Calling the 'ToEto' Font extension method threw an exception for font family:" + rf.FamilyName + ", face:" + rf.FaceName + ", quartet:" + rf.QuartetName, e);
      }

      if (retfont is null)
        throw new AnnotationException("Calling the 'ToEto' Font extension method returned null for font family:" + rf.FamilyName + ", face:" + rf.FaceName + ", quartet:" + rf.QuartetName);

      return retfont;
    }
    #endregion


    // "Real" functions start here


    #region ArrowImageList

    /// <summary>
    /// Use this to get a valid list of arrow images for use with an AnnotationList model.
    /// The ArrowTypes "None" and "UserBlock" get no image.
    /// </summary>
    /// <param name="arrowListItems">If null, will be made according to next 2 parameters.
    /// If not null, will simply be returned</param>
    /// <param name="includeVaries">If true, will add a "varies" item</param>
    /// <param name="includeBlocks">If true, will include blocks (useful only when editing Dims) else not</param>
    /// <returns>a List of ArrowImageLists</returns>
    public static List<ArrowImageListItem> ArrowListItems(List<ArrowImageListItem> arrowListItems, string VariesString, bool includeVaries, bool includeBlocks)
    {
      if (arrowListItems is null)
      {
        Func<DimensionStyle.ArrowType, Icon> arrowTypeIcon = t =>
          (
            DimensionStyle.ArrowType.None == t || DimensionStyle.ArrowType.UserBlock == t
            ? null
            : Icons.Get($"Rhino.UI.Resources.annotation_arrow_{Convert.ToString(t).ToLower()}.png")
          );

        // Item order follows Names.ArrowTypeNames, and the display name serves as both Text and
        // Key.
        arrowListItems = Names.ArrowTypeNames.Select(kvp => new ArrowImageListItem() { ArrowType = kvp.Key, Text = kvp.Value, Key = kvp.Value, Image = arrowTypeIcon(kvp.Key) }).ToList();
      }
      else
        return arrowListItems;

      // Only a list built here gets the "varies" item and loses its block item.
      var alis = arrowListItems;

      if (includeVaries)
        alis.Add(new ArrowImageListItem { ArrowType = DimensionStyle.ArrowType.None, Text = VariesString, Key = VariesString});

      // The fresh list holds exactly one UserBlock item, which Single finds.
      if (!includeBlocks)
        alis.Remove(alis.Single(li => li.ArrowType == DimensionStyle.ArrowType.UserBlock));

      return alis;
    }
    #endregion
    

    #region UI Extensions...
    /// <summary>
    /// Because our code is littered with 'Equals' calls; but because extension methods of this form
    /// are only precluded from working when the two objects would implement IEquatable to assure
    /// they're a T and nulls in the calling extension method (i.e. null passes if the arg is not null)
    /// we need these just for that reason; and, therefore, don't have BoolEquals for
    /// Nullable&lt;bool> or Nullable&lt;double> an #EquatableEquals for SavedColor, etc.
    /// </summary>
    /// <param name="b1">bool</param>
    /// <param name="b2">bool</param>
    /// <returns>true if bools are the same</returns>
    public static bool BoolEquals(bool b1, bool b2) => b1 == b2;

    public static bool EpsilonEquals(double d1, double d2) => RhinoMath.EpsilonEquals(d1, d2, RhinoMath.ZeroTolerance);
    /// <summary>
    /// A null on either side gives false, even when both are null.
    /// </summary>
    public static bool EpsilonEquals(double? d1, double? d2) => d1.HasValue && d2.HasValue && EpsilonEquals(d1.Value, d2.Value);

    /// <summary>
    /// Two nulls compare unequal here, unlike the == operator on Nullable, which returns true for
    /// two nulls.
    /// </summary>
    public static bool NullableEquals<T>(T? a, T? b) where T : struct => a.HasValue && b.HasValue && a.Value.Equals(b.Value);

    /// <summary>
    /// CustomUnits and Unset are left out because they have no fixed scale; each value is the
    /// factor from the given unit, e.g. from Meters to Millimeters gives 1000.
    /// </summary>
    public static Dictionary<UnitSystem, double> UnitScales(UnitSystem from) =>
      Enum.GetValues(typeof(UnitSystem)).Cast<UnitSystem>().Where(us => us != UnitSystem.CustomUnits && us != UnitSystem.Unset).ToDictionary(us => us, us => RhinoMath.UnitScale(from, us));


    public static double UnitSystemToLengthFactor(UnitSystem from, UnitSystem to) => RhinoMath.UnitScale(from, to);

    public static double UnitSystemToLengthFactor(UnitSystem from, string to) => UnitSystemToLengthFactor(from, UnitSystemNameToUnitSystemEnum(to));

    public static UnitSystem UnitSystemNameToUnitSystemEnum(string uss)
    {
      var v = UnitSystemNamesDict.Names.SingleOrDefault(kvp => kvp.Value == uss);
      // SingleOrDefault yields a default pair with a null Value when no name matches, which is
      // turned into an exception; duplicate names make it throw as well.
      return v.Value is null ? throw new Exception($"{uss} can't be parsed to a valid {nameof(UnitSystem)}") : v.Key;
    }
    /// <summary>
    /// Throws if the unit has no entry in the names dictionary.
    /// </summary>
    public static string UnitSystemEnumToUnitSystemName(UnitSystem us) => UnitSystemNamesDict.Names.Single(kvp => kvp.Key == us).Value;

    /// <summary>
    /// Finds the length display format whose display name matches <paramref name="name"/>.
    /// </summary>
    /// <param name="name">name of format to match</param>
    /// <returns>the default format if not found</returns>
    public static DimensionStyle.LengthDisplayFormat LengthDisplayFormatNameToLengthDisplayFormatEnum(string name, UnitSystem us, UnitSystem modelUnits) =>
      Names.DimensionFormats(us, modelUnits).SingleOrDefault(f => f.Value == name).Key;

    public static DimensionStyle.ZeroSuppression ZeroSuppressionNameToEnum(string name)
    {
      var v = Names.GetAllZeroSuppressionOptions.SingleOrDefault(zso => zso.Value == name);
      return v.Value is null ? throw new Exception($"{name} can't be parsed to a valid {nameof(DimensionStyle.ZeroSuppression)} enum") : v.Key;
    }

    /// <summary>
    /// Absolute tolerance check, so factors such as 1 plus a rounding residue are still treated as
    /// exactly one.
    /// </summary>
    public static bool IsOne(double lengthFactor) => Math.Abs(lengthFactor - 1) < RhinoMath.ZeroTolerance;
    #endregion
  }
}
