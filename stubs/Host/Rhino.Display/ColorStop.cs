// Stand-in for the CAD host's colour stop of a gradient.
namespace Rhino.Display
{
  public struct ColorStop
  {
  }
}
