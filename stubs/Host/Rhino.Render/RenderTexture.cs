// Stand-in for the CAD host's render texture content.
namespace Rhino.Render
{
  public class RenderTexture : RenderContent
  {
  }
}
