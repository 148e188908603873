namespace Rhino.Sync.API
{
    /// <summary>
    /// Returned when an external processor is registered; queues group and key pairs for the
    /// session to process.
    /// </summary>
    public interface ISessionProcessor
    {
        /// <summary>
        /// Checks if the processor is allowedto enqueue new parts.
        /// </summary>
        bool CanEnqueue { get; }
        
        /// <summary>
        /// Create a new request to process the data provided to the session.
        /// </summary>
        void Enqueue(string group, string key);
    }
}
