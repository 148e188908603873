// Stand-in for the CAD host's arguments of a data-source change: which provider changed.
namespace Rhino.UI.Controls.DataSource
{
  public class EventArgs : System.EventArgs
  {
    public EventArgs(ProviderIds dataType) { DataType = dataType; }
    public ProviderIds DataType { get; }
  }
}
