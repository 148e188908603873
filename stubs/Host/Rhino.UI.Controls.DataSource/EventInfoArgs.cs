// Stand-in for the CAD host's arguments of a data-source change that carry native event information.
namespace Rhino.UI.Controls.DataSource
{
  public class EventInfoArgs : EventArgs
  {
    public EventInfoArgs(ProviderIds dataType, System.IntPtr eventInfoPtr) : base(dataType) { EventInfoPtr = eventInfoPtr; }
    public System.IntPtr EventInfoPtr { get; }
  }
}
