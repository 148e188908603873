// Stand-in for the CAD host's message box icons.
namespace Rhino.UI
{
  public enum ShowMessageIcon { None = 0, Error = 0x10, Hand = 0x10, Stop = 0x10, Question = 0x20, Exclamation = 0x30, Warning = 0x30, Information = 0x40, Asterisk = 0x40 }
}
