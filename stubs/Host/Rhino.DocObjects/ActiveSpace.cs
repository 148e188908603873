// Stand-in for the CAD host's model or page space.
namespace Rhino.DocObjects
{
  public enum ActiveSpace
  {
    None = 0,
    ModelSpace = 1,
    PageSpace = 2,
  }
}
