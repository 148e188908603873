// Stand-in for the CAD host's error for an annotation whose style id is not in the document.
namespace Rhino.DocObjects
{
  public class InvalidDimensionStyleIdException : System.Exception
  {
    public InvalidDimensionStyleIdException(string message) : base(message) { }
  }
}
