// Stand-in for the CAD host's panel notifications.
namespace Rhino.UI
{
  public interface IPanel
  {
    void PanelShown(uint documentSerialNumber, ShowPanelReason reason);
    void PanelHidden(uint documentSerialNumber, ShowPanelReason reason);
    void PanelClosing(uint documentSerialNumber, bool onCloseDocument);
  }
}
