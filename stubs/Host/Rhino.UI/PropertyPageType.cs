// Stand-in for the CAD host SDK's Rhino.UI.PropertyPageType.
namespace Rhino.UI
{
  public enum PropertyPageType
  {
    Material, Light, Camera, Object, OnSelect, PageView, ViewportObject, Layout, Details, DetailComponent, Text, Leader, Dimension, Hatch, Geometry, ClippingPlane, Section, TextureMapping, Decals, RenderingDecals, Custom
  }
}
