// Stand-in for the CAD host SDK's Rhino.UI.ShowMessageResult.
namespace Rhino.UI
{
  public enum ShowMessageResult
  {
    None, OK, Cancel, Abort, Retry, Ignore, Yes, No
  }
}
