// Stand-in for the CAD host's document open event data.
namespace Rhino
{
  public class DocumentOpenEventArgs : DocumentEventArgs
  {
    public DocumentOpenEventArgs(RhinoDoc doc, string fileName, bool merge, bool reference) : base(doc) { FileName = fileName; Merge = merge; Reference = reference; }
    public string FileName { get; }
    public bool Merge { get; }
    public bool Reference { get; }
  }
}
