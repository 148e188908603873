/*
 * Three generic font families; Monospace, listed first, is the default value.
 */
namespace Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

enum SvgFontFamily
{
  Monospace,
  Serif,
  SansSerif
}
