/*
 * Closed state of a selection: Open 0, Closed 1, Varies -1 and Undefined -2.
 */
namespace Rhino.UI.Internal.TabPanels.Controls
{
  enum SelectedObjectClosedOption
  {
    Open = 0,
    Closed = 1,
    Varies = -1,
    Undefined = -2
  }
}
