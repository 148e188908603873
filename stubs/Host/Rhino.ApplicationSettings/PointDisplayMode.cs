// Stand-in for the CAD host's choice of how the status bar shows point coordinates.
namespace Rhino.ApplicationSettings
{
  public enum PointDisplayMode
  {
    WorldPoint = 0,
    CplanePoint = 1,
  }
}
