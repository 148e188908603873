// Stand-in for the CAD host's distance display modes.
namespace Rhino.DocObjects
{
  public enum DistanceDisplayMode { Decimal = 0, Fractional = 1, FeetInches = 2 }
}
