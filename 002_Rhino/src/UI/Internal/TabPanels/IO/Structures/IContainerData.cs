/*
 * Read and lookup surface for a node that holds toolbars and panels, with a selected child id and
 * its resolved item.
 */
using System.Collections.Generic;
using System;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  internal interface IContainerData : IToolbarNode
  {
    IReadOnlyList<NewToolBar> Toolbars { get; }

    IReadOnlyList<PanelItem> Panels { get; }

    Guid Selected { get; set; }

    Option<IToolbarOrPanel> SelectedItem { get; }

    Option<NewToolBar> GetToolBar(Guid id);

    Option<PanelItem> GetPanel(Guid id);
  }
}
