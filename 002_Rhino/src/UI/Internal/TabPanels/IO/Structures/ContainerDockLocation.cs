/*
 * Container dock positions from None 0 to Floating 5.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  enum ContainerDockLocation
  {
    None,
    Top,
    Bottom,
    Left,
    Right,
    Floating
  }
}
