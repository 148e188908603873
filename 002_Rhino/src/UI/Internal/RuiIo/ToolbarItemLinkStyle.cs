/*
 * Link styles with explicit values, so Unlinked is -1, FloatToTop 0 and Normal 1.
 */
namespace Rhino.UI.Internal.RuiIo
{
  enum ToolbarItemLinkStyle
  {
    Unlinked = -1,
    Normal = 1,
    FloatToTop = 0
  }
}
