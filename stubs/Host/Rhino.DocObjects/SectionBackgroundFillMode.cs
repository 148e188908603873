// Stand-in for the CAD host's section background fill modes.
namespace Rhino.DocObjects
{
  public enum SectionBackgroundFillMode { None = 0, Viewport = 1, SolidColor = 2 }
}
