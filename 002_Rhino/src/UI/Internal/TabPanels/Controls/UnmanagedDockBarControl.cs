/*
 * Wraps a dock bar's native window pointer as an Eto control. On Windows it places that control
 * inside a padded panel so floating bars get a border. The wrapped control is created once and
 * reused. Padding is set again on every read, so a change between floating and docked shows up.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Runtime;
using HostUtils = Rhino.Runtime.HostUtils;
using System;
using Rhino.Runtime;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class UnmanagedDockBarControl : DockBarControl
  {
    /// <summary>
    /// Holds either the wrapping Panel (Windows) or the wrapped control itself (other platforms).
    /// </summary>
    Control _control;

    public UnmanagedDockBarControl(TabPanelDockBar dockBar, TabPanelDockBarState state)
        : base(dockBar, state)
    {
    }

    /// <summary>
    /// Location-change hooking is switched on only when running on macOS.
    /// </summary>
    protected override bool HooklocationChanged
    {
      get
      {
        return HostUtils.RunningOnOSX;
      }
    }

    public override Control Control
    {
      get
      {
        if (_control == null)
        {
          // A wrapping panel is needed to provide dock bar borders on Windows:
          if (HostUtils.RunningOnWindows)
          {
            _control = new Panel
            {
              Padding = Padding.Empty,
              Content = PlatformServiceProvider.Service.ToEtoControl(Pointer)
            };
          }
          else
          {
            _control = PlatformServiceProvider.Service.ToEtoControl(Pointer);
          }
        }

        // Make changes that need to be detected dynamically:
        if (HostUtils.RunningOnWindows)
        {
          // A floating bar gets 3, 7, 3, 3 padding: a larger top edge, with 3 on the other sides.
          // A docked bar gets none.
          if (_control is Panel panel)
          {
            panel.Padding = DockBarState.Placement.IsFloating
              ? new Padding(3, 7, 3, 3)
              : new Padding(0);
          }
        }

        return _control;
      }
    }

    /// <summary>
    /// Read each time, using whichever document is active at that moment.
    /// </summary>
    IntPtr Pointer => DockBar.UnmanagedPointer(Rhino.RhinoDoc.ActiveDoc);
  }
}
