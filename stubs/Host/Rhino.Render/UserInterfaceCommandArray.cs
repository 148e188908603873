// Stand-in for the CAD host's native array of user-interface commands (kept in memory).
namespace Rhino.Render
{
  public class UserInterfaceCommandArray : System.IDisposable
  {
    readonly System.Collections.Generic.List<UserInterfaceCommand> m_commands = new System.Collections.Generic.List<UserInterfaceCommand>();
    public void Add(UserInterfaceCommand command) => m_commands.Add(command);
    public int Count() => m_commands.Count;
    public UserInterfaceCommand At(int index) => m_commands[index];
    public void Dispose() { }
  }
}
