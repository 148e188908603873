// Stand-in for the CAD host's preview shapes of the content data sources.
namespace Rhino.Render.DataSources
{
  public enum Shapes
  {
    Sphere = 0,
    Cross = 1,
  }
}
