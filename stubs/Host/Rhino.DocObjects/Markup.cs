// Stand-in for the CAD host's document markup.
namespace Rhino.DocObjects
{
  public class Markup : ModelComponent
  {
  }
}
