/*
 * Read-only view of input state: mouse positions, keys, buttons, drag data and flags, the dragged
 * Id, long-hold state and interaction info.
 */
using Eto.Forms;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;

namespace Rhino.UI.Internal.TabPanels
{
  interface IUIState
  {
    ScreenPointF CurrentMouseLocation { get; }
    ScreenPointF MouseDownLocation { get; }
    Keys Modifiers { get; }
    Keys Key { get; }
    MouseButtons Buttons { get; }
    IToolbarNode DragData { get; }
    bool MouseIsDown { get; }
    bool DragStarted { get; }
    bool ActiveDragging { get; }
    Guid DraggingId { get; }
    bool InMouseLongHold { get; }
    InteractiveInfo Info { get; }
  }
}
