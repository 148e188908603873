// Stand-in for the CAD host's detail object on a layout.
namespace Rhino.DocObjects
{
  public class DetailViewObject : RhinoObject
  {
  }
}
