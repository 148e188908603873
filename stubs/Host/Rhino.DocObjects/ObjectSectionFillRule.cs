// Stand-in for the CAD host's rule for which objects get section fills.
namespace Rhino.DocObjects
{
  public enum ObjectSectionFillRule { ClosedCurves = 0, SolidObjects = 1 }
}
