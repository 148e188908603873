// Stand-in for the CAD host's description of a preview scene (geometry, background, lighting).
namespace Rhino.Render
{
  public class SceneServerData
  {
    public SceneServerData(object geometry, object background, object lighting, SceneServerDataUsage usage) { Geometry = geometry; Background = background; Lighting = lighting; Usage = usage; }
    public object Geometry { get; }
    public object Background { get; }
    public object Lighting { get; }
    public SceneServerDataUsage Usage { get; }
  }
}
