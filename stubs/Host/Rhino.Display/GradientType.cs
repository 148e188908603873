// Stand-in for the CAD host's hatch gradient type.
namespace Rhino.Display
{
  public enum GradientType
  {
    None, Linear, Radial, LinearDisabled, RadialDisabled, LinearRepeating, RadialRepeating, LinearDisableRepeat, RadialDisableRepeat
  }
}
