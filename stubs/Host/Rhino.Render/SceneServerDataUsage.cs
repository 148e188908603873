// Stand-in for the CAD host's uses of preview scene data.
namespace Rhino.Render
{
  public enum SceneServerDataUsage { Preview, Synchronous, ExcludeMesh }
}
