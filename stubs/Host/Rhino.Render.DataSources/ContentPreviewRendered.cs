// Stand-in for the CAD host's data source that says which preview job has finished.
namespace Rhino.Render.DataSources
{
  public class ContentPreviewRendered
  {
    public PreviewJobSignature Signature { get; set; }
    public PreviewJobSignature JobSignature() => Signature;
  }
}
