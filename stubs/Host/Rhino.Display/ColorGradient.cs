// Stand-in for the CAD host's colour gradient.
namespace Rhino.Display
{
  public class ColorGradient
  {
  }
}
