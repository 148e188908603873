// Stand-in for the CAD host's document text dot object.
namespace Rhino.DocObjects
{
  public class TextDotObject : RhinoObject
  {
  }
}
