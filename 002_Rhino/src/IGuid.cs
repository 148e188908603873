using System;

/// <summary>
/// Implementers expose the identifier that keys them in lookups.
/// </summary>
internal interface IGuid
{
    /// <summary>
    /// Get the unique identifier for the toolbar item.
    /// </summary>
    Guid Id { get; }
}
