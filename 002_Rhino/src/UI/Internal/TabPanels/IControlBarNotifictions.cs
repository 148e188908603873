/*
 * Callbacks a control bar receives about docking, covering location and floating changes, drag and
 * tracking starts, show requests, and a query for minimum floating, docked and tab sizes.
 */
using System.Drawing;

namespace Rhino.UI.Internal.TabPanels
{
  interface IControlBarNotifictions
  {
    void LocationChanged(ControlBarDockLocation location);
    void FloatingStateChanged(bool isFloating);
    void CalcControlBarMinSizes(out Size floatingSize, out Size dockedVertSize, out Size dockedHorizontalSize, out int tabHeight);
    bool OnDockContextStartDrag(bool start);
    void OnToggleDocking(bool start);
    void OnStartTracking(bool doneTracking);
    void OnShowDockBar(uint showArgs);
  }
}
