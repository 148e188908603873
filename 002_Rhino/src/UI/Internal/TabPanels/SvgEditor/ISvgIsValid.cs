/*
 * Single check that reports whether an SVG object is valid.
 */
namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  interface ISvgIsValid
  {
    bool IsValid();
  }
}
