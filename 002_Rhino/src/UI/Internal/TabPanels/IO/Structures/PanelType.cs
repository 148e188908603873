/*
 * Panel type is either PerDoc 0 or System 1.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  enum PanelType
  {
    PerDoc,
    System
  }
}
