// Stand-in for the CAD host's model file class (the host SDK is not part of this tree).
namespace Rhino.FileIO
{
  public class File3dm
  {
  }
}
