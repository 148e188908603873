// Stand-in for the CAD host's printed page definition.
namespace Rhino.FileIO
{
  public class PrintedPageDefinition
  {
  }
}
