// Stand-in for the CAD host's notes of a model file.
namespace Rhino.FileIO
{
  public class File3dmNotes
  {
    public string Notes { get; set; } = string.Empty;
  }
}
