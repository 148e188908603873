/*
 * Units a numeric value may carry; None, listed first, is the default.
 */
namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

enum NumberUnit
{
  None,
  Percent,
  Pixels,
  Em,
  Ex,
  Centimeters,
  Milimeters,
  Inches,
  Points,
  Picas
}
