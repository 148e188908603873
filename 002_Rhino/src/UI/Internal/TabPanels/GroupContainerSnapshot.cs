using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Eto.Drawing;
using Eto.Forms;

using Rhino.UI.Internal.TabPanels.IO;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// Identifies a toolbar tab which is hosted inside a group container.
  /// </summary>
  /// <param name="ToolBarId">
  /// The identifier of the tab (toolbar) that is hosted in the dock bar.
  /// </param>
  /// <param name="HostDockBarId">
  /// The identifier of the dock bar that hosts the tab.
  /// </param>
  /// <param name="Index">
  /// The position of the tab within the hosting container.
  /// </param>
  /// <param name="HostSelectedId">
  /// The identifier of the item that was selected in the hosting container.
  /// </param>
  internal record struct HostedTab(Guid ToolBarId, Guid HostDockBarId, int Index, Guid HostSelectedId);

  /// <summary>
  /// <para>
  /// A transport value capturing the state of every group container (compound dock bar) in
  /// a particular document at a moment in time, as well as any toolbar tabs hosted inside
  /// those containers.
  /// </para>
  /// <para>
  /// Capturing a snapshot does not itself change the live UI; the live structures are
  /// only rebuilt when <see cref="Restore"/> is called. This keeps snapshots safe to
  /// capture in non-UI contexts (e.g. before executing a command) and allows the same
  /// snapshot to be applied on multiple occasions.
  /// </para>
  /// </summary>
  internal sealed class GroupContainerSnapshot
  {
    /// <summary>
    /// Initializes a new <see cref="GroupContainerSnapshot"/> with the specified state.
    /// </summary>
    public GroupContainerSnapshot(List<string> containers, List<HostedTab> tabs)
    {
      Containers = containers;
      Tabs = tabs;
    }

    /// <summary>
    /// Gets the serialized layout for each captured group container.
    /// </summary>
    public List<string> Containers
    {
      get;
    }
    
    /// <summary>
    /// Gets the toolbars which were hosted inside a group container.
    /// </summary>
    public List<HostedTab> Tabs
    {
      get;
    }
    
    /// <summary>
    /// Gets a value indicating whether the snapshot contains no containers and no tabs.
    /// </summary>
    public bool IsEmpty => Containers.Count == 0 && Tabs.Count == 0;

    /// <summary>
    /// Captures the current state of every group container in the specified document.
    /// Only pure group containers are considered; compound dock bars housing the sidebar
    /// and the pre-existing dock bars are excluded.
    /// </summary>
    public static GroupContainerSnapshot Capture(uint docSerialNumber, RuiFile file)
    {
      var doc = Rhino.RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);

      var containers = new List<string>();
      var tabs = new List<HostedTab>();

      TabPanelCollections.Iterate((sn, tpc) =>
      {
        switch (tpc.CollectionType)
        {
          // Never snapshot the sidebar or the pre-existing dock bars:
          case TabPanelCollectionType.SideBar:
          case TabPanelCollectionType.DockBar:
            return;
        }

        if (tpc.DockBar == null)
          return;

        // Every tab of one container shares the same selected id, so the selection can be
        // reapplied after any of them is restored.
        var selected_id = tpc.State(docSerialNumber)?.SelectedItemId ?? Guid.Empty;

        var this_tabs = new List<HostedTab>();
        for (int ti = 0; ti < tpc.Items.Count; ti++)
        {
          var item = tpc.Items[ti];
          if (item is not IToolBarTabPanelCollectionItem toolbar)
            continue;

          if (toolbar.FileId != file.Id)
            continue;

          // Index is the position among all items, including those from other files, and is
          // clamped on restore.
          this_tabs.Add(new HostedTab(toolbar.ToolBarId, tpc.DockBarId, ti, selected_id));
        }

        if (this_tabs.Count == 0)
          return;

        // Loose tabs are recorded only when the container also holds tabs from other files. A
        // container holding just this file's tabs is fully described by its serialized layout.
        if (this_tabs.Count < tpc.Items.Count)
        {
          // Contains tabs belonging to other files
          tabs.AddRange(this_tabs);
        }

        using var stream = new MemoryStream();
        // When the layout cannot be written, the container is skipped, but any tabs already
        // recorded above are kept.
        if (!WindowLayoutFile.Write(doc, stream, tpc.Name, tpc, false))
          return;

        containers.Add(Encoding.UTF8.GetString(stream.ToArray()));

      });

      return new GroupContainerSnapshot(containers, tabs);
    }

    /// <summary>
    /// Restores the container layouts that are currently in memory for the specified document by
    /// rebuilding any that have been lost and (un)stashing the tabs as required to match the layouts.
    /// It also restores the band shares of the rebuilt containers and the selection states of the
    /// modified containers.
    /// </summary>
    /// <remarks>
    /// Note that this method must be called from the Rhino UI Thread as it affects the live UI. It
    /// is safe to call Eto controls from it.
    /// </remarks>
    public void Restore(uint docSerialNumber, RuiFile file)
    {
      if (IsEmpty)
        return;

      // Containers are rebuilt first so the tabs below can find their host dock bars. Selection is
      // restored last so the selected item can be a tab that was just re-added.
      foreach (var container in Containers)
        RestoreContainer(docSerialNumber, container);

      foreach (var tab in Tabs)
        RestoreTab(tab, file);

      foreach (var tab in Tabs)
        RestoreHostSelection(tab);

      TabPanelDockBars.RecalculateRhinoLayout(docSerialNumber);
    }

    private static void RestoreContainer(uint docSerialNumber, string container)
    {
      Guid dockBarId;
      ControlBarDockLocation location;
      SizeF bandItemSize;

      using var stream = new MemoryStream(Encoding.UTF8.GetBytes(container));
      var wlf = WindowLayoutFile.FromStream(stream, false);
      if (wlf == null)
        return;

      var wlfdb = wlf?.DockBars.FirstOrDefault()?.Item2;
      if (wlfdb == null)
        return;

      // The container still exists, so it is left as is; only lost containers are rebuilt.
      if (TabPanelDockBars.FromDockBarId(wlfdb.Id) != null)
        return;

      location = wlfdb.Placement.DockLocation;
      bandItemSize = wlfdb.Placement.DockBandItemSize;

      if (!wlfdb.CreateCollection(Rhino.RhinoDoc.FromRuntimeSerialNumber(docSerialNumber), false))
        return;

      // Floating containers have no dock band, so there is no share to restore.
      if (location == ControlBarDockLocation.Floating)
        return;

      // Copied into a local so the deferred call captures only plain values.
      dockBarId = wlfdb.Id;

      // Restore the band shares asynchronously, as the bands are only populated after a dock site
      // recalculates its layout and `WindowLayoutFileDockBar.CreateCollection` does not do this, so
      // calling `TabPanelDockSite.BandFromDockBar` here would likely return `null`.
      Application.Instance.AsyncInvoke(() => RestoreBandShare(dockBarId, location, bandItemSize));
    }

    private static void RestoreBandShare(Guid dockBarId, ControlBarDockLocation location, SizeF bandItemSize)
    {
      var tpdb = TabPanelDockBars.FromDockBarId(dockBarId);
      if (tpdb == null)
        return;

      foreach (var doc in Rhino.RhinoDoc.OpenDocuments())
      {
        var tpds = TabPanelDockSites.FindOrCreate(0, doc)?.FromControlBarDockLocation(location);
        if (tpds == null)
          continue;

        var band = tpds.BandFromDockBar(tpdb);
        if (band == null)
          continue;

        float size = tpds.IsDockedOnSide ? bandItemSize.Height : bandItemSize.Width;
        if (size <= 0)
          continue;

        // Only fractional shares strictly between 0 and 1 are treated as a band proportion;
        // anything else leaves the band as it is.
        if (size >= 1)
          continue;

        // With a single item there is nothing to share the band with.
        if (band.Count < 2)
          continue;

        // Find the item of the dock bar and the total size of the other items:
        DockSiteBandItem? item = null;
        float others = 0;
        band.Iterate((index, count, bi) =>
        {
          if (bi.DockBar == tpdb)
            item = bi;
          else
            others += bi.Size;
        });

        if (item == null)
          continue;

        // A zero total for the other items would divide by zero in the rescaling below.
        if (others <= 0)
          continue;

        // Restore the item (and others) sizes, closely following the native implementation:
        band.Iterate((index, count, bi) =>
        {
          // The item gets its saved share, and the others split the remainder in proportion to
          // their current sizes. For example, a share of 0.4 with others at 0.3 and 0.9 gives them
          // 0.1 and 0.3.
          bi.Size = bi == item ? size : bi.Size * (1 - size) / others;
        });

        band.Control?.RecalcLayout(tpds.IndexOf(band));
      }
    }

    private static void RestoreTab(HostedTab tab, RuiFile file)
    {
      var tpc = TabPanelDockBars.FromDockBarId(tab.HostDockBarId)?.Collection;
      if (tpc == null)
        return;

      // The tab is already present, so it is not added a second time when the snapshot is applied
      // again.
      if (tpc.ContainsItemId(tab.ToolBarId))
        return;

      var controller = ToolBarFileController.FromFileId(file.Id)?.ToolBars.GetItem(tab.ToolBarId);
      if (controller == null)
        return;

      // Clamps the index because the container may now hold fewer items than when it was captured.
      tpc.AddToolBar(controller, Guid.Empty, Guid.Empty, Guid.Empty, Math.Min(tab.Index, tpc.Count), false);
    }

    private static void RestoreHostSelection(HostedTab tab)
    {
      var tpc = TabPanelDockBars.FromDockBarId(tab.HostDockBarId)?.Collection;
      if (tpc == null)
        return;

      var item = tpc.ItemFromId(tab.HostSelectedId);
      if (item == null)
        return;

      foreach (var doc in Rhino.RhinoDoc.OpenDocuments())
      {
        var state = tpc.State(doc);
        // The selection is set in each open document's state for this container, not only the
        // captured document.
        if (state != null)
          state.SelectedItem = item;
      }
    }
  }
}
