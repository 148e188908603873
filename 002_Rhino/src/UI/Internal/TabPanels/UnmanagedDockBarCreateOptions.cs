using System;
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// What the host hands over to make a dock bar around a native (unmanaged) window: the window
  /// handle, the bar's id, caption and owner plug-in, where and how it docks, its sizes and the
  /// gripper/caption options. Read by the TabPanelDockBar constructor.
  /// </summary>
  internal class UnmanagedDockBarCreateOptions
  {
    public IntPtr Hwnd { get; set; } = IntPtr.Zero;
    public Guid DockBarId { get; set; } = Guid.Empty;
    public Guid PlugInId { get; set; } = Guid.Empty;
    public string DockBarCaption { get; set; }
    /// <summary>
    /// Below 1 means no document was given and the active one is used.
    /// </summary>
    public uint DocumentRuntimeSerialNumber { get; set; }
    public ControlBarDockLocation DockLocation { get; set; } = ControlBarDockLocation.Floating;
    public ControlBarDockStyle DockStyle { get; set; } = ControlBarDockStyle.Any;
    public Point FloatPoint { get; set; }
    public Size FloatingSize { get; set; }
    /// <summary>
    /// Size when docked at the top or bottom; its height is the band height.
    /// </summary>
    public Size HorizontalSize { get; set; }
    /// <summary>
    /// Size when docked on a side; its width is the band width.
    /// </summary>
    public Size VerticalSize { get; set; }
    public bool Show { get; set; } = true;
    public bool DrawGripperWhenDockedHorz { get; set; } = true;
    public bool DrawGripperWhenDockedVert { get; set; } = true;
    public bool ShowNameWhenDockedVert { get; set; } = true;
    public bool ForwardMouseWheelToCursorWnd { get; set; } = true;
  }
}
