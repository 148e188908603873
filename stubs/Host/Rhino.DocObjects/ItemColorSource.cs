// Stand-in for the CAD host's source of a hatch part's colour.
namespace Rhino.DocObjects
{
  public enum ItemColorSource
  {
    ColorFromLayer = 0,
    ColorFromObject = 1,
    ColorFromParent = 3,
    ColorFromCustom = 4,
  }
}
