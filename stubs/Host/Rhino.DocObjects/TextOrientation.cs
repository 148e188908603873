// Stand-in for the CAD host's text orientations.
namespace Rhino.DocObjects
{
  public enum TextOrientation { InPlane = 0, InView = 1, Horizontal = 2 }
}
