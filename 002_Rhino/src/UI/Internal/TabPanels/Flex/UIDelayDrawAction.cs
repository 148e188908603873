/*
 * Runs a closure on its host after a timer delay; Invoke just starts the timer, which fires once
 * and then disposes itself.
 */
using System;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Flex;

internal record UIDelayDrawAction : IUIDrawAction
  {
  private FlexiContainer Host { get; }
  private Action<FlexiContainer> Closure { get; }
  public bool Cancel { get; set; } = false;
  public UITimer Timer { get; } = new UITimer();

  public UIDelayDrawAction(FlexiContainer host, Action<FlexiContainer> closure, double milliseconds = 1000)
    {
    // Interval is in seconds; the 1000 ms default gives 1.0.
    Timer.Interval = milliseconds / 1000.0;
    Closure = closure;
    Host = host;
    }
  
  public void Invoke()
    {
    // Let the timer say when its time
    Timer.Elapsed += (s, e) =>
      {
      // Checked when the timer fires, so cancelling after Invoke still skips the closure.
      if (Cancel == false)
        Closure.Invoke(Host);
      
      // clean up
      Timer.Stop();
      Timer.Dispose();
      };
    
    // Start the Delay
    Timer.Start();
    }
  }
