/*
 * Supplies the localized labels and option lists that annotation and dimension-style UI shows for
 * DimensionStyle and text-alignment enum values. Most maps enumerate every value of an enum, give
 * known members a localized label and fall back to the member's own name for any other, so a
 * member added later still appears with a readable key. The mask-type list, the mask-frame map and
 * the frame description list are built once and cached in static fields; every other property or
 * method builds a new collection on each call. The zero-suppression and length-format lists are
 * filtered by predicates that depend on the chosen length display, angle format or unit systems.
 */
using System;
using System.Collections.Generic;
using Rhino.DocObjects;
using System.Linq;
using System.Reflection;
using Rhino.UI.Runtime;

namespace Rhino.UI.Annotations
{
  internal static class Names
  {
    /// <summary>
    /// Cache for MaskTypes; stays null until the first read of that property.
    /// </summary>
    static List<string> g_mask_type_list = null;
    /// <summary>
    /// Read once when the type initializes, then passed to most of the LocalizeString calls below.
    /// </summary>
    private static Assembly g_asm = Rhino.UI.Runtime.Utilities.Assembly;

    /// <summary>
    /// Returns the same list instance on every read, so a caller that adds to or removes from it
    /// changes what all later callers see.
    /// </summary>
    public static List<string> MaskTypes
    {
      get
      {
        // The list is filled in a local variable and stored in the field only after all three
        // labels are added, so the field never holds a partly filled list.
        var existing = g_mask_type_list;
        if (existing == null)
        {
          existing = new List<string>();
          existing.Add(Localization.LocalizeString("None", g_asm, 79));
          existing.Add(Localization.LocalizeString("Background", g_asm, 83));
          existing.Add(Localization.LocalizeString("Solid Color", g_asm, 84));
          g_mask_type_list = existing;
        }
        return existing;
      }
    }

