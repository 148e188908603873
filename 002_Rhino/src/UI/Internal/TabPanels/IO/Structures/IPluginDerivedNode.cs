/*
 * Toolbar node tied to a plug-in Id that reports whether the plug-in is loaded.
 */
using System;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  interface IPluginDerivedNode : IToolbarNode
  {
    Guid PlugInId { get; }
    bool PlugInLoaded { get; }
  }
}
