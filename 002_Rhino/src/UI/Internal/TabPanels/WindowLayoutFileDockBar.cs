/*
 * Holds one dock bar read from a window layout file, with its placement and tab list, and turns it
 * into a live tab panel collection and dock bar. A reader first fills Placement through
 * ReadPlacement and TabCollection through ReadTabCollection. CreateCollection then checks the OS
 * exclusion and lets the inner CreateCollection build a TabPanelCollection item by item through
 * AddItemToCollection. The result goes with Placement to TabPanelDockBars.Create. AddMissing is a
 * separate path that merges the file's items into a collection that already exists. Plug-ins that
 * own a listed panel are loaded on demand, before the panel is added.
 */
using System;
using System.Linq;
using System.Xml;

using Rhino.ApplicationSettings;
using Rhino.PlugIns;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.IO;

namespace Rhino.UI.Internal.TabPanels
{
  internal class WindowLayoutFileDockBar
  {
    /// <summary>
    /// Dock bar id. It is matched against the OS exclusion list, copied onto the built collection
    /// as DockBarId, and together with Placement decides Isvalid.
    /// </summary>
    public Guid Id { get; set; } = Guid.Empty;

    /// <summary>
    /// Toolbar group source handed to the built collection; CreateCollection uses it to pull in
    /// every toolbar of that group from the open RUI file.
    /// </summary>
    public Guid SourceGroupFileId { get; set; } = Guid.Empty;

    public Guid SourceGroupId { get; set; } = Guid.Empty;

    #region Constructors

    public WindowLayoutFileDockBar(WindowLayoutFile file)
    {
      File = file;
    }

    #endregion

    #region Public Properties

    public WindowLayoutFile File { get; }

    #endregion

    #region Public Methods

    /// <summary>
    /// Reuses an existing Placement so repeated reads update one object, and returns whatever the
    /// placement reader reports.
    /// </summary>
    public bool ReadPlacement(XmlReader reader)
    {
      Placement = Placement ?? new TabPanelDockBarPlacement();
      return Placement.ReadPlacement(reader);
    }

    /// <summary>
    /// Replaces any earlier tab list outright rather than merging into it.
    /// </summary>
    internal void ReadTabCollection(XmlReader reader)
    {
      TabCollection = WindowLayoutFileTabCollection.Read(reader);
    }

    /// <summary>
    /// Returns true only if at least one item was added. A null collection gives false, while a bar
    /// with no tab list gives true although nothing is added. With forceToAdd, items already
    /// present are added again instead of skipped.
    /// </summary>
    public bool AddMissing(TabPanelCollection collection, bool forceToAdd)
    {
      if (collection == null)
        return false;

      if (TabCollection?.Items == null)
        return true;

      // addCount counts items actually added. added is the item's position in the saved list and
      // advances for every item, present or not, so each new item goes in at its saved index. For
      // example, if the first two items already exist, the third is inserted at index 2.
      int addCount = 0;
      int added = 0;
      foreach (var item in TabCollection.Items)
      {
        if (item.IsToolBar)
        {
          var existingTb = forceToAdd ? null : collection.ToolBarItemFromId(item.ToolBarFileId, item.ToolBarId);
          if (existingTb == null)
          {
            // A toolbar that cannot be found in its file is skipped without error and not counted.
            var tb = ToolBarFileController.FromFileId(item.ToolBarFileId)?.ToolBars.GetItem(item.ToolBarId);
            if (tb != null)
            {
              addCount += 1;
              collection.AddToolBar(tb, item.SideBarFileId, item.SideBarId, item.SideBarCollectionId, added, false);
            }
          }
        }
        else if (forceToAdd || !collection.ContainsItemId(item.Id))
        {
          var plugInId = item.PlugInId;
          // Loads the owning plug-in first so it is loaded before AddTabPanel runs; Rhino's own
          // ids and plug-ins that are already loaded are left alone.
          if (!plugInId.IsEmpty()
            && UnsafeNativeMethods.CRhinoApp_IsRhinoUUID(plugInId) == 0
            && PlugIn.GetLoadedPlugIn(plugInId) == null
            )
          {
            PlugIn.LoadPlugIn(plugInId);
          }

          if (collection.AddTabPanel(item.Id, added))
            addCount += 1;
        }
        added += 1;
      }

      return addCount > 0;
    }