    /// <summary>
    /// Built fresh on each access, so callers may change the returned dictionary without affecting
    /// others. Every TextVerticalAlignment member starts out mapped to its enum name, and then
    /// seven known members are overwritten with localized text; the indexer replaces an existing
    /// entry where Add would throw on the duplicate key.
    /// </summary>
    public static Dictionary<TextVerticalAlignment, string> LeaderAttachStyleDescriptions
    {
      get
      {
        var conversion = Enum.GetValues(typeof(TextVerticalAlignment)).Cast<TextVerticalAlignment>().ToDictionary(s => s, s => Convert.ToString(s));
        conversion[TextVerticalAlignment.Top] = Localization.LocalizeString("Top", g_asm, 906);
        conversion[TextVerticalAlignment.MiddleOfFirstLine
          ] = Localization.LocalizeString("Middle of first line", g_asm, 907);
        conversion[TextVerticalAlignment.BottomOfFirstLine
          ] = Localization.LocalizeString("Bottom of first line", g_asm, 396);
        conversion[TextVerticalAlignment.Middle] = Localization.LocalizeString("Middle", g_asm, 908);
        conversion[TextVerticalAlignment.MiddleOfLastLine
          ] = Localization.LocalizeString("Middle of last line", g_asm, 909);
        conversion[TextVerticalAlignment.Bottom] = Localization.LocalizeString("Bottom", g_asm, 910);
        conversion[TextVerticalAlignment.Underlined
          ] = Localization.LocalizeString("Underlined", g_asm, 911);
        return conversion;
      }
    }
    /// <summary>
    /// Cache for MaskFrames; null until first read, then kept for the life of the process.
    /// </summary>
    private static Dictionary<DimensionStyle.MaskFrame, string> _maskFrames = null;
    public static Dictionary<DimensionStyle.MaskFrame, string> MaskFrames
    {
      get
      {
        // Filled only on the first read. Each key is added once with Add, so the map holds exactly
        // the ten frame styles listed here, whatever other members the enum has.
        if (_maskFrames == null)
        {
          _maskFrames = new Dictionary<DimensionStyle.MaskFrame, string>();
          _maskFrames.Add(DimensionStyle.MaskFrame.NoFrame, Localization.LocalizeString("No frame", 2191));
          _maskFrames.Add(DimensionStyle.MaskFrame.RectangleFrame, Localization.LocalizeString("Rectangular frame", 2192));
          _maskFrames.Add(DimensionStyle.MaskFrame.CapsuleFrame, Localization.LocalizeString("Capsule frame", 2193));
          _maskFrames.Add(DimensionStyle.MaskFrame.CircleFrame, Localization.LocalizeString("Circle frame", 4312));
          _maskFrames.Add(DimensionStyle.MaskFrame.SquareFrame, Localization.LocalizeString("Square frame", 4313));
          _maskFrames.Add(DimensionStyle.MaskFrame.DiamondFrame, Localization.LocalizeString("Diamond frame", 4314));
          _maskFrames.Add(DimensionStyle.MaskFrame.TriangleFrame, Localization.LocalizeString("Triangle frame", 4315));
          _maskFrames.Add(DimensionStyle.MaskFrame.HexagonFrame, Localization.LocalizeString("Hexagon frame", 4316));
          _maskFrames.Add(DimensionStyle.MaskFrame.HexCapsuleFrame, Localization.LocalizeString("Hex capsule frame", 4317));
          _maskFrames.Add(DimensionStyle.MaskFrame.RoundedRectangleFrame, Localization.LocalizeString("Rounded rectangle frame", 4318));
        }
        return _maskFrames;
      }
    }
    /// <summary>
    /// Cache for MaskFramesDescriptions, holding only the label values of MaskFrames.
    /// </summary>
    private static List<string> _maskFramesDescriptions = null;
    public static List<string> MaskFramesDescriptions
    {
      get
      {
        // Same build-in-a-local-then-publish pattern as MaskTypes. The first read here also forces
        // MaskFrames to be built, because the labels are projected from its values.
        var existing = _maskFramesDescriptions;
        if (existing == null)
        {
          existing = MaskFrames.Select(mf => mf.Value).ToList();
          _maskFramesDescriptions = existing;
        }
        return existing;
      }
    }

