// Stand-in for the CAD host's linetype.
namespace Rhino.DocObjects
{
  public class Linetype : ModelComponent
  {
  }
}
