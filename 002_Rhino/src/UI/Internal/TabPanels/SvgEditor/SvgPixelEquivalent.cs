/*
 * Pixel sizes whose values equal the size, 16, 24 and 48, with Svg as 96.
 */
namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  enum SvgPixelEquivalent
  {
    None = 0,

    px16 = 16,
    px24 = 24,
    px48 = 48,
    Svg = 96,
  }
}
