// Stand-in for the CAD host's panel kinds.
namespace Rhino.UI
{
  public enum PanelType { PerDoc = 0, System = 1 }
}
