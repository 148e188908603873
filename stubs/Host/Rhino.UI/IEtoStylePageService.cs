// Stand-in for the CAD host's platform service that applies the host's look to Eto controls.
namespace Rhino.UI
{
  public interface IEtoStylePageService
  {
    object StyleEtoControls(object control);
    void ApplyRhinoStyle(object control);
  }
}
