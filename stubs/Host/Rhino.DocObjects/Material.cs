// Stand-in for the CAD host's material.
namespace Rhino.DocObjects
{
  public class Material : ModelComponent
  {
  }
}
