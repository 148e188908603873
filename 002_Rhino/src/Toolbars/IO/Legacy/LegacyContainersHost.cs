using System;

namespace Rhino.Toolbars.IO.Legacy;

/// <summary>
/// Represents a panel host.
/// </summary>
internal class LegacyContainersHost : ILegacyGuid
{
    /// <summary>
    /// Key by which containers refer to this host through HostId.
    /// </summary>
    public Guid Id { get; set; }

    public LegacyContainersHost(Guid id)
    {
        this.Id = id;
    }
}
