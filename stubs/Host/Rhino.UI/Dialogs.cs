// Stand-in for the CAD host's host dialogs.
namespace Rhino.UI
{
  public static class Dialogs
  {
  }
}
