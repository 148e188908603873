/*
 * Legacy source where None is 0 and File is 1.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Legacy;

enum LegacySource
{
  None,
  File,
}
