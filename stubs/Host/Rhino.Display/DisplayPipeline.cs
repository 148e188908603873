// Stand-in for the CAD host's display pipeline (records nothing, draws nothing).
namespace Rhino.Display
{
  public class DisplayPipeline
  {
  }
}
