// Stand-in for the CAD host's error raised when a document was closed under a reference.
namespace Rhino.Runtime
{
  public class DocumentCollectedException : System.Exception
  {
    public DocumentCollectedException() { }
  }
}
