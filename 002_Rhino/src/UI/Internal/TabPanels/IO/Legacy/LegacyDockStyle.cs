/*
 * Legacy dock styles: none, top and bottom, or left and right.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
  enum LegacyDockStyle
  {
    None,
    TopAndBottom,
    LeftAndRight
  }
}
