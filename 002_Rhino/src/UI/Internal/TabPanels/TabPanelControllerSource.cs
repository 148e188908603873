/*
 * Controller origins: original, copy, move or link, numbered 0 to 3.
 */
namespace Rhino.UI.Internal.TabPanels
{
  enum TabPanelControllerSource
  {
    Original,
    Copy,
    Move,
    Link,
  }
}
