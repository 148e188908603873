// Stand-in for the CAD host SDK's Rhino.DocObjects.ObjectLinetypeSource.
namespace Rhino.DocObjects
{
  public enum ObjectLinetypeSource
  {
    LinetypeFromLayer, LinetypeFromObject, LinetypeFromParent
  }
}
