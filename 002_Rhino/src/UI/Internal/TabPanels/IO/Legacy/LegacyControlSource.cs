/*
 * Legacy control origin: none, copy or move, numbered 0 to 2.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
  enum LegacyControlSource
  {
    None,
    Copy,
    Move
  }
}
