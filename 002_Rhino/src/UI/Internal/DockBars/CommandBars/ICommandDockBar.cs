/*
 * Command dock bar contract that builds UI for a command, appends text, reports its prompt and
 * handles focus and edit keys.
 */
using System;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
  interface ICommandDockBar
  {
    void Append(string text);

    void BuildUI(CommandInfo command);

    void EndCommand();

    string GetPrompt();

    bool SetFocus(bool activatingMainWindow);

    IntPtr PrepareForKeyInput();

    bool EditKey(CommandLineEditKey key);
  }
}
