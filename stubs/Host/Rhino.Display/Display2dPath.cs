// Stand-in for the CAD host's 2-D path for the display pipeline.
namespace Rhino.Display
{
  public class Display2dPath
  {
  }
}
