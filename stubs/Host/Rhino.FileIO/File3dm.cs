// Stand-in for the CAD host's model file class (the host SDK is not part of this tree).
namespace Rhino.FileIO
{
  public class File3dm
  {
    /// <summary>The preview a model file carries (the stand-in reads none).</summary>
    public static System.Drawing.Bitmap ReadPreviewImage(string path) => null;
    /// <summary>Reads a model file: the stand-in has no 3dm reader, so the model comes back empty (null when there is no file).</summary>
    public static File3dm Read(string path) => System.IO.File.Exists(path) ? new File3dm() : null;
    public System.Collections.Generic.List<File3dmObject> Objects { get; } = new System.Collections.Generic.List<File3dmObject>();
    public File3dmNotes Notes { get; } = new File3dmNotes();
    /// <summary>Writes the model's notes (the only content the stand-in keeps) as text.</summary>
    public bool Write(string path, int version) { System.IO.File.WriteAllText(path, Notes.Notes ?? string.Empty); return true; }
    /// <summary>The stand-in reads no files: no layouts.</summary>
    public static Rhino.DocObjects.ViewInfo[] ReadPageViews(string path) => new Rhino.DocObjects.ViewInfo[0];
  }
}
