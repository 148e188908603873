/*
 * Two cascade styles: show as a menu or as a panel.
 */
namespace Rhino.UI.Internal.TabPanels
{
  enum CascadeStyle { AsMenu, AsPanel }
}
