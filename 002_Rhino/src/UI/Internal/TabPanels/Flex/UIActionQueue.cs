using System;
using System.Collections.Concurrent;
using System.Linq;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Flex;

internal class UIActionQueue
  {
  private long CurrentTime
    {
    get;
    set;
    }

  private ConcurrentQueue<IUIDrawAction> Queue { get; } = new ConcurrentQueue<IUIDrawAction>();
  private UITimer Timer { get; } = new UITimer();
  
  public UIActionQueue()
    {
    // UITimer intervals are in seconds, so this ticks about thirty times a second.
    Timer.Interval = 1.0 / 30;
    Timer.Elapsed += PerformAction;
    
    // Start the loop
    Timer.Start();
    }

  private void PerformAction(object sender, EventArgs e)
    {
    CurrentTime += (long) Timer.Interval;
    
    if (Queue.IsEmpty) 
      return;
    
    // At most one action is started per tick.
    if (!Queue.TryDequeue(out var drawAction) || drawAction == null) 
      return;
    
    // A cancelled action is skipped and the next one is dequeued in the same tick, so
    // cancellations do not cost a frame.
    if (drawAction.Cancel)
      // recursively process the action queue
      PerformAction(sender, e);
    else
      // Invoke the action on the UI thread
      Application.Instance.Invoke(() => { drawAction.Invoke(); });
    }
  // Direct access add an action to the queues 
    public void Push(IUIDrawAction action)
      {
      if (action == null) return;
      if (action is UINoAction) return;
      if (action.Cancel) return;
      // Only one pending invalidate is kept. Later ones are dropped while any is still queued.
      if (action is UIInvalidate)
        {
        // Do not queue another invalidate action while one is already waiting in the queue
        var lastInvalidate = Queue.Any(q => q is UIInvalidate);
        if (lastInvalidate) return;
        }
      
      Queue.Enqueue(action);
      }
  }
