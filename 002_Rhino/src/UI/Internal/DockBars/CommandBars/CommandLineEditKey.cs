/*
 * Edit keys that ICommandDockBar.EditKey can be asked to apply.
 */
namespace Rhino.UI.Internal.DockBars.CommandBars
{
  enum CommandLineEditKey
  {
    Backspace,
    Delete,
    Escape
  }
}
