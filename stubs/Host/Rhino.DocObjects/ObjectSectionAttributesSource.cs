// Stand-in for the CAD host SDK's Rhino.DocObjects.ObjectSectionAttributesSource.
namespace Rhino.DocObjects
{
  public enum ObjectSectionAttributesSource
  {
    FromLayer, FromObject, FromParent, FromSectioner
  }
}
