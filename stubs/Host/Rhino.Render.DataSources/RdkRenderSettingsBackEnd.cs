// Stand-in for the CAD host's back end of the render settings (held by handle).
namespace Rhino.Render.DataSources
{
  public class RdkRenderSettingsBackEnd
  {
    public System.IntPtr CppPointer { get; set; }
  }
}
