using System;
using Rhino.UI.Internal.Queues;
using Xunit;

namespace Rhino.Tests.Options
{
  public class EventQueueTests
  {
    sealed class Listener { public int Calls; }

    // A subscribed handler runs once per Invoke (priority 100 and up runs at once); the key is
    // case-insensitive and a second live registration under the same key is refused.
    [Fact]
    public void Invoke_RunsSubscribedHandlerOnce()
    {
      var queue = new EventQueue();
      var listener = new Listener();

      Assert.True(queue.Listen("undoredo", listener, "panel", l => l.Calls++, 100));
      Assert.False(queue.Listen("UndoRedo", listener, "PANEL", l => l.Calls++, 100));
      queue.Invoke("undoredo");

      Assert.Equal(1, listener.Calls);
      GC.KeepAlive(listener);
    }

    // A handler whose target is the listener itself would root it: it is refused.
    [Fact]
    public void Listen_RefusesHandlerBoundToListener()
    {
      var queue = new EventQueue();
      var handler = new BoundHandler();

      Assert.Throws<ArgumentException>(() => queue.Listen<BoundHandler>("undoredo", handler, "panel", handler.Run, 100));
    }

    sealed class BoundHandler
    {
      public int Calls;
      public void Run(BoundHandler h) => Calls++;
    }
  }
}
