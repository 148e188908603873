// Stand-in for the CAD host's length unit (a unit system with its size in meters).
namespace Rhino
{
  public struct LengthUnit
  {
    readonly UnitSystem m_unit_system;
    readonly double m_meters_per_unit;
    readonly string m_name;
    LengthUnit(UnitSystem unitSystem, double metersPerUnit, string name) { m_unit_system = unitSystem; m_meters_per_unit = metersPerUnit; m_name = name; }
    public static LengthUnit Unset => new LengthUnit(UnitSystem.Unset, 0, null);
    public static LengthUnit Millimeters => FromKnownUnitSystem(UnitSystem.Millimeters);
    public static LengthUnit Meters => FromKnownUnitSystem(UnitSystem.Meters);
    public static LengthUnit FromKnownUnitSystem(UnitSystem unitSystem) => new LengthUnit(unitSystem, RhinoMath.UnitScale(unitSystem, UnitSystem.Meters), null);
    public static LengthUnit FromCustomUnitSystem(string name, double unitsPerReference, UnitSystem reference)
      => new LengthUnit(UnitSystem.CustomUnits, RhinoMath.UnitScale(reference, UnitSystem.Meters) / unitsPerReference, name);
    public UnitSystem ToUnitSystem(out double metersPerUnit) { metersPerUnit = m_meters_per_unit; return m_unit_system; }
    public UnitSystem UnitSystem => m_unit_system;
    public string Name => m_name ?? m_unit_system.ToString();
    /// <summary>Length of this unit measured in <paramref name="other"/>.</summary>
    public double Size(LengthUnit other) => other.m_meters_per_unit > 0 ? m_meters_per_unit / other.m_meters_per_unit : RhinoMath.UnsetValue;
    /// <summary>Scale that converts a length in <paramref name="from"/> into <paramref name="to"/>.</summary>
    public static double Scale(LengthUnit from, LengthUnit to) => from.Size(to);
    public static double Scale(ref LengthUnit from, ref LengthUnit to) => from.Size(to);
    public static bool operator ==(LengthUnit a, LengthUnit b) => a.m_unit_system == b.m_unit_system && a.m_meters_per_unit == b.m_meters_per_unit;
    public static bool operator !=(LengthUnit a, LengthUnit b) => !(a == b);
    public override bool Equals(object obj) => obj is LengthUnit u && u == this;
    public override int GetHashCode() => m_unit_system.GetHashCode() ^ m_meters_per_unit.GetHashCode();
    public string DisplayName => Name;
  }
}
