// Stand-in for the CAD host's native back end that feeds a controller's data sources (held by handle).
namespace Rhino.Render.DataSources
{
  public class RdkBackEnd : System.IDisposable
  {
    public RdkBackEnd(System.IntPtr pBackEnd) { CppPointer = pBackEnd; }
    public System.IntPtr CppPointer { get; private set; }
    public void Dispose() { CppPointer = System.IntPtr.Zero; }
  }
}
