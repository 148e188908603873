// Stand-in for the CAD host's view settings read from a file.
namespace Rhino.DocObjects
{
  public class ViewInfo
  {
  }
}
