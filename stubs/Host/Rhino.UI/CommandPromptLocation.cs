// Stand-in for the CAD host's places of the command prompt.
namespace Rhino.UI
{
  public enum CommandPromptLocation { Top = 0, DockableBottom, SideBar, SeparatePanel, CommandHistory, Tabs, Docked, Popout, Commandline, Sidebar }
}