    /// <summary>
    /// True when this bar must not appear on the running OS. On macOS that covers the command
    /// history and sidebar bars, and elsewhere the Mac command prompt; the Mac command prompt is
    /// also excluded when the command options dialog setting is on. The id list is cached in a
    /// static field shared by all instances and is only built while the Eto command UI is off. With
    /// Eto on and no list yet, only the command options check applies.
    /// </summary>
    internal bool ExcludeThisDockBarOnRuningOS
    {
      get
      {
        if (_excludeOsDockBarIds == null && !CommandPanels.UseEtoCommandUI)
        {
          _excludeOsDockBarIds =
            HostUtils.RunningOnOSX
              ? new[] { PanelIds.CommandHistory, PanelIds.Sidebar }
              : new[] { PanelIds.MacCommandPrompt }
            ;
        }

        if (_excludeOsDockBarIds?.Contains(Id) == true)
          return true;

        if (Id == PanelIds.MacCommandPrompt && UnsafeNativeMethods.MRAppGeneralSettings_useCommandOptionsDialog())
        {
          return true;
        }

        return false;
      }
    }

    public bool CreateCollection(RhinoDoc doc, bool importing)
    {
      try
      {
        // StoreTabPanelSettings no longer writes dock bar property Exclude
        // Use ExcludeThisDockBarOnRuningOS instead
        if (ExcludeThisDockBarOnRuningOS)
          return false;

        // A layout with more than three dock sites counts as foreign here, and its visible docked
        // bars are created hidden.
        var foreignDock = File.DockSites.Count > 3;
        var bar = TabPanelDockBars.FromDockBarId(Id);

        // A null result means a collection was built and the dock bar must be created here; true
        // or false is the final answer.
        var check = CreateCollection(doc, importing,  bar, out var coll);
        if (check != null) return (bool)check;
        
        // Visible is cleared only for the Create call and restored after it, so the stored
        // placement keeps the value read from the file.
        var visible = Placement.Visible;
        if (foreignDock && Placement.Visible && Placement.DockLocation != ControlBarDockLocation.Floating)
          Placement.Visible = false;

        TabPanelDockBars.Create(coll, Placement);
        Placement.Visible = visible;

        return true;
      }
      catch (Exception ex)
      {
        // Any failure is logged and reported as false instead of propagating to the caller.
        TabPanelUtilities.DumpException(ex);
        return false;
      }
    }

    /// <summary>
    /// Adds one saved item at the end, choosing the new RUI toolbar path, the older
    /// ToolBarFileController path, or the panel path; missing files or toolbars are skipped without
    /// error.
    /// </summary>
    private void AddItemToCollection(TabPanelCollection collection, WindowLayoutFileTabCollection.Item item)
    {
      if (item.IsToolBar)
      {
        if (ToolbarSettings.UseNewToolbars)
        {
          // Skipped when the toolbar id is already in the collection, so a repeated toolbar in the
          // saved list is added once.
          if (collection.ContainsItemId(item.ToolBarId))
          {
            return;
          }
          RuiIo.RuiFile f = RuiIo.RuiFile.GetOpenFile(item.ToolBarFileId);
          if (f == null)
          {
            return;
          }

          // For a file whose source is the default value, the assembled UI is loaded from the UI
          // folder under the data folder. Every default RUI file is then pointed at default.rui
          // there, before the cache lookup below.
          if (f.FileSource != RuiFileSource.File && f.FileSource == default(RuiFileSource))
          {
            var path = ApplicationSettings.FileSettings.GetDataFolder(true);
            string fileForWrite = System.IO.Path.Combine(path, "UI");
            AssembledSerialization.LoadFromFolder(fileForWrite);

            foreach (var toolbarFile in RuiCache.GlobalInstance.Files)
            {
              if (toolbarFile.DefaultRui == true)
              {
                toolbarFile.FilePath = System.IO.Path.Combine(ApplicationSettings.FileSettings.GetDataFolder(true), "UI", "default.rui");
              }
            }
            
          }
          if (!RuiCache.GlobalInstance.TryGetRuiFile(item.ToolBarFileId, out var file))
          {
            return;
          }
          try
          {
            var toolbar = file.Toolbars.Where(c => c.Id == item.ToolBarId).FirstOrDefault();

            // A toolbar no longer in its file is removed from the collection under both its
            // toolbar id and its item id.
            if (toolbar == null)
            {
              collection.RemoveTabPanel(item.ToolBarId, true, true);
              collection.RemoveTabPanel(item.Id, true, true);
              return;
            }
            var barItem = new NewToolBarTabPanelCollectionItem(collection, toolbar, item.SideBarFileId, item.SideBarId, item.SideBarCollectionId, false);
            collection.AddItem(barItem);

          }
          catch { }
        }

        if (!ToolbarSettings.UseNewToolbars)
        {
          var fileController = ToolBarFileController.FromFileId(item.ToolBarFileId);
          if (fileController != null)
          {
            var tb = fileController.ToolBars.GetItem(item.ToolBarId);
            if (tb != null)
            {
              collection.AddToolBar(tb, item.SideBarFileId, item.SideBarId, item.SideBarCollectionId, false);
            }
          }
        }
      }
      else
      {
        var plugInId = item.PlugInId;
        if (!plugInId.IsEmpty()
          && UnsafeNativeMethods.CRhinoApp_IsRhinoUUID(plugInId) == 0
          && PlugIn.GetLoadedPlugIn(plugInId) == null
          )
        {
          PlugIn.LoadPlugIn(plugInId);
        }

        collection.AddTabPanel(item.Id);
      }
    }

