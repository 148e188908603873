// Stand-in for the CAD host SDK's Rhino.Display.DefinedViewportProjection.
namespace Rhino.Display
{
  public enum DefinedViewportProjection
  {
    None, Top, Bottom, Left, Right, Front, Back, Perspective, TwoPointPerspective, Parallel
  }
}
