/*
 * Holds the attribute values a shape or document gets when none are written, and tests whether a
 * given value matches one of them so that it can be treated as a default. Names are matched
 * case-insensitively, and any name that is not recognised counts as not default.
 */
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;
using System;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  internal static class SvgDefaults
  {
    internal static ISFill Fill { get; } = new ColorFill(Colors.Black);
    internal static ISFill FillDark { get; } = new ColorFill(Colors.White);
    internal static ISFill Stroke { get; } = ColorFill.None;
    internal static ISFill StrokeDark { get; } = ColorFill.None;
    internal static NumericValue StrokeWidth { get; } = new NumericValue(1, NumberUnit.Points);
    internal static StrokeLineCap StrokeLineCap { get; } = StrokeLineCap.Butt;
    internal static StrokeLineJoin StrokeLineJoin { get; } = StrokeLineJoin.Miter;
    internal static double Opacity { get; } = 1;

    internal static bool IsDefault(ISFill fill, string name)
    {
      switch(name.ToLowerInvariant())
      {
        case "fill": return (FillsAreEqual(Fill, fill));
        case "stroke": return (FillsAreEqual(Stroke, fill));
        // Eto's Color.A is a float from 0 to 1, so only a fully opaque colour fill matches the
        // default opacity of 1.
        case "opacity": return (fill is ColorFill cf && cf.Color.A == Opacity);
        case "stroke-opacity": return (fill is ColorFill scf && scf.Color.A == Opacity);
        // The dark variants call Equals directly instead of FillsAreEqual, so the
        // transparent-colour rule below does not apply to them.
        case "dark-fill": return (FillDark.Equals(fill));
        case "dark-stroke": return (StrokeDark.Equals(fill));
      }
      return false;
    }

    public static bool FillsAreEqual(ISFill fill1, ISFill fill2)
    {
      if (fill1 == null && fill2 == null)
        return true;
      //if only one of the fills are null, we are not the default
      if (fill1 == null || fill2 == null)
        return false;

      // Ab is the alpha as a byte. Two fully transparent colours match whatever their RGB, so
      // transparent red equals transparent blue.
      if (fill1 is ColorFill cf1 && fill2 is ColorFill cf2)
      {
        //consider fills with no alpha equivalent if both colors have no alpha (#000000xx and #000000yy)
        if (cf1.Color.Ab == 0 && cf2.Color.Ab == 0)
          return true;
        else
          return cf1.Color.Equals(cf2.Color);
      }
      // GradientFill values compare by Id, linear ones by IsEqual and radial ones by Equals. Fills
      // of different kinds never match.
      if (fill1 is GradientFill gf1 && fill2 is GradientFill gf2)
        return gf1.Id == gf2.Id;
      if (fill1 is LinearGradientFill lf1 && fill2 is LinearGradientFill lf2)
        return lf1.IsEqual(lf2);
      if (fill1 is RadialGradientFill rf1 && fill2 is RadialGradientFill rf2)
        return rf1.Equals(rf2);

      return false;
    }

    internal static bool IsDefault(NumericValue value, string name)
    {
      return name.ToLowerInvariant() switch
      {
        "stroke-width" => StrokeWidth.Equals(value),
        _ => false,
      };
    }

    internal static bool IsDefault(StrokeLineCap value)
    {
      return value.Equals(StrokeLineCap);
    }

    internal static bool IsDefault(StrokeLineJoin value)
    {
      return value.Equals(StrokeLineJoin);
    }

    internal static bool IsDefault(FillRule rule)
    {
      return rule == FillRule.NonZero;
    }
  }
}
