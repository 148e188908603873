// Stand-in for the CAD host's line join styles.
namespace Rhino.DocObjects
{
  public enum LineJoinStyle
  {
    None = 0, Round = 1, Miter = 2, Bevel = 3
  }
}
