/*
 * Toolbar node for a dock site with auto-hide, size, workspace position and a read-only list of
 * band data.
 */
using System.Collections.Generic;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

interface IOrientatedDockSite : IToolbarNode
{
  bool AutoHide { get; set; }

  int Width { get; }
  int Height { get; }

  RhinoWorkspacePosition Position { get; }

  IReadOnlyList<LongBandData> Bands { get; }
}
