namespace Rhino.Sync.API
{
    /// <summary>
    /// The identifier class act as a pointer to the plugins data.
    /// </summary>
    public interface IIdentifier
    {
        /// <summary>
        /// When registering a new processor, a plugin needs a type
        /// as simple signature for this identifier type.
        /// 
        /// This way when the identifier is passed back it'll know where
        /// to look for the data, if it is actually within the document.
        /// 
        /// These group name keys need to be the same has the identifiers.
        /// </summary>
        string Group { get; }

        /// <summary>
        /// The key that is being passed around and used to update the
        /// lights and the render dashboard.
        /// </summary>
        string Key { get; }
    }
}
