// Stand-in for the CAD host's command prompt positions.
namespace Rhino.ApplicationSettings
{
  public enum CommandPromptPosition { Top = 0, Bottom = 1, Floating = 2, Hidden = 3 }
}
