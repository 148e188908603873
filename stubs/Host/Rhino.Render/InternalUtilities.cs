// Stand-in for the CAD host's render-content utilities (previews, in-use markers): no renderer, so no preview is made.
namespace Rhino.Render
{
  public static class InternalUtilities
  {
    /// <summary>No renderer: returns null and sets rValue to 0 (no image).</summary>
    public static System.Drawing.Bitmap GenerateQuickContentPreview(RenderContent c, int width, int height, PreviewSceneServer ss, bool bSuppressLocalMapping, int reason, ref uint rValue) { rValue = 0; return null; }
    /// <summary>No renderer: returns null and sets rValue to 0 (no image).</summary>
    public static System.Drawing.Bitmap GenerateRendercontentPreview(DataSources.LinearWorkflow lw, RenderContent c, int width, int height, bool bSuppressLocalMapping, PreviewJobSignature pjs, PreviewAppearance pa, ref uint rValue) { rValue = 0; return null; }
    /// <summary>A content is in use when it was marked so (RenderContent.InUse); no marker colours.</summary>
    public static void GetInUseMarkerState(RenderContent c, ref System.Collections.Generic.List<Rhino.Display.Color4f> colors, ref bool bInUse) { bInUse = c != null && c.InUse; }
  }
}
