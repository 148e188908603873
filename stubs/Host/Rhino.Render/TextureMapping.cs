// Stand-in for the CAD host's texture mapping.
namespace Rhino.Render
{
  public class TextureMapping
  {
  }
}
