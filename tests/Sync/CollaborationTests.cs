/*
 * Checks that each static event on Collaboration reaches a subscriber with the session as sender
 * and the right object as argument. Record subscribes a handler that appends every (sender,
 * argument) pair to a list and hands that handler back. Each test subscribes through Record, calls
 * the matching On… raisers, unsubscribes in a finally block, and then compares the recorded lists
 * with what it expected.
 */
using System;
using System.Collections.Generic;
using Rhino;
using Rhino.FileIO;
using Rhino.Sync.API;
using Xunit;

namespace Rhino.Tests.Sync
{
  // The events are static: every test of them lives in this one class so that none runs in parallel.
  public class CollaborationTests
  {
    /// <summary>
    /// Minimal ISession with its own new RhinoDoc that is never busy or processing; the tests use
    /// it only as the object they pass to the raisers.
    /// </summary>
    sealed class FakeSession : ISession
    {
      public RhinoDoc Document { get; } = new RhinoDoc();
      public bool IsBusy => false;
      public bool IsProcessing => false;
      public ISessionProcessor RegisterExternalProcessor(Guid pluginId, IExternalProcessor processor) => null;
    }

    /// <summary>
    /// The lambda captures calls, so each raise appends one pair in call order; the handler is
    /// returned through out so that the caller can remove exactly this delegate later.
    /// </summary>
    static List<(object, object)> Record<T>(Action<EventHandler<T>> add, out EventHandler<T> handler)
    {
      var calls = new List<(object, object)>();
      handler = (s, e) => calls.Add((s, e));
      add(handler);
      return calls;
    }

    [Fact]
    public void SessionLifeEventsPassTheSessionAsSenderAndArgument()
    {
      var s = new FakeSession();
      Collaboration.OnSessionStarted(s); // no subscriber: nothing happens
      var started = Record<ISession>(h => Collaboration.SessionStarted += h, out var h1);
      var ending = Record<ISession>(h => Collaboration.SessionEnding += h, out var h2);
      var ended = Record<ISession>(h => Collaboration.SessionEnded += h, out var h3);
      try
      {
        Collaboration.OnSessionStarted(s);
        Collaboration.OnSessionEnding(s);
        Collaboration.OnSessionEnded(s);
      }
      finally
      {
        // Removing the handlers in finally keeps them off the static events for later tests, even
        // when a raise throws.
        Collaboration.SessionStarted -= h1;
        Collaboration.SessionEnding -= h2;
        Collaboration.SessionEnded -= h3;
      }
      // Comparing with a one-element array checks that the event fired exactly once and that both
      // sender and argument are the session.
      Assert.Equal(new[] { ((object)s, (object)s) }, started);
      Assert.Equal(new[] { ((object)s, (object)s) }, ending);
      Assert.Equal(new[] { ((object)s, (object)s) }, ended);
    }

    [Fact]
    public void ProcessedRunsOnlyProcessedHandlers()
    {
      var s = new FakeSession();
      var processing = Record<ISession>(h => Collaboration.Processing += h, out var h1);
      var processed = Record<ISession>(h => Collaboration.Processed += h, out var h2);
      try { Collaboration.OnProcessed(s); }
      finally { Collaboration.Processing -= h1; Collaboration.Processed -= h2; }
      // OnProcessed must not reach Processing subscribers.
      Assert.Empty(processing);
      Assert.Equal(new[] { ((object)s, (object)s) }, processed);
    }

    [Fact]
    public void ReloadingPassesTheFileAndReloadedTheSession()
    {
      var s = new FakeSession();
      var file = new File3dm();
      var reloading = Record<File3dm>(h => Collaboration.Reloading += h, out var h1);
      var reloaded = Record<ISession>(h => Collaboration.Reloaded += h, out var h2);
      try { Collaboration.OnReloading(s, file); Collaboration.OnReloaded(s); }
      finally { Collaboration.Reloading -= h1; Collaboration.Reloaded -= h2; }
      Assert.Equal(new[] { ((object)s, (object)file) }, reloading);
      Assert.Equal(new[] { ((object)s, (object)s) }, reloaded);
    }

    [Fact]
    public void SynchronizingPassesTheDocumentAndSynchronizedTheSession()
    {
      var s = new FakeSession();
      var doc = new RhinoDoc();
      var synchronizing = Record<RhinoDoc>(h => Collaboration.Synchronizing += h, out var h1);
      var synchronized = Record<ISession>(h => Collaboration.Synchronized += h, out var h2);
      try { Collaboration.OnSynchronizing(s, doc); Collaboration.OnSynchronized(s); }
      finally { Collaboration.Synchronizing -= h1; Collaboration.Synchronized -= h2; }
      Assert.Equal(new[] { ((object)s, (object)doc) }, synchronizing);
      Assert.Equal(new[] { ((object)s, (object)s) }, synchronized);
    }
  }
}
