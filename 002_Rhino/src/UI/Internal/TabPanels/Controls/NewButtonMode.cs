/*
 * Four modes for a new button: new command, select command, no command, or empty.
 */
namespace Rhino.UI.Internal.TabPanels.Controls
{
  enum NewButtonMode
  {
    NewCommand,
    SelectCommand,
    NoCommand,
    Empty,
  }
}
