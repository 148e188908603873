// Stand-in for the CAD host's command.
namespace Rhino.Commands
{
  public abstract class Command
  {
  }
}
