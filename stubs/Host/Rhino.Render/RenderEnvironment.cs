// Stand-in for the CAD host's render environment content.
namespace Rhino.Render
{
  public class RenderEnvironment : RenderContent
  {
  }
}
