// Stand-in for the CAD host's base of the geometry and attribute objects.
namespace Rhino.Runtime
{
  public class CommonObject : System.IDisposable
  {
    public bool Disposed { get; private set; }
    public void Dispose() => Disposed = true;
    /// <summary>No geometry kernel here: an object is valid until disposed.</summary>
    public bool IsValid => !Disposed;
    public static string EmptyUserString => string.Empty;
  }
}
