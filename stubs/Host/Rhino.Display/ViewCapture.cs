// Stand-in for the CAD host's view capture (renders views to bitmaps); the stand-in draws nothing.
namespace Rhino.Display
{
  public static class ViewCapture
  {
    /// <summary>A blank bitmap of the settings' media size.</summary>
    public static System.Drawing.Bitmap CaptureToBitmap(ViewCaptureSettings settings, bool drawSelectedObjectsOnly, bool drawLockedObjects)
    {
      if (settings == null || settings.MediaSize.Width <= 0 || settings.MediaSize.Height <= 0)
        return null;
      return new System.Drawing.Bitmap(settings.MediaSize.Width, settings.MediaSize.Height);
    }
  }
}
