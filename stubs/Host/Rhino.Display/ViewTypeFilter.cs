// Stand-in for the CAD host's filter of view kinds.
namespace Rhino.Display
{
  [System.Flags]
  public enum ViewTypeFilter
  {
    None = 0,
    Model = 1,
    Page = 2,
    All = Model | Page,
  }
}
