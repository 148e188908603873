// Stand-in for the CAD host's command style flags.
namespace Rhino.Commands
{
  [System.Flags]
  public enum Style { None = 0, Hidden = 1, ScriptRunner = 2, Transparent = 4, DoNotRepeat = 8, NotUndoable = 16, ScriptRunnerCommand = 32 }
}
