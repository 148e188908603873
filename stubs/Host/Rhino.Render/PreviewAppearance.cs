// Stand-in for the CAD host's appearance (geometry, background, lighting) of a content preview.
namespace Rhino.Render
{
  public class PreviewAppearance
  {
  }
}
