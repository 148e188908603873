/*
 * Stroke end caps and corner joins; default(StrokeLineCap) is Square, listed first.
 */
namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

enum StrokeLineCap
{
  Square,
  Butt,
  Round
}

enum StrokeLineJoin
{
  Miter,
  Round,
  Bevel
}
