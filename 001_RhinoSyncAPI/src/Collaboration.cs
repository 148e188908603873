using System;
using System.Runtime.CompilerServices;
using Rhino.FileIO;

namespace Rhino.Sync.API
{
    /// <summary>
    /// The colloboration class allows reacting to timely events.
    /// </summary>
    public static class Collaboration
    {
        /// <summary>
        /// Event raised before an new session has been started.
        /// </summary>
        public static event EventHandler<ISession> SessionStarted;

        /// <summary>
        /// Event raised before a session has ending and going offline.
        /// </summary>
        public static event EventHandler<ISession> SessionEnding;

        /// <summary>
        /// Event raised after a session has ended and gone offline.
        /// </summary>
        public static event EventHandler<ISession> SessionEnded;

        /// <summary>
        /// Event raised before a the session has started processing.
        /// </summary>
        public static event EventHandler<ISession> Processing;

        /// <summary>
        /// Event raised after a the session has finished processing fully.
        /// </summary>
        public static event EventHandler<ISession> Processed;
        
        /// <summary>
        /// Unlike the other events, handlers here receive the File3dm being reloaded as their
        /// argument, while the session arrives as the sender.
        /// </summary>
        public static event EventHandler<File3dm> Reloading;
        public static event EventHandler<ISession> Reloaded;
        /// <summary>
        /// Handlers receive the RhinoDoc being synchronized as their argument, with the session as
        /// the sender.
        /// </summary>
        public static event EventHandler<RhinoDoc> Synchronizing;
        public static event EventHandler<ISession> Synchronized;

        /// <summary>
        /// Each raiser passes the session as the sender; events with no extra payload repeat it as
        /// the argument. Raising with no subscribers does nothing.
        /// </summary>
        public static void OnSessionStarted(ISession session)              => SessionStarted?.Invoke(session, session);
        public static void OnSessionEnded(ISession session)                => SessionEnded?.Invoke(session, session);
        /// <summary>
        /// The raisers only invoke handlers, so callers must keep the order of starting, ending,
        /// ended and of processing before processed.
        /// </summary>
        public static void OnSessionEnding(ISession session)               => SessionEnding?.Invoke(session, session);
        public static void OnProcessing(ISession session)                  => Processing?.Invoke(session, session);
        public static void OnProcessed(ISession session)                   => Processed?.Invoke(session, session);
        public static void OnReloading(ISession session, File3dm file)     => Reloading?.Invoke(session, file);
        public static void OnReloaded(ISession session)                    => Reloaded?.Invoke(session, session);
        public static void OnSynchronizing(ISession session, RhinoDoc doc) => Synchronizing?.Invoke(session, doc);
        public static void OnSynchronized(ISession session)                => Synchronized?.Invoke(session, session);
    }
}