    /// <summary>
    /// Returns false when nothing should be created and true when an existing dock bar for this id
    /// already covers it. It returns null when the caller must create the dock bar from coll. coll
    /// is set as soon as the collection is built, so it is also set when an empty collection then
    /// yields false.
    /// </summary>
    internal bool? CreateCollection(RhinoDoc doc, bool importing, TabPanelDockBar bar, out TabPanelCollection coll)
    {
      coll = null;

      // Unmanaged bars other than the Mac command prompt are driven through their existing bar: a
      // visible docked bar is hidden, and a visible floating bar is shown.
      if (Unmanaged && Id != PanelIds.MacCommandPrompt)
      {
        if (bar != null && bar.Visible(doc) && bar.DockLocation(doc) != ControlBarDockLocation.Floating)
        {
          bar.Show(doc, false);
        }

        bool allowed = true;
        // On macOS, a non-analysis, non-core panel with a known definition becomes a one-item tab
        // list holding just that panel, and building goes on. Any other unmanaged bar stops with
        // false.
        if (HostUtils.RunningOnOSX && !TabPanelUtilities.IsAnalysisOrCorePanelId(Id))
        {
          var pd = PanelSystem.Definition(Id);
          var td = pd == null ? TabPanels.Definition(Id) : null;
          if (pd != null || td != null)
          {
            TabCollection = new WindowLayoutFileTabCollection
            {
              CanBeEmpty = false,
              DisplayStyleFromParent = true,
            };
            TabCollection.Name.Text = pd?.LocalCaption ?? td?.LocalCaption;
            var item = new WindowLayoutFileTabCollection.Item
            {
              IsToolBar = false,
              Id = Id,
              EnglishCaption = pd?.EnglishCaption ?? td?.EnglishCaption,
              LocalCaption = pd?.LocalCaption ?? td?.LocalCaption,
            };
            TabCollection.Items.Add(item);
            allowed = false;
          }
        }

        if (bar != null && bar.Visible(doc) && bar.DockLocation(doc) == ControlBarDockLocation.Floating)
        {
          // Show floating panel
          bar.Show(doc, true);
        }

        if (allowed)
          return false;
      }

      // An existing dock bar with this id means there is nothing to build, and the public overload
      // returns true.
      if (bar != null)
        return true;

      if (TabCollection == null)
      {
        // The Mac sidebar is the only bar built without a saved tab list; it gets an empty sidebar
        // collection.
        if (Id == PanelIds.MacSidebar)
        {
          TabCollection = new WindowLayoutFileTabCollection { CollectionType = TabPanelCollectionType.SideBar };
        }
        else
        {
          return false;
        }
      }

      // The torn-off state is kept only when not importing. A null doc gives runtime serial number
      // 0.
      var collection = new TabPanelCollection(doc?.RuntimeSerialNumber ?? 0, TabCollection.CollectionType)
      {
        CanBeEmpty = TabCollection.CanBeEmpty,
        TornOff = !importing && TabCollection.TornOff,
        DockBarId = Id,
        DisplayStyleFromParent = TabCollection.DisplayStyleFromParent,
        SourceToolBarGroupFile = SourceGroupFileId,
        SourceToolBarGroup = SourceGroupId,
      };
      coll = collection;
      collection.SetDisplayStyle(TabCollection.DisplayStyle);
      if (TabCollection.RemovedItems.Count > 0)
      {
        collection.OnRemovedItemsRead(TabCollection.RemovedItems);
      }
      collection.NameText.CopyFrom(TabCollection.Name);
      var state = collection.State(doc);
      state.DockLocation = Placement.DockLocation;
      // This selection is provisional and is set again at the end, once the final item list is
      // known.
      state.SelectedItemId = TabCollection.SelectedItemId;
      foreach (var item in TabCollection.Items)
      {
        AddItemToCollection(collection, item);
      }

      // StoreTabPanelSettings writes only toolbar ids in this collection
      // To place an entire toolbar group, RUI itself should have 'RuiToolBarGroup'
      var group = RuiIo.RuiFile.GetOpenFile(collection.SourceToolBarGroupFile)?.ToolBarGroups.GetItem(collection.SourceToolBarGroup);
      // When the collection names a toolbar group in an open RUI file, each toolbar of that group
      // that is neither present nor recorded as removed is added from the matching
      // ToolBarFileController.
      if (group != null)
      {
        var fileController = ToolBarFileController.FromFileId(collection.SourceToolBarGroupFile);
        if (fileController != null)
        {
          void AddToolBar(Guid id, RuiToolBarGroupItem item)
          {
            if (collection.ToolBarItemFromId(collection.SourceToolBarGroupFile, item.ToolBarId) != null)
              return;
            if (collection.WasToolBarRemoved(collection.SourceToolBarGroupFile, item.ToolBarId))
              return;

            var tb = fileController.ToolBars.GetItem(item.ToolBarId);
            if (tb != null)
            {
              collection.AddToolBar(tb, collection.SourceToolBarGroupFile, item.SideBarId, Guid.Empty, false);
            }
          }

          group.Iterate(AddToolBar);
        }
      }

      // With the older toolbars, items of the same dock bar in the default window layout are
      // merged in, skipping those already present or recorded as removed. Panel items with an
      // empty id are never treated as present and go straight to the removed check.
      if (!ToolbarSettings.UseNewToolbars)
      {
        // Until 3.10, just adding group id to tabpanelcollection doesn't load the entire group toolbar
        // This still cannot place a sidebar not in a group
        var file = WindowLayouts.Default.File;
        if (file != null)
        {
          var windowLayoutFileDockBar = file.DockBars.FirstOrDefault(i => i.Item1 == collection.DockBarId)?.Item2;
          if (windowLayoutFileDockBar?.TabCollection != null)
          {
            foreach (var item in windowLayoutFileDockBar.TabCollection.Items)
            {
              if (item.IsToolBar)
              {
                if (collection.ToolBarItemFromId(item.ToolBarFileId, item.ToolBarId) != null)
                  continue;
              }
              else
              {
                if (!item.Id.IsEmpty() && collection.ContainsItemId(item.Id))
                  continue;
              }

              if (item.IsToolBar
                ? collection.WasToolBarRemoved(item.ToolBarFileId, item.ToolBarId)
                : collection.WasPanelRemoved(item.Id)
              )
              {
                continue;
              }

              AddItemToCollection(collection, item);
            }
          }
        }
      }

      // An empty collection that may not be empty yields false, with coll still set.
      if (collection.Items.Count < 1 && !collection.CanBeEmpty)
        return false;

      // If the saved selection is not among the final items, the first item is selected instead,
      // or Guid.Empty when there are no items, which the check above allows only with CanBeEmpty.
      var check = collection.Items.FirstOrDefault(i => i.Id == TabCollection.SelectedItemId);
      if (check == null)
      {
        state.SelectedItemId = collection.Items.Count > 0 ? collection.Items[0].Id : Guid.Empty;
      }
      else
      {
        state.SelectedItemId = TabCollection.SelectedItemId;
      }
      return null;
    }

    internal void ClearTabCollection()
    {
      TabCollection = null;
    }

    /// <summary>
    /// Adds a panel item, first creating an empty tab list if none was read.
    /// </summary>
    internal void AddTabItem(Guid panelId)
    {
      if (TabCollection == null)
        TabCollection = new WindowLayoutFileTabCollection();
      TabCollection.Items.Add(new WindowLayoutFileTabCollection.Item { IsToolBar = false, Id = panelId });
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// A bar counts as valid only with a non-empty id and a placement that has been read.
    /// </summary>
    public bool Isvalid => !Id.IsEmpty() && Placement != null;

    /// <summary>
    /// When set, CreateCollection works through the existing dock bar and, apart from the macOS
    /// single-panel case, creates nothing.
    /// </summary>
    public bool Unmanaged { get; set; }
    #endregion

    #region Private Properties

    internal TabPanelDockBarPlacement Placement { get; private set; }

    static Guid[] _excludeOsDockBarIds;

    internal WindowLayoutFileTabCollection TabCollection { get; private set; }

    #endregion
  }
}
