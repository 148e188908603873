using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using Eto.Forms;

namespace Rhino.Toolbars.UI.Flex;

/// <summary>
/// Fires an event in an EtoControl from an external thread.
/// </summary>
internal class UIActionQueue
{
    /// <summary>
    /// All actions are queued and processed in a timed loop.
    /// <para>See <seealso cref="Timer"/> and <seealso cref="PerformAction"/>.</para>
    /// </summary>
    private ConcurrentQueue<ActionPacket> Queue { get; } = new();

    /// <summary>
    /// The timer that drives the <seealso cref="PerformAction"/> method.
    /// </summary>
    private UITimer Timer { get; } = new();

    /// <summary>
    /// An action queue that processes actions on a timer.
    /// </summary>
    public UIActionQueue()
    {
        // Eto UITimer intervals are in seconds, so 1/30 gives roughly 33 ms between ticks, about
        // thirty passes a second.
        Timer.Interval = 1.0 / 30;

        // The handler is attached before Start so the first tick is not missed; the timer is never
        // stopped, so the queue keeps polling for the life of this object.
        Timer.Elapsed += PerformAction;
        Timer.Start();
    }

    /// <summary>
    /// Packet structure to hold the control and action to perform.
    /// </summary>
    private record struct ActionPacket(Control Control, IUIDrawAction Draw);

    /// <summary>
    /// Pulls Action registrations from the queue and performs them.
    /// </summary>
    private void PerformAction(object? sender, EventArgs e)
    {
        // At most one packet is handed to the interface thread per tick, so a burst of N pushes
        // takes about N/30 seconds to drain.
        if (Queue.IsEmpty)
            return;
        if (!Queue.TryDequeue(out ActionPacket Packet))
            return;

        // A packet cancelled after it was queued is dropped and the next one is tried in the same
        // tick; a long run of cancelled packets recurses once per packet.
        if (Packet.Draw.Cancel)
        {
            PerformAction(sender, e);
            return;
        }

        // AsyncInvoke posts the draw to the interface thread without waiting, so the timer tick
        // returns before the draw runs.
        Application.Instance.AsyncInvoke(() =>
        {
            Packet.Draw.Invoke(Packet.Control);
        });
    }

    /// <summary>
    /// Pushes an action into the queue to be performed.
    /// <para>Cancelled actions, <seealso cref="UINoAction"/> and repeated invalidations of the same control are skipped.</para>
    /// </summary>
    public void Push(Control control, IUIDrawAction action)
    {
        if (control is null)
            return;
        if (action is null)
            return;
        if (action is UINoAction)
            return;
        if (action.Cancel)
            return;
        if (action is UIInvalidate)
        {
            // An invalidate for a control that already has one waiting is dropped, because one
            // repaint covers both. This scans the whole queue, so the cost grows with its length.
            if (Queue.Any(q => control == q.Control && q.Draw is UIInvalidate))
                return;
        }

        Queue.Enqueue(new ActionPacket(control, action));
    }
}
