// Stand-in for the CAD host's kinds of render content.
namespace Rhino.Render
{
  [System.Flags]
  public enum RenderContentKind
  {
    None = 0,
    Material = 1,
    Environment = 2,
    Texture = 4,
    EnvironmentBackground = 8,
  }
}
