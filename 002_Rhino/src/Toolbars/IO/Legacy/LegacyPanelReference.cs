/*
 * Identifies a panel by its Id, owning plug-in Id and name.
 */
using System;

namespace Rhino.Toolbars.IO.Legacy;

internal class LegacyPanelReference
{
    public Guid Id { get; set; }
    public Guid PlugInId { get; set; }
    public string Name { get; set; } = string.Empty;
}
