/*
 * Invalidates the control and its children when invoked, and does nothing for a null control. Push
 * keeps only one pending invalidation per control.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Eto.Forms;

namespace Rhino.Toolbars.UI.Flex;

internal record UIInvalidate : IUIDrawAction
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _cancel = false;

    public bool Cancel { get => _cancel; set => _cancel = value; }

    public void Invoke(Control control) => control?.Invalidate(true);
}
