// Stand-in for the CAD host's styles of the command prompt.
namespace Rhino.UI
{
  public enum CommandPromptStyle { EtoForms = 0, DiagnosticString, ImGui, Links, Buttons, Graphical, Popout, Sidebar }
}
