// Stand-in for the CAD host's line cap styles.
namespace Rhino.DocObjects
{
  public enum LineCapStyle
  {
    None = 0, Flat = 1, Square = 2, Round = 3
  }
}
