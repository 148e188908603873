// Stand-in for the CAD host's data source that says which preview job has finished.
namespace Rhino.Render.DataSources
{
  public class ContentPreviewRendered
  {
    public PreviewJobSignature Signature { get; set; }
    public PreviewJobSignature JobSignature() => Signature;
    /// <summary>The finished preview image.</summary>
    public System.Drawing.Bitmap Image { get; set; }
    public System.Drawing.Bitmap Dib() => Image;
  }
}