    /// <summary>
    /// A lazy iterator, so nothing runs until the result is enumerated. Degrees-minutes-seconds
    /// yields seven patterns: index 0 is whole degrees, 1 adds minutes, 2 adds seconds, and 3 to 6
    /// add one to four decimal places to the seconds. Every other format yields nine decimal steps,
    /// where index i has i decimal places; for example, index 3 is "0.001".
    /// </summary>
    public static IEnumerable<string> AngleResolutions(DimensionStyle.AngleDisplayFormat angleFormat)
    {
      if (angleFormat == DimensionStyle.AngleDisplayFormat.DegreesMinutesAndSeconds)
      {
        yield return "0d";
        yield return "0d00'";
        yield return "0d00'00\"";
        yield return "0d00'00.0\"";
        yield return "0d00'00.00\"";
        yield return "0d00'00.000\"";
        yield return "0d00'00.0000\"";
      }
      else
      {
        yield return "1";
        yield return "0.1";
        yield return "0.01";
        yield return "0.001";
        yield return "0.0001";
        yield return "0.00001";
        yield return "0.000001";
        yield return "0.0000001";
        yield return "0.00000001";
      }
    }
    /// <summary>
    /// FractionalInches halves the step each time, so index i is 1/2^i; for example, index 3 is
    /// "1/8" and index 8 is "1/256". FeetAndInches yields the same nine inch fractions written with
    /// a zero feet part. Every other display, including ModelUnits and the metric units, gets the
    /// same nine decimal steps as AngleResolutions.
    /// </summary>
    public static IEnumerable<string> GetLinearResolutions(DimensionStyle.LengthDisplay lu)
    {
      switch (lu)
      {
        case DimensionStyle.LengthDisplay.FractionalInches:
          yield return "1";
          yield return "1/2";
          yield return "1/4";
          yield return "1/8";
          yield return "1/16";
          yield return "1/32";
          yield return "1/64";
          yield return "1/128";
          yield return "1/256";
          break;

        case DimensionStyle.LengthDisplay.FeetAndInches:
          yield return "0'-1\"";
          yield return "0'-1/2\"";
          yield return "0'-1/4\"";
          yield return "0'-1/8\"";
          yield return "0'-1/16\"";
          yield return "0'-1/32\"";
          yield return "0'-1/64\"";
          yield return "0'-1/128\"";
          yield return "0'-1/256\"";
          break;

        default:
          yield return "1";
          yield return "0.1";
          yield return "0.01";
          yield return "0.001";
          yield return "0.0001";
          yield return "0.00001";
          yield return "0.000001";
          yield return "0.0000001";
          yield return "0.00000001";
          break;
      }
    }
    /// <summary>
    /// Each LengthDisplay member appears in only one of the three switches, so the result is the
    /// same as with a single switch. A member matched by none of them falls through to its enum
    /// name.
    /// </summary>
    private static string DimensionLengthDisplayDescription(DimensionStyle.LengthDisplay e)
    {
      switch (e)
      {
        case DimensionStyle.LengthDisplay.Inches:
          return Localization.LocalizeString("Inches - decimal", g_asm, 205);
        case DimensionStyle.LengthDisplay.Kilometers:
          return Localization.LocalizeString("Kilometers - decimal", g_asm, 204);
        case DimensionStyle.LengthDisplay.Meters:
          return Localization.LocalizeString("Meters - decimal", g_asm, 203);
        case DimensionStyle.LengthDisplay.Centimeters:
          return Localization.LocalizeString("Centimeters - decimal", g_asm, 200);
        case DimensionStyle.LengthDisplay.Millimeters:
          return Localization.LocalizeString("Millimeters - decimal", g_asm, 199);
        case DimensionStyle.LengthDisplay.ModelUnits:
          return Localization.LocalizeString("Model units - decimal", g_asm, 198);
      }
      switch (e)
      {
        case DimensionStyle.LengthDisplay.Feet:
          return Localization.LocalizeString("Feet - decimal", g_asm, 207);
        case DimensionStyle.LengthDisplay.FractionalInches:
          return Localization.LocalizeString("Inches - fractional", g_asm, 206);
      }
      switch (e)
      {
        case DimensionStyle.LengthDisplay.Miles:
          return Localization.LocalizeString("Miles - decimal", g_asm, 209);
        case DimensionStyle.LengthDisplay.FeetAndInches:
          return Localization.LocalizeString("Feet - feet & inches", g_asm, 208);
      }
      return Convert.ToString(e);
    }
    /// <summary>
    /// Ranks for the display order of DimensionLengthDisplayInfos: ModelUnits 1, Millimeters 2,
    /// Centimeters 3, Meters 4, Kilometers 5, Inches 6, FractionalInches 7, Feet 8, FeetAndInches
    /// 9, Miles 10.
    /// </summary>
    static int SortOrder(DimensionStyle.LengthDisplay e)
    {
      switch (e)
      {
        case DimensionStyle.LengthDisplay.Inches:
          return 6;
        case DimensionStyle.LengthDisplay.Kilometers:
          return 5;
        case DimensionStyle.LengthDisplay.Meters:
          return 4;
        case DimensionStyle.LengthDisplay.Centimeters:
          return 3;
        case DimensionStyle.LengthDisplay.Millimeters:
          return 2;
        case DimensionStyle.LengthDisplay.ModelUnits:
          return 1;
      }
      switch (e)
      {
        case DimensionStyle.LengthDisplay.Feet:
          return 8;
        case DimensionStyle.LengthDisplay.FractionalInches:
          return 7;
      }
      switch (e)
      {
        case DimensionStyle.LengthDisplay.Miles:
          return 10;
        case DimensionStyle.LengthDisplay.FeetAndInches:
          return 9;
      }
      // OrderBy is a stable sort, so several unranked members sharing rank 11 keep their relative
      // enum order after the ranked ones.
      return 11; // whatever it is, put it at the end.
    }

