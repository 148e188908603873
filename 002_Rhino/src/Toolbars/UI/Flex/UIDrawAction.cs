/*
 * Runs the given closure directly against the control on Invoke. A null closure makes a cancelled
 * action with an empty body, which UIActionQueue.Push drops.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Eto.Forms;

namespace Rhino.Toolbars.UI.Flex;

internal record UIDrawAction : IUIDrawAction
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Action<Control> Closure;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _cancel = false;

    public bool Cancel { get => _cancel; set => _cancel = value; }

    public UIDrawAction(Action<Control> closure)
    {
        Cancel = closure is null;
        Closure = closure ?? ((c)=>{});
    }

    public void Invoke(Control control) => Closure?.Invoke(control);
}
