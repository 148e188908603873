// Stand-in for an Eto platform (no Eto platform package is served): the application and its UI queue.
// Invoke/AsyncInvoke work and UITimer ticks run on the UI thread's queue; Run raises Initialized (which
// shows the main window), runs the queued work (each started timer ticks once) and returns.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Eto.Forms;

namespace Eto.Headless.Handlers
{
  public class ApplicationHandler : HeadlessHandler
  {
    private readonly object sync = new object();
    private readonly Queue<WorkItem> queue = new Queue<WorkItem>();
    private readonly List<UITimerHandler> timers = new List<UITimerHandler>();
    private Thread uiThread = Thread.CurrentThread;
    private int pumpDepth;
    private bool quitting;

    internal static ApplicationHandler Current => Application.Instance?.Handler as ApplicationHandler;

    public void Attach(object context) => uiThread = Thread.CurrentThread;

    public void Run()
    {
      uiThread = Thread.CurrentThread;
      quitting = false;
      var application = (Application)Widget;
      Enter();
      try
      {
        (Callback as Application.ICallback)?.OnInitialized(application, EventArgs.Empty);
        if (application.MainForm != null && !application.MainForm.Loaded)
          application.MainForm.Show();
        Pump(() => quitting);
      }
      finally
      {
        Exit();
      }
    }

    /// <summary>From here to Exit the UI thread runs a loop: Invoke from other threads waits for it.</summary>
    internal void Enter() => Interlocked.Increment(ref pumpDepth);

    internal void Exit() => Interlocked.Decrement(ref pumpDepth);

    public void Quit()
    {
      var application = (Application)Widget;
      var args = new CancelEventArgs();
      (Callback as Application.ICallback)?.OnTerminating(application, args);
      if (args.Cancel)
        return;
      quitting = true;
      foreach (var window in application.Windows.ToList())
        window.Close();
    }

    public void RunIteration() => Pump(() => false);

    public void Open(string url) => ScreenWriter.WriteLine("[Open] " + url);

    public void Invoke(Action action)
    {
      if (Thread.CurrentThread == uiThread)
      {
        action();
        return;
      }
      // nothing runs the queue (no Run, no modal dialog): run it here rather than wait for ever
      if (Volatile.Read(ref pumpDepth) == 0)
      {
        action();
        return;
      }
      var item = new WorkItem(action, true);
      lock (sync)
        queue.Enqueue(item);
      // the loop may have ended meanwhile
      while (!item.Done.Wait(10))
      {
        if (Volatile.Read(ref pumpDepth) == 0 && item.TryTake())
        {
          item.Run();
          break;
        }
      }
      if (item.Error != null)
        ExceptionDispatchInfo.Capture(item.Error).Throw();
    }

    public void AsyncInvoke(Action action)
    {
      lock (sync)
        queue.Enqueue(new WorkItem(action, false));
    }

    internal void AddTimer(UITimerHandler timer)
    {
      lock (sync)
      {
        if (!timers.Contains(timer))
          timers.Add(timer);
      }
    }

    internal void RemoveTimer(UITimerHandler timer)
    {
      lock (sync)
        timers.Remove(timer);
    }

    /// <summary>Runs queued work until <paramref name="stop"/> is true or nothing is left; each started timer ticks once.</summary>
    internal void Pump(Func<bool> stop)
    {
      var ticked = new HashSet<UITimerHandler>();
      Enter();
      try
      {
        while (!stop())
        {
          WorkItem item = null;
          lock (sync)
          {
            while (item == null && queue.Count > 0)
            {
              var next = queue.Dequeue();
              if (next.TryTake())
                item = next;
            }
          }
          if (item != null)
          {
            item.Run();
            continue;
          }
          UITimerHandler timer;
          lock (sync)
            timer = timers.FirstOrDefault(t => !t.Ticking && !ticked.Contains(t));
          if (timer == null)
            break;
          ticked.Add(timer);
          timer.Tick();
        }
      }
      finally
      {
        Exit();
      }
    }

    private sealed class WorkItem
    {
      private readonly Action action;
      private readonly bool waited;
      private int taken;

      public WorkItem(Action action, bool waited)
      {
        this.action = action;
        this.waited = waited;
      }

      public ManualResetEventSlim Done { get; } = new ManualResetEventSlim();

      public Exception Error { get; private set; }

      public bool TryTake() => Interlocked.CompareExchange(ref taken, 1, 0) == 0;

      public void Run()
      {
        if (!waited)
        {
          // AsyncInvoke work that throws ends the loop, as an unhandled exception on a UI thread does
          action();
          return;
        }
        try
        {
          action();
        }
        catch (Exception ex)
        {
          Error = ex;
        }
        finally
        {
          Done.Set();
        }
      }
    }
  }

  public class UITimerHandler : HeadlessHandler
  {
    internal bool Ticking { get; private set; }

    private ApplicationHandler application;

    public void Start() => (application = ApplicationHandler.Current)?.AddTimer(this);

    // the application the timer was started on: stopping it once that application has ended does nothing
    public void Stop() => application?.RemoveTimer(this);

    internal void Tick()
    {
      Ticking = true;
      try
      {
        (Callback as UITimer.ICallback)?.OnElapsed((UITimer)Widget, EventArgs.Empty);
      }
      finally
      {
        Ticking = false;
      }
    }

    public override void Dispose() => Stop();
  }
}
