// Stand-in for the CAD host's shortcut modifier keys.
namespace Rhino.UI
{
  [System.Flags]
  public enum ModifierKey { None = 0, Control = 1, Shift = 2, Alt = 4, Command = 8 }
}
