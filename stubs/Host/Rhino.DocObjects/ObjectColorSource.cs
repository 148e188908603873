// Stand-in for the CAD host SDK's Rhino.DocObjects.ObjectColorSource.
namespace Rhino.DocObjects
{
  public enum ObjectColorSource
  {
    ColorFromLayer, ColorFromObject, ColorFromMaterial, ColorFromParent
  }
}
