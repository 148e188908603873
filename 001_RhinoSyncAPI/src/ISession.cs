using System;

namespace Rhino.Sync.API
{
    /// <summary>
    /// The base interface for an active session.
    /// </summary>
    public interface ISession
    {

        /// <summary>
        /// Returns a pointer to the currently open rhino's file.
        /// </summary>
        RhinoDoc Document { get; }

        /// <summary>
        /// Check if the session is busy at the moment.
        /// Allows locking the file until done.
        /// </summary>
        bool IsBusy { get; }

        /// <summary>
        /// Check if the session is already processing.
        /// Allows deferring to process the next time.
        /// </summary>
        bool IsProcessing { get; }

        /// <summary>
        /// Register a new processor to react to the network.
        /// </summary>
        ISessionProcessor RegisterExternalProcessor(Guid pluginId, IExternalProcessor processor);
    }
}
