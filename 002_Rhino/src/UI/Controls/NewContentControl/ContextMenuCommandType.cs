/*
 * Three enumerated values, List, Grid and Tree, numbered zero to two.
 */
namespace Rhino.UI.Controls.NewContentControl
{
  internal enum ContextMenuCommandType
  {
    List,
    Grid,
    Tree,
  }
}
