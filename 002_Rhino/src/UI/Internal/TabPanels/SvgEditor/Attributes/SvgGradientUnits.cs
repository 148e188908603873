/*
 * SVG gradient unit choices; ObjectBoundingBox, value 0, is the default.
 */
namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

enum SvgGradientUnits
{
  ObjectBoundingBox,
  UserSpaceOnUse
}
