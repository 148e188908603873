// Stand-in for the CAD host's status bar service: keeps the last message set on the message pane.
namespace Rhino.UI
{
  public static class StatusBar
  {
    public static string MessagePane { get; private set; } = string.Empty;
    public static void SetMessagePane(string message) { MessagePane = message ?? string.Empty; }
  }
}
