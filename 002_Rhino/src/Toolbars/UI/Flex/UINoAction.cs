/*
 * An action that does nothing, exposed through the shared None instance. FlexControl's default
 * mouse handlers return it, and UIActionQueue.Push discards it.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Eto.Forms;

namespace Rhino.Toolbars.UI.Flex;

internal record UINoAction : IUIDrawAction
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _cancel = false;

    private UINoAction() { }

    public static UINoAction None { get; } = new();

    public bool Cancel { get => _cancel; set => _cancel = value; }

    public void Invoke(Control a) { }
}
