/*
 * SVG fill rule choices for path interiors; NonZero, listed first, is the default.
 */
namespace Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

enum FillRule
{
  NonZero,
  EvenOdd
}