    /// <summary>
    /// Returns a deferred query: each enumeration re-reads the enum, re-sorts it and creates new
    /// DimensionLengthDisplayInfo objects with freshly looked-up labels. The third constructor
    /// argument is false for every entry.
    /// </summary>
    public static IEnumerable<DimensionLengthDisplayInfo> DimensionLengthDisplayInfos
    {
      get
      {
        return
          Enum.GetValues(typeof(DimensionStyle.LengthDisplay))
        .Cast<DimensionStyle.LengthDisplay>()
        .OrderBy(SortOrder)
        .Select(e => new DimensionLengthDisplayInfo(e, DimensionLengthDisplayDescription(e), false));
      }
    }

    /// <summary>
    /// Returns a map of DimensionStyle.AngleFormat keys to localized descriptions
    /// </summary>
    public static Dictionary<DimensionStyle.AngleDisplayFormat, string> AngularUnitDescriptions
    {
      // Every AngleDisplayFormat member becomes a key; the four known formats get localized labels
      // and any other member is labelled with its name.
      get
      {
        return Enum.GetValues(typeof(DimensionStyle.AngleDisplayFormat)).Cast<DimensionStyle.AngleDisplayFormat>()
        .ToDictionary(f => f, f =>
        {
          switch (f)
          {
            case DimensionStyle.AngleDisplayFormat.Grads:
              return Localization.LocalizeString("Grads", g_asm, 177);
            case DimensionStyle.AngleDisplayFormat.Radians:
              return Localization.LocalizeString("Radians", g_asm, 160);
            case DimensionStyle.AngleDisplayFormat.DegreesMinutesAndSeconds:
              return Localization.LocalizeString("Degrees minutes seconds", g_asm, 159);
            case DimensionStyle.AngleDisplayFormat.DecimalDegrees:
              return Localization.LocalizeString("Decimal degrees", g_asm, 158);
          }
          return Convert.ToString(f);
        });
      }
    }

    /// <summary>
    /// Each ArrowFit member is first paired with its label in an anonymous object, and ToDictionary
    /// then splits the pair into key and value. Auto, Inside and Outside are localized; any other
    /// member keeps its enum name.
    /// </summary>
    public static Dictionary<DimensionStyle.ArrowFit, string> ForceArrowDescriptions
    {
      get
      {
        return
          Enum.GetValues(typeof(DimensionStyle.ArrowFit)).Cast<DimensionStyle.ArrowFit>()
              .Select(v =>
              {
                switch (v)
                {
                  case DimensionStyle.ArrowFit.Auto:
                    return new
                    {
                      fit = v,
                      desc = Localization.LocalizeString("Auto", g_asm, 169)
                    };
                  case DimensionStyle.ArrowFit.Inside:
                    return new
                    {
                      fit = v,
                      desc = Localization.LocalizeString("Inside", g_asm, 170)
                    };
                  case DimensionStyle.ArrowFit.Outside:
                    return new
                    {
                      fit = v,
                      desc = Localization.LocalizeString("Outside", g_asm, 172)
                    };
                  default:
                    return new
                    {
                      fit = v,
                      desc = Convert.ToString(v)
                    };
                }
              }).ToDictionary(item => item.fit, item => item.desc);
      }
    }

