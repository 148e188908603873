// Stand-in for the CAD host's document save event data.
namespace Rhino
{
  public class DocumentSaveEventArgs : DocumentEventArgs
  {
    public DocumentSaveEventArgs(RhinoDoc doc, string fileName, bool exportSelected) : base(doc) { FileName = fileName; ExportSelected = exportSelected; }
    public string FileName { get; }
    public bool ExportSelected { get; }
  }
}
