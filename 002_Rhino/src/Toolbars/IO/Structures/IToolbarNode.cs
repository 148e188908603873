/*
 * The core tree contract for toolbar nodes: id, localized name, settable parent, read-only
 * children and a copy that can be recursive. Plug-in nodes add a plug-in id and a loaded flag.
 */
using System;
using System.Collections.Generic;

namespace Rhino.Toolbars.IO.Structures
{
    internal interface IToolbarNode
    {
        Guid Id { get; }

        LocaleText Name { get; set; }

        IToolbarNode Parent { get; set; }

        IReadOnlyCollection<IToolbarNode> Children { get; }

        IToolbarNode ReturnCopy(bool recursive);
    }

    internal interface IPluginDerivedNode : IToolbarNode
    {
        Guid PlugInId { get; }

        bool PlugInLoaded { get; }
    }
}
