/*
 * Dock bar control whose content is built on first access to Control, for the serial number mapped
 * to the active document at that time. ManagedControl returns that same instance, or null before
 * then.
 */
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class ManagedDockBarControl : DockBarControl
  {
    Control _control;

    public ManagedDockBarControl(TabPanelDockBar dockBar, TabPanelDockBarState state)
      : base (dockBar, state)
    {
    }

    protected override bool HooklocationChanged => true;

    public override Control Control
    {
      get
      {
        if (_control == null)
        {
          MRDocumentModelWindowControllerMap.TryGetRuntimeSerialNumber(Rhino.RhinoDoc.ActiveDoc, out var runtimeSerialNumber);
          _control = DockBar.CreateManagedControl(runtimeSerialNumber);
        }
        return _control;
      }
    }

    public Control ManagedControl => _control;
  }
}