    /// <summary>
    /// Same pairing approach as ForceArrowDescriptions. Six TextFit members get localized labels,
    /// including the two hint positions, and any other member keeps its enum name.
    /// </summary>
    public static Dictionary<DimensionStyle.TextFit, string> ForceTextDescriptions
    {
      get
      {
        return
          Enum.GetValues(typeof(DimensionStyle.TextFit)).Cast<DimensionStyle.TextFit>()
              .Select(v =>
              {
                switch (v)
                {
                  case DimensionStyle.TextFit.Auto:
                    return new
                    {
                      fit = v,
                      desc = Localization.LocalizeString("Auto", g_asm, 173)
                    };
                  case DimensionStyle.TextFit.Inside:
                    return new
                    {
                      fit = v,
                      desc = Localization.LocalizeString("Inside", g_asm, 174)
                    };
                  case DimensionStyle.TextFit.Right:
                    return new
                    {
                      fit = v,
                      desc = Localization.LocalizeString("Right", g_asm, 175)
                    };
                  case DimensionStyle.TextFit.Left:
                    return new
                    {
                      fit = v,
                      desc = Localization.LocalizeString("Left", g_asm, 176)
                    };
                  case DimensionStyle.TextFit.HintRight:
                    return new
                    {
                      fit = v,
                      desc = Localization.LocalizeString("HintRight", g_asm, 346)
                    };
                  case DimensionStyle.TextFit.HintLeft:
                    return new
                    {
                      fit = v,
                      desc = Localization.LocalizeString("HintLeft", g_asm, 341)
                    };
                  default:
                    return new
                    {
                      fit = v,
                      desc = Convert.ToString(v)
                    };
                }
              }).ToDictionary(item => item.fit, item => item.desc);
      }
    }

    /// <summary>
    /// Same pairing approach; None, Mark and MarkAndLines are localized and any other
    /// CenterMarkStyle member keeps its name.
    /// </summary>
    public static Dictionary<DimensionStyle.CenterMarkStyle, string> CentermarkStyleDescriptions
    {
      get
      {
        return
          Enum.GetValues(typeof(DimensionStyle.CenterMarkStyle)).Cast<DimensionStyle.CenterMarkStyle>()
              .Select(v =>
              {
                switch (v)
                {
                  case DimensionStyle.CenterMarkStyle.None:
                    return new
                    {
                      style = v,
                      desc = Localization.LocalizeString("None", g_asm, 137)
                    };
                  case DimensionStyle.CenterMarkStyle.Mark:
                    return new
                    {
                      style = v,
                      desc = Localization.LocalizeString("Mark", g_asm, 138)
                    };
                  case DimensionStyle.CenterMarkStyle.MarkAndLines:
                    return new
                    {
                      style = v,
                      desc = Localization.LocalizeString("Mark and Lines", g_asm, 139)
                    };
                  default:
                    return new
                    {
                      style = v,
                      desc = Convert.ToString(v)
                    };
                }
              }).ToDictionary(item => item.style, item => item.desc);
      }
    }
    /// <summary>
    /// The ternary binds last, so its condition is everything before the question mark. None is
    /// always kept. For a decimal display such as Millimeters, the three feet/inch options are
    /// dropped and the leading and trailing options stay. For FractionalInches, only None survives.
    /// For FeetAndInches, None and the three feet/inch options stay and the three leading/trailing
    /// options are dropped.
    /// </summary>
    public static Dictionary<DimensionStyle.ZeroSuppression, string> GetZeroSuppressionOptions(DimensionStyle.LengthDisplay ld)
    {
      return GetZeroSuppressionOptions(zs =>
          zs != DimensionStyle.ZeroSuppression.None && (ld == DimensionStyle.LengthDisplay.FractionalInches ||
          ld == DimensionStyle.LengthDisplay.FeetAndInches || zs == DimensionStyle.ZeroSuppression.SuppressFeet ||
          zs == DimensionStyle.ZeroSuppression.SuppressInches || zs == DimensionStyle.ZeroSuppression.SuppressFeetAndInches)
              ? ld == DimensionStyle.LengthDisplay.FeetAndInches && zs != DimensionStyle.ZeroSuppression.SuppressLeading &&
                zs != DimensionStyle.ZeroSuppression.SuppressTrailing && zs != DimensionStyle.ZeroSuppression.SuppressLeadingAndTrailing
              : true);
    }
    /// <summary>
    /// None is always kept and the three feet/inch options are always dropped. Any remaining option
    /// is kept unless the format is DegreesMinutesAndSeconds; for example, DecimalDegrees gives
    /// None plus the leading, trailing and combined options, while DegreesMinutesAndSeconds gives
    /// None alone.
    /// </summary>
    public static Dictionary<DimensionStyle.ZeroSuppression, string> GetZeroSuppressionOptions(DimensionStyle.AngleDisplayFormat displayFormat)
    {
      return GetZeroSuppressionOptions(zs =>
        zs == DimensionStyle.ZeroSuppression.None
            ? true
            : zs == DimensionStyle.ZeroSuppression.SuppressFeet ||
              zs == DimensionStyle.ZeroSuppression.SuppressInches || zs == DimensionStyle.ZeroSuppression.SuppressFeetAndInches
                ? false
                : displayFormat != DimensionStyle.AngleDisplayFormat.DegreesMinutesAndSeconds);
    }
    /// <summary>
    /// Passes a predicate that accepts every value, so the result holds every ZeroSuppression
    /// member with its label.
    /// </summary>
    public static Dictionary<DimensionStyle.ZeroSuppression, string> GetAllZeroSuppressionOptions
    {
      get { return GetZeroSuppressionOptions(zs => true); }
    }

