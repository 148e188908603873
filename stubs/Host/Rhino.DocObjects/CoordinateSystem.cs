// Stand-in for the CAD host's viewport coordinate systems.
namespace Rhino.DocObjects
{
  public enum CoordinateSystem
  {
    World = 0,
    Camera = 1,
    Clip = 2,
    Screen = 3,
  }
}
