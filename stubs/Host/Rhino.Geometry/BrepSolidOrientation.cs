// Stand-in for the CAD host's orientation of a closed Brep.
namespace Rhino.Geometry
{
  public enum BrepSolidOrientation { Unknown = -1, None = 0, Outward = 1, Inward = 2 }
}
