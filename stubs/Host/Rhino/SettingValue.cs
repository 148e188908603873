// Stand-in for the CAD host's settings value parser: the culture and number style settings are read with.
namespace Rhino
{
  public class SettingValue
  {
    /// <summary>A colour value held by this setting, if it holds one.</summary>
    public System.Drawing.Color? Color { get; set; }
    public bool TryGetColor(bool useDefault, out System.Drawing.Color? value) { value = Color; return Color.HasValue; }
    public static System.Globalization.CultureInfo ParseCulture => System.Globalization.CultureInfo.InvariantCulture;
    public static System.Globalization.NumberStyles ParseNumberStyle => System.Globalization.NumberStyles.Any;
    public static System.IFormatProvider ParseNumberFormat => System.Globalization.CultureInfo.InvariantCulture;
  }
}
