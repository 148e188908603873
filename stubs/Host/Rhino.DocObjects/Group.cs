// Stand-in for the CAD host's object group.
namespace Rhino.DocObjects
{
  public class Group : ModelComponent
  {
  }
}
