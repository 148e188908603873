/*
 * Holds legacy plug-in entries in a dictionary keyed by Guid, created per instance.
 */
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy;

internal class LegacyRhino
{
    public Dictionary<Guid, object> PlugIns { get; } = new Dictionary<Guid, object>();

    public LegacyRhino()
    {
    }
}
