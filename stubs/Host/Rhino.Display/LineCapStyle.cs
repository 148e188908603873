// Stand-in for the CAD host's line cap styles.
namespace Rhino.Display
{
  public enum LineCapStyle
  {
  }
}
