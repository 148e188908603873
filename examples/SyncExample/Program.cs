using System;
using Rhino;
using Rhino.Sync.API;

// A caller of the sync library: a plug-in subscribes to the collaboration events, and the sync host
// raises them for its session.
class Program
{
  sealed class Session : ISession
  {
    public RhinoDoc Document { get; } = new RhinoDoc();
    public bool IsBusy => false;
    public bool IsProcessing => false;
    public ISessionProcessor RegisterExternalProcessor(Guid pluginId, IExternalProcessor processor) => null;
  }

  static void Main()
  {
    Collaboration.SessionStarted += (sender, e) => Console.WriteLine("session started");
    Collaboration.Synchronizing += (sender, doc) => Console.WriteLine("synchronizing a document");
    Collaboration.SessionEnded += (sender, e) => Console.WriteLine("session ended");

    var session = new Session();
    Collaboration.OnSessionStarted(session);
    Collaboration.OnSynchronizing(session, session.Document);
    Collaboration.OnSessionEnded(session);
  }
}
