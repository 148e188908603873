// Stand-in for the CAD host's thumbnail size choices of the content data sources.
namespace Rhino.Render.DataSources
{
  public enum Sizes
  {
    None = 0,
    Small = 1,
    Large = 2,
    Scalable = 3,
    Fixed = 4,
    Specified = 5,
  }
}
