// Stand-in for the CAD host's view modes of the content data sources.
namespace Rhino.Render.DataSources
{
  public enum Modes
  {
    Grid = 0,
    ListView = 1,
    TreeView = 2,
    Contained = 3,
  }
}
