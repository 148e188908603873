// Stand-in for the CAD host's render change queue (scene changes streamed to a renderer).
namespace Rhino.Render.ChangeQueue
{
  public class ChangeQueue
  {
  }
}
