// Stand-in for the CAD host's object snap modes.
namespace Rhino.ApplicationSettings
{
  [System.Flags]
  public enum OsnapModes
  {
    None = 0, Near = 2, Focus = 8, Center = 0x20, Vertex = 0x40, Knot = 0x80, Quadrant = 0x200, Midpoint = 0x800,
    Intersection = 0x2000, End = 0x20000, Perpendicular = 0x80000, Tangent = 0x200000, Point = 0x08000000
  }
}
