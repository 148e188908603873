// Stand-in for the CAD host's base of the geometry and attribute objects.
namespace Rhino.Runtime
{
  public class CommonObject : System.IDisposable
  {
    public bool Disposed { get; private set; }
    public void Dispose() => Disposed = true;
    public static string EmptyUserString => string.Empty;
  }
}