    /// <summary>
    /// Shared worker for the three public entry points above. It keeps the enum values that the
    /// predicate accepts, in the order Enum.GetValues returns them, and maps each one to its
    /// localized label, or to its enum name if it is not listed below.
    /// </summary>
    static Dictionary<DimensionStyle.ZeroSuppression, string> GetZeroSuppressionOptions(
        Func<DimensionStyle.ZeroSuppression, bool> inclZs)
    {
      Func<DimensionStyle.ZeroSuppression, string> descriptionLookup = desc =>
      {
        switch (desc)
        {
          case DimensionStyle.ZeroSuppression.None:
            return Localization.LocalizeString("No zero suppression", g_asm, 449);
          case DimensionStyle.ZeroSuppression.SuppressLeading:
            return Localization.LocalizeString("Suppress leading zeros", g_asm, 450);
          case DimensionStyle.ZeroSuppression.SuppressTrailing:
            return Localization.LocalizeString("Suppress trailing zeros", g_asm, 584);
          case DimensionStyle.ZeroSuppression.SuppressLeadingAndTrailing:
            return Localization.LocalizeString("Suppress leading and trailing zeros", g_asm, 585);
          case DimensionStyle.ZeroSuppression.SuppressFeet:
            return Localization.LocalizeString("Suppress zero feet", g_asm, 586);
          case DimensionStyle.ZeroSuppression.SuppressInches:
            return Localization.LocalizeString("Suppress zero inches", g_asm, 587);
          case DimensionStyle.ZeroSuppression.SuppressFeetAndInches:
            return Localization.LocalizeString("Suppress zero feet and zero inches", g_asm, 588);
        }
        return Convert.ToString(desc);
      };

      return Enum.GetValues(typeof(DimensionStyle.ZeroSuppression)).Cast<DimensionStyle.ZeroSuppression>()
        .Where(inclZs).ToDictionary(zs => zs, descriptionLookup);
    }

