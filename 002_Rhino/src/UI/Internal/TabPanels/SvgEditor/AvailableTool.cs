/*
 * SVG editor tools, from Select through the shape tools to Text.
 */
namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  enum AvailableTool
  {
    Select,
    Curve,
    Line,
    Circle,
    Rectangle,
    Ellipse,
    Polyline,
    Text
  }
}
