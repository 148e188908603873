// Stand-in for the CAD host's hatch pattern fill types.
namespace Rhino.DocObjects
{
  public enum HatchPatternFillType { Solid = 0, Lines = 1, Gradient = 2 }
}
