// Stand-in for the CAD host's display conduit bounding box event data.
namespace Rhino.Display
{
  public class CalculateBoundingBoxEventArgs
  {
  }
}
