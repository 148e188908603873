using System;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Rhino.Tests.Options
{
  public class EventQueueTests
  {
    // The queue is internal to the library: reach it by name.
    static readonly Type s_queue = typeof(Rhino.UI.ViewModel).Assembly.GetType("Rhino.UI.Internal.Queues.EventQueue", true);

    static bool Listen(object queue, string eventKey, object listener, string objectKey, Action<object> closure, int priority)
    {
      var listen = s_queue.GetMethods().Single(m => m.Name == "Listen" && m.GetParameters().Length == 5 && m.GetParameters()[2].ParameterType == typeof(string));
      return (bool)listen.MakeGenericMethod(typeof(object)).Invoke(queue, new object[] { eventKey, listener, objectKey, closure, priority });
    }

    sealed class Listener { public int Calls; }

    // O58: a subscribed handler runs once per Invoke (priority 100 and up runs at once); the key is
    // case-insensitive and a second live registration under the same key is refused.
    [Fact]
    public void Invoke_RunsSubscribedHandlerOnce()
    {
      var queue = Activator.CreateInstance(s_queue, true);
      var listener = new Listener();

      Assert.True(Listen(queue, "undoredo", listener, "panel", l => ((Listener)l).Calls++, 100));
      Assert.False(Listen(queue, "UndoRedo", listener, "PANEL", l => ((Listener)l).Calls++, 100));
      s_queue.GetMethod("Invoke").Invoke(queue, new object[] { "undoredo" });

      Assert.Equal(1, listener.Calls);
      GC.KeepAlive(listener);
    }

    // A handler whose target is the listener itself would root it: it is refused.
    [Fact]
    public void Listen_RefusesHandlerBoundToListener()
    {
      var queue = Activator.CreateInstance(s_queue, true);
      var listener = new Listener();
      Action<object> bound = new BoundHandler(listener).Run;

      var ex = Assert.Throws<TargetInvocationException>(() => Listen(queue, "undoredo", bound.Target, "panel", bound, 100));
      Assert.IsType<ArgumentException>(ex.InnerException);
    }

    sealed class BoundHandler
    {
      readonly Listener m_listener;
      public BoundHandler(Listener listener) { m_listener = listener; }
      public void Run(object o) => m_listener.Calls++;
    }
  }
}
