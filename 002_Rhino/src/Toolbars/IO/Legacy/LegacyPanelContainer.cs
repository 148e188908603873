using System;
using System.Collections.Generic;

namespace Rhino.Toolbars.IO.Legacy;

/// <summary>
/// A container for panels, see <see cref="HostId"/> and <see cref="Children"/>
/// </summary>
internal class LegacyPanelContainer : ILegacyGuid
{
    /// <summary>
    /// Key that lets containers nest inside one another through Children.
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// References the parent host.
    /// </summary>
    public Guid HostId { get; set; }

    /// <summary>
    /// The list of child or 'contained' panels or containers.
    /// </summary>
    /// <remarks>
    /// Children can be other child containers in that <see cref="LegacyPanelContainer"/>s
    /// can nest, or children can be panels.
    /// </remarks>
    public List<ILegacyGuid> Children { get; set; } = new();
}
