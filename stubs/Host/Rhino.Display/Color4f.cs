// Stand-in for the CAD host's floating point colour.
namespace Rhino.Display
{
  public struct Color4f
  {
  }
}
