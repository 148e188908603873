// Stand-in for the CAD host's model file class (the host SDK is not part of this tree).
namespace Rhino.FileIO
{
  public class File3dm
  {
    /// <summary>The preview a model file carries (the stand-in reads none).</summary>
    public static System.Drawing.Bitmap ReadPreviewImage(string path) => null;
    /// <summary>The stand-in reads no files: no layouts.</summary>
    public static Rhino.DocObjects.ViewInfo[] ReadPageViews(string path) => new Rhino.DocObjects.ViewInfo[0];
  }
}
