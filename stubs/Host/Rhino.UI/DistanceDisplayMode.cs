// Stand-in for the CAD host's distance display modes (the UI namespace's copy that the library's files name).
namespace Rhino.UI
{
  public enum DistanceDisplayMode { Decimal = 0, Fractional = 1, FeetInches = 2 }
}
