// Stand-in for the CAD host's PDF writer.
namespace Rhino.FileIO
{
  public class FilePdf
  {
  }
}
