/*
 * Link styles None, Normal and FloatToTop, numbered 0 to 2.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  enum LinkStyle
  {
    None,
    Normal,
    FloatToTop
  }
}
