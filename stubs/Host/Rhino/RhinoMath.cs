// Stand-in for the CAD host's numeric helpers.
namespace Rhino
{
  public static class RhinoMath
  {
    /// <summary>Parses a plain number (invariant, then current culture); no unit or expression parsing.</summary>
    public static bool TryParseNumber(string expression, out double result)
    {
      result = UnsetValue;
      if (string.IsNullOrWhiteSpace(expression)) return false;
      return double.TryParse(expression, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result)
        || double.TryParse(expression, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out result);
    }
    public const double UnsetValue = -1.23432101234321e+308;
    public const float UnsetSingle = -1.234321e+38f;
    public const int UnsetIntIndex = -2147483647;
    public const double ZeroTolerance = 2.3283064365386963e-10;
    public const double SqrtEpsilon = 1.490116119385000000e-8;
    public const double Epsilon = 2.2204460492503131e-16;
    public static bool IsValidDouble(double x) => x != UnsetValue && !double.IsNaN(x) && !double.IsInfinity(x);
    public static double ToRadians(double degrees) => degrees * System.Math.PI / 180.0;
    public static double ToDegrees(double radians) => radians * 180.0 / System.Math.PI;
    public static double Clamp(double value, double bound1, double bound2) { var min = System.Math.Min(bound1, bound2); var max = System.Math.Max(bound1, bound2); return value < min ? min : value > max ? max : value; }
    public static int Clamp(int value, int bound1, int bound2) { var min = System.Math.Min(bound1, bound2); var max = System.Math.Max(bound1, bound2); return value < min ? min : value > max ? max : value; }
    public static bool EpsilonEquals(double x, double y, double epsilon) => System.Math.Abs(x - y) <= epsilon;
    public static double UnitScale(UnitSystem from, UnitSystem to) => MetersPerUnit(from) / MetersPerUnit(to);
    /// <summary>Custom units use the given meters per unit.</summary>
    public static double UnitScale(UnitSystem from, double fromMetersPerUnit, UnitSystem to, double toMetersPerUnit)
      => (from == UnitSystem.CustomUnits ? fromMetersPerUnit : MetersPerUnit(from)) / (to == UnitSystem.CustomUnits ? toMetersPerUnit : MetersPerUnit(to));
    static double MetersPerUnit(UnitSystem u)
    {
      switch (u)
      {
        case UnitSystem.Angstroms: return 1e-10; case UnitSystem.Nanometers: return 1e-9; case UnitSystem.Microns: return 1e-6;
        case UnitSystem.Millimeters: return 1e-3; case UnitSystem.Centimeters: return 1e-2; case UnitSystem.Decimeters: return 1e-1;
        case UnitSystem.Meters: return 1; case UnitSystem.Dekameters: return 10; case UnitSystem.Hectometers: return 100;
        case UnitSystem.Kilometers: return 1000; case UnitSystem.Megameters: return 1e6; case UnitSystem.Gigameters: return 1e9;
        case UnitSystem.Microinches: return 2.54e-8; case UnitSystem.Mils: return 2.54e-5; case UnitSystem.Inches: return 0.0254;
        case UnitSystem.Feet: return 0.3048; case UnitSystem.Yards: return 0.9144; case UnitSystem.Miles: return 1609.344;
        case UnitSystem.PrinterPoints: return 0.0254 / 72; case UnitSystem.PrinterPicas: return 0.0254 / 6; case UnitSystem.NauticalMiles: return 1852;
        case UnitSystem.AstronomicalUnits: return 1.495978707e11; case UnitSystem.LightYears: return 9.4607304725808e15; case UnitSystem.Parsecs: return 3.08567758e16;
        default: return 1;
      }
    }
  }
}
