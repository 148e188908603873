// Stand-in for the CAD host's line join styles.
namespace Rhino.Display
{
  public enum LineJoinStyle
  {
  }
}