    /// <summary>
    /// Returns a map of DimensionStyle.LengthFormat keys to localized descriptions
    /// </summary>
    public static Dictionary<DimensionStyle.LengthDisplayFormat, string> DimensionFormats(
        UnitSystem? dimensionUnitSystem, UnitSystem modelUnits)
    {
      // Maps each length format to its localized label; a member not listed falls back to its enum
      // name.
      Func<DimensionStyle.LengthDisplayFormat, string> descriptionLookup = desc =>
      {
        switch (desc)
        {
          case DimensionStyle.LengthDisplayFormat.Decimal:
            return Localization.LocalizeString("Decimal", g_asm, 738);
          case DimensionStyle.LengthDisplayFormat.Fractional:
            return Localization.LocalizeString("Fractional",g_asm,739);
          case DimensionStyle.LengthDisplayFormat.FeetAndInches:
            return Localization.LocalizeString("Feet & Inches", g_asm, 741);
          case DimensionStyle.LengthDisplayFormat.FeetAndDecimalInches:
            return Localization.LocalizeString("Feet & Decimal Inches", g_asm, 742);
        }
        return Convert.ToString(desc);
      };

      // when the dimension system is undefined, it is equivalent to the current model unit system
      // FeetAndInches is only offered when that unit system is feet

      Func<DimensionStyle.LengthDisplayFormat, UnitSystem?, bool> includeFormat = (df, us) =>
      {
        // Every format except FeetAndInches passes. FeetAndInches passes when the dimension system
        // is Feet, or when it is None and the model units are Feet. A null dimension system fails
        // both tests, so in that case FeetAndInches is not offered even when the model is in feet.
        if (df == DimensionStyle.LengthDisplayFormat.FeetAndInches && us != UnitSystem.Feet)
          return (us == UnitSystem.None && modelUnits == UnitSystem.Feet);
        return true;
      };

      // FeetAndDecimalInches is removed before the unit check, so it never appears in the result,
      // whatever the unit systems are.
      return
        Enum.GetValues(typeof(DimensionStyle.LengthDisplayFormat)).Cast<DimensionStyle.LengthDisplayFormat>()
        .Where(df => df != DimensionStyle.LengthDisplayFormat.FeetAndDecimalInches)
        .Where(df => includeFormat(df, dimensionUnitSystem))
        .ToDictionary(df => df, descriptionLookup);
    }

    /// <summary>
    /// Sort keys put the regular arrow shapes first (key 1), then UserDefinedArrow (2), then
    /// NoArrow (3); because OrderBy is stable, the regular shapes keep their enum order among
    /// themselves. The result is then turned into a dictionary of labels.
    /// </summary>
    public static Dictionary<DimensionStyle.ArrowType, string> ArrowTypeNames
    {
      get
      {
        return Enum.GetValues(typeof(DimensionStyle.ArrowType)).Cast<DimensionStyle.ArrowType>().OrderBy(a => a == DimensionStyle.ArrowType.UserDefinedArrow ? 2 : a == DimensionStyle.ArrowType.NoArrow ? 3 : 1)
        .ToDictionary(a => a, arrow =>
        {
          switch (arrow)
          {
            case DimensionStyle.ArrowType.NoArrow:
              return Localization.LocalizeString("No arrow", g_asm, 556);
            case DimensionStyle.ArrowType.UserDefinedArrow:
              // " ..." is appended to the user-defined label after localization, so it is added in
              // every language.
              return Localization.LocalizeString("User arrow", g_asm, 557) + " ...";
            case DimensionStyle.ArrowType.Arrow:
              return Localization.LocalizeString("Arrow", g_asm, 558);
            case DimensionStyle.ArrowType.Dot:
              return Localization.LocalizeString("Dot", g_asm, 559);
            case DimensionStyle.ArrowType.Tick:
              return Localization.LocalizeString("Tick", g_asm, 560);
            case DimensionStyle.ArrowType.ShortArrow:
              return Localization.LocalizeString("Short arrow", g_asm, 562);
            case DimensionStyle.ArrowType.OpenArrow:
              return Localization.LocalizeString("Open arrow", g_asm, 563);
            case DimensionStyle.ArrowType.Rectangle:
              return Localization.LocalizeString("Rectangle", g_asm, 564);
            case DimensionStyle.ArrowType.ThinArrow:
              return Localization.LocalizeString("Thin arrow", g_asm, 565);
            case DimensionStyle.ArrowType.ThinnerArrow:
              return Localization.LocalizeString("Thinner arrow", g_asm, 566);
            case DimensionStyle.ArrowType.Datum:
              return Localization.LocalizeString("Datum arrow", 4334);
            default:
              return Convert.ToString(arrow);
          }
        });
      }
    }

