// Stand-in for the CAD host's command run modes.
namespace Rhino.Commands
{
  public enum RunMode { Interactive = 0, Scripted = 1 }
}
