/*
 * Invoking this action does not run the closure right away. It attaches an Elapsed handler and
 * starts the timer. When the timer fires, the closure runs only if Cancel is still false, and then
 * the timer is stopped and disposed.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Eto.Forms;

namespace Rhino.Toolbars.UI.Flex;

internal record UIDelayDrawAction : IUIDrawAction
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Action<Control> Closure;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _cancel = false;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly UITimer _timer = new UITimer();

    public bool Cancel { get => _cancel; set => _cancel = value; }
    public UITimer Timer => _timer;

    public UIDelayDrawAction(Action<Control> closure, double milliseconds = 1000)
    {
        // UITimer.Interval is in seconds, so the default of 1000 milliseconds becomes 1.0.
        Timer.Interval = (milliseconds / 1000);

        Closure = (c) =>
        {
            Timer.Elapsed += (s, e) =>
            {
                if (!Cancel)
                    closure(c);
                Timer.Stop();
                Timer.Dispose();
            };

            Timer.Start();
        };
    }

    public void Invoke(Control control) => Closure?.Invoke(control);
}
