/*
 * Legacy link styles numbered 0 to 2, unlike the explicit values of ToolbarItemLinkStyle.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Legacy;

enum LegacyLinkStyle
{
  None,
  Normal,
  FloatToTop
}
