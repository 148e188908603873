// Stand-in for the CAD host's wait cursor (nothing to show headless).
namespace Rhino.UI
{
  public class WaitCursor : System.IDisposable
  {
    public void Set() { }
    public void Clear() { }
    public void Dispose() { }
  }
}
