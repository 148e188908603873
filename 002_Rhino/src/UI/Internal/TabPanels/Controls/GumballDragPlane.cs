/*
 * Five planes a gumball drag can use, from the world plane to the control polygon.
 */
namespace Rhino.UI.Internal.TabPanels.Controls
{
  enum GumballDragPlane
  {
    WorldPlane,
    ConstructionPlane,
    ViewPlane,
    UVNPlane,
    ControlPolygon,
  }
}
