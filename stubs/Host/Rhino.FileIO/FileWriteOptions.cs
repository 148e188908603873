// Stand-in for the CAD host's file write options.
namespace Rhino.FileIO
{
  public class FileWriteOptions
  {
    public bool WriteSelectedObjectsOnly { get; set; }
  }
}
