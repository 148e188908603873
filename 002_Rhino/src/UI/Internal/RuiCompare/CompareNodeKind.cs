/*
 * Kinds of node in an RUI comparison, from file down to menu item.
 */
namespace Rhino.UI.Internal.RuiCompare;

enum CompareNodeKind
{
  File,
  Group,
  ToolBar,
  Button,
  Macro,
  Menu,
  MenuItem
}
