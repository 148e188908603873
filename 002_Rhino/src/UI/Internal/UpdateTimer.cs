using System;
using System.Diagnostics;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal
{
  /// <summary>
  /// UpdateTimer is useful for tying into the mouse move notifications. Using this ensures
  /// that you won't miss the final (resting) update to your action because mouse move
  /// notifications are no longer being sent. You can place the action into UITimer and
  /// get the same effect, but that causes unnecessary timer code paths to run which only
  /// spin actual handler code every interval.
  /// 
  /// UpdateTimer doesn't have a timer running constantly like UITimer. It only kicks the
  /// timer into action if the elapsed time between elapsed timer events is different than
  /// the interval timespan that you specify during construction. 
  /// 
  /// Note, the first action is always performed the first time that this is called. Test
  /// the output if you need to wait for the first interval before spinning the update.
  /// </summary>
  class UpdateTimer : IDisposable
  {
    UITimer _timer;
    readonly Stopwatch _watch;

    public TimeSpan Interval { get; set; }

    public Action Action { get; }

    /// <summary>
    /// Converts a rate to a period, so 20 Hz gives 50 ms. A hertz value of 0 gives an infinite
    /// interval, which TimeSpan.FromSeconds rejects.
    /// </summary>
    public UpdateTimer(double hertz, Action action)
      : this(TimeSpan.FromSeconds(1 / hertz), action)
    { }

    public UpdateTimer(TimeSpan interval, Action action)
    {
      _timer = new UITimer(TimerElapsed)
      {
        Interval = interval.TotalSeconds
      };

      _watch = new Stopwatch();

      Interval = interval;
      Action = action ?? throw new ArgumentNullException(nameof(action));
    }

    private void TimerElapsed(object sender, EventArgs e)
    {
      // Fires once for the trailing update, so the last resting state is always applied.
      _watch.Restart();
      _timer.Stop();

      Action();
    }

    public void Update()
    {
      // Throttling: an action runs at most once per Interval. Calls that arrive too early arm the
      // timer instead, so the last call is applied late rather than lost.
      if (!_watch.IsRunning || _watch.Elapsed >= Interval)
      {
        _watch.Restart();
        _timer.Stop();

        Action();
      }
      else
      {
        // Start on a running timer keeps it running, so bursts of early calls collapse into one
        // trailing action.
        _timer.Start();
      }
    }

    public void Dispose()
    {
      _timer?.Stop();
      _timer?.Dispose();
      _timer = null;
    }
  }
}