    public static Dictionary<DimensionStyle.ClippingArrowType, string> ClippingArrowTypeNames
    {
      get
      {
        // NoArrow sorts last with key 3; every other clipping arrow has key 1 and keeps its enum
        // order. Unlike most labels here, several of these lookups call LocalizeString without the
        // assembly argument.
        return Enum.GetValues(typeof(DimensionStyle.ClippingArrowType)).Cast<DimensionStyle.ClippingArrowType>().OrderBy(a => a == DimensionStyle.ClippingArrowType.NoArrow ? 3 : 1)
        .ToDictionary(a => a, arrow =>
        {
          switch (arrow)
          {
            case DimensionStyle.ClippingArrowType.NoArrow:
              return Localization.LocalizeString("No arrow", g_asm, 556);
            case DimensionStyle.ClippingArrowType.Triangle:
              return Localization.LocalizeString("Triangle", 4323);
            case DimensionStyle.ClippingArrowType.OffsetTriangle:
              return Localization.LocalizeString("Offset triangle", 4325);
            case DimensionStyle.ClippingArrowType.Arrow:
              return Localization.LocalizeString("Arrow", 4326);
            case DimensionStyle.ClippingArrowType.OffsetArrow:
              return Localization.LocalizeString("Offset arrow", 4327);
            case DimensionStyle.ClippingArrowType.OpenArrow:
              return Localization.LocalizeString("Open arrow", 4328);
            case DimensionStyle.ClippingArrowType.Rectangle:
              return Localization.LocalizeString("Rectangle", 4329);
            case DimensionStyle.ClippingArrowType.Ribbon:
              return Localization.LocalizeString("Ribbon", 4330);
            case DimensionStyle.ClippingArrowType.Line:
              return Localization.LocalizeString("Line", 4331);
            default:
              return Convert.ToString(arrow);
          }
        });
      }
    }

    public static Dictionary<DimensionStyle.LeaderCurveStyle, string> LeaderCurveStyleDescriptions
    {
      get
      {
        // None, PolyLine and Splined get localized labels; any other LeaderCurveStyle member keeps
        // its enum name.
        return Enum.GetValues(typeof(DimensionStyle.LeaderCurveStyle)).Cast<DimensionStyle.LeaderCurveStyle>()
        .ToDictionary(a => a, arrow =>
        {
          switch (arrow)
          {
            case DimensionStyle.LeaderCurveStyle.None:
              return Localization.LocalizeString("None", g_asm, 912);
            case DimensionStyle.LeaderCurveStyle.PolyLine:
              return Localization.LocalizeString("Polyline", g_asm, 913);
            case DimensionStyle.LeaderCurveStyle.Splined:
              return Localization.LocalizeString("Spline", g_asm, 914);
            default:
              return Convert.ToString(arrow);
          }
        });
      }
    }

    public static Dictionary<DimensionStyle.LeaderContentAngleStyle, string> LeaderContentAlignmentDescriptions
    {
      get
      {
        // Horizontal, Aligned and Rotated get localized labels; any other LeaderContentAngleStyle
        // member keeps its enum name.
        return Enum.GetValues(typeof(DimensionStyle.LeaderContentAngleStyle)).Cast<DimensionStyle.LeaderContentAngleStyle>()
        .ToDictionary(a => a, arrow =>
        {
          switch (arrow)
          {
            case DimensionStyle.LeaderContentAngleStyle.Horizontal:
              return Localization.LocalizeString("Horizontal", g_asm, 150);
            case DimensionStyle.LeaderContentAngleStyle.Aligned:
              return Localization.LocalizeString("Aligned", g_asm, 642);
            case DimensionStyle.LeaderContentAngleStyle.Rotated:
              return Localization.LocalizeString("Rotated", g_asm, 645);
            default:
              return Convert.ToString(arrow);
          }
        });
      }
    }
  }
}
