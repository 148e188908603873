/*
 * Rebuilds one dock bar from a saved window-layout file. ReadPlacement and ReadTabCollection fill
 * Placement and TabCollection from XML, and CreateCollection later turns that data into a live
 * TabPanelCollection and dock bar for a document. The three-argument CreateCollection builds and
 * merges the collection and returns null when the caller should go on to create the bar. The
 * two-argument overload handles OS exclusion and the actual creation. AddMissing instead merges
 * the saved items into a collection that already exists, and the OS exclusion list is a static
 * shared by every instance and filled on first use.
 */
using Rhino;
using Rhino.PlugIns;
using Rhino.Runtime;
using Rhino.UI.Internal.RuiIo;
using System;
using Rhino.UI;

using System.Linq;
using System.Xml;

namespace Rhino.UI.Internal.TabPanels
{
  class PlacementFileDockBar
  {
    /// <summary>
    /// Dock bar ids to skip on the running OS. It stays null until ExcludeThisDockBarOnRuningOS
    /// first fills it, and it is left null while the Eto command UI is in use.
    /// </summary>
    static Guid[] _excludeOsDockBarIds;
    public Guid Id { get; set; } = Guid.Empty;
    public Guid SourceGroupFileId { get; set; } = Guid.Empty;
    public Guid SourceGroupId { get; set; } = Guid.Empty;
    public PlacementFileDockBar(PlacementFile file) => File = file;
    public PlacementFile File { get; }

    /// <summary>
    /// Creates Placement on the first call and reuses it afterwards, so repeated placement reads
    /// update one object.
    /// </summary>
    public bool ReadPlacement(XmlReader reader) => (Placement ?? (Placement = new TabPanelDockBarPlacement())).ReadPlacement(reader);
    internal void ReadTabCollection(XmlReader reader) => TabCollection = PlacementFileTabCollection.Read(reader);

    /// <summary>
    /// Adds the file's tabs that the live collection lacks, in file order. With forceToAdd, every
    /// item that can be resolved is added even if already present. Returns false for a null
    /// collection or when nothing was added, and true when there is no saved tab list.
    /// </summary>
    public bool AddMissing(TabPanelCollection collection, bool forceToAdd)
    {
      if (collection == null)
        return false;

      if(TabCollection?.Items == null)
        return true;

      int added = 0;
      int tabindex = 0;
      // tabindex counts every saved item, added or not, so each addition lands at its position in
      // the file. For items A (present) and B (missing), A is skipped with tabindex becoming 1,
      // and B is inserted at 1.
      foreach(var item in TabCollection.Items)
      {
        if(item.IsToolBar)
        {
          if(!forceToAdd && collection.ToolBarItemFromId(item.ToolBarFile, item.ToolBarId) != null)
          {
            // The continue skips the increment at the end of the loop, so it is done here.
            ++tabindex;
            continue;
          }

          // A missing toolbar file or toolbar leaves that position unfilled but still counted.
          var toolBar = ToolBarFileController.FromFileId(item.ToolBarFile)?.ToolBars.GetItem(item.ToolBarId);
          if(toolBar == null)
          {
            ++tabindex;
            continue;
          }

          ++added;
          collection.AddToolBar(toolBar, item.SideBarFileId, item.SideBarId, item.SideBarCollectionId, tabindex);
        }
        else if(forceToAdd || !collection.ContainsItemId(item.Id))
        {
          // A panel owned by a plug-in that is not a Rhino id and is not yet loaded gets its
          // plug-in loaded before the panel is added.
          if(!item.PlugInId.IsEmpty() && UnsafeNativeMethods.CRhinoApp_IsRhinoUUID(item.PlugInId) == 0 && PlugIn.GetLoadedPlugIn(item.PlugInId) == null)
            PlugIn.LoadPlugIn(item.PlugInId);
          if(collection.AddTabPanel(item.Id, tabindex))
            ++added;
        }
        ++tabindex;
      }
      return added > 0;
    }
    /// <summary>
    /// The exclusion list is cached statically on the first call. The Mac command prompt is also
    /// excluded whenever the general setting to use the command options dialog is on, and that
    /// setting is checked fresh on each call.
    /// </summary>
    internal bool ExcludeThisDockBarOnRuningOS
    {
      //do not create mac command propmt or default mac sidebar docbar if not using eto command proompt and in OSX, Mac or Windows OS does not create these docb bars
      get
      {
        if (_excludeOsDockBarIds == null)
        {
          // On macOS this excludes the command panel and the default sidebar; elsewhere it
          // excludes the Mac command prompt.
          if (!CommandPanels.UseEtoCommandUI)
            _excludeOsDockBarIds = HostUtils.RunningOnOSX ? new Guid[] { PanelIds.Command, RuiDefaultRui.SidebarId } : new Guid[] { PanelIds.MacCommandPrompt };
        }
        if (_excludeOsDockBarIds != null && _excludeOsDockBarIds.Contains(Id))
          return true;

        if (Id == PanelIds.MacCommandPrompt && UnsafeNativeMethods.MRAppGeneralSettings_useCommandOptionsDialog())
          return true;

        return false;
      }
    }
    /// <summary>
    /// Returns true when the bar already exists or was created. Returns false when the bar is
    /// excluded or rejected, or when an exception is thrown; exceptions are logged, not rethrown.
    /// </summary>
    public bool CreateCollection(RhinoDoc doc, bool importing)
    {
      try
      {
        if (ExcludeThisDockBarOnRuningOS)
          return false;

        // When the file has more than three dock sites, a visible docked bar is created hidden.
        // The saved Visible flag is restored right after creation, so the stored placement keeps
        // its value.
        bool hasMultipleSitesInFile = File.DockSites.Count > 3;

        var bar = TabPanelDockBars.FromDockBarId(Id);
        // A non-null result means no new bar is needed or allowed; null means collection holds a
        // built collection ready to create.
        var createResult = CreateCollection(doc, importing, bar, out TabPanelCollection collection);
        if (createResult != null)
          return createResult.Value;

        var isVisible = Placement.Visible;
        if (hasMultipleSitesInFile && Placement.Visible && Placement.DockLocation != ControlBarDockLocation.Floating)
          Placement.Visible = false;

        TabPanelDockBars.Create(collection, Placement);
        Placement.Visible = isVisible;

        return true;

      }
      catch(Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
      return false;
    }
    /// <summary>
    /// Builds the live collection for this saved bar. Returns true when the dock bar already
    /// exists, and false when nothing should be created (the bar stays unmanaged, has no tab list,
    /// or ends up empty while it may not be). Returns null after coll has been filled for the
    /// caller to create.
    /// </summary>
    internal bool? CreateCollection(RhinoDoc doc, bool importing, TabPanelDockBar bar, out TabPanelCollection coll)
    {
      void AddItemToCollection(TabPanelCollection c, PlacementFileTabCollection.Item item)
      {
        if(item.IsToolBar)
        {
          var tbf = ToolBarFileController.FromFileId(item.ToolBarFile);
          if(tbf != null)
          {
            var tb = tbf.ToolBars.GetItem(item.ToolBarId);
            if(tb != null)
              c.AddToolBar(tb, item.SideBarFileId, item.SideBarId, item.SideBarCollectionId);
          }
        }
        else
        {
          if (!item.PlugInId.IsEmpty() && UnsafeNativeMethods.CRhinoApp_IsRhinoUUID(item.PlugInId) == 0 && PlugIn.GetLoadedPlugIn(item.PlugInId) == null)
            PlugIn.LoadPlugIn(item.PlugInId);
          c.AddTabPanel(item.Id);
        }
      }
      coll = null;
      // An unmanaged bar other than the Mac command prompt is hidden while docked, may be
      // converted on macOS, and is then shown again if it was floating.
      if(this.Unmanaged && this.Id != PanelIds.MacCommandPrompt)
      {
        if (bar != null)
        {
          if (bar.Visible(doc) && bar.DockLocation(doc) != ControlBarDockLocation.Floating)
            bar.Show(doc, false);
        }
        bool canBecomeUnmanaged = true;
        // Only applies on macOS to a panel that is neither analysis nor core but has a UI or tab
        // panel definition. Clearing canBecomeUnmanaged lets it continue as a managed one-tab
        // collection carrying its own id and captions.
        if (HostUtils.RunningOnOSX && !TabPanelUtilities.IsAnalysisOrCorePanelId(this.Id))
        {
          var uiDef = PanelSystem.Definition(this.Id);
          var tabpanelDef = uiDef == null ? TabPanels.Definition(Id) : null;
          if (uiDef != null || tabpanelDef != null)
          {
            // Convert to tabpanelcollection and then create as a single tab
            this.TabCollection = new PlacementFileTabCollection();
            this.TabCollection.CanBeEmpty = false;
            this.TabCollection.DisplayStyleFromParent = true;
            this.TabCollection.Name.Text = uiDef?.LocalCaption ?? tabpanelDef?.LocalCaption;

            var item = new PlacementFileTabCollection.Item();
            item.IsToolBar = false;
            item.Id = this.Id;
            item.EnglishCaption = uiDef?.EnglishCaption ?? tabpanelDef?.EnglishCaption;
            item.LocalCaption = uiDef?.LocalCaption ?? tabpanelDef?.LocalCaption;
            this.TabCollection.Items.Enqueue(item);
            canBecomeUnmanaged = false;
          }
        }
        if (bar != null)
        {
          if (bar.Visible(doc) && bar.DockLocation(doc) == ControlBarDockLocation.Floating)
            bar.Show(doc, true);
        }
        if (canBecomeUnmanaged)
          return false;
      }
      // An existing bar needs nothing built.
      if (bar != null)
        return true;

      if (this.TabCollection == null)
      {
        // Without a saved tab list, only the default sidebar (Eto command UI) or the Mac command
        // prompt (otherwise) gets an empty one; any other bar is not created.
        if (this.Id == (CommandPanels.UseEtoCommandUI ? RuiDefaultRui.SidebarId : PanelIds.MacCommandPrompt))
          TabCollection = new PlacementFileTabCollection();
        else
          return false;
      }
      // A null doc gives serial number 0, and importing always clears TornOff.
      var tabbedColl = new TabPanelCollection(doc?.RuntimeSerialNumber ?? 0, TabCollection.CollectionType)
      {
        CanBeEmpty = TabCollection.CanBeEmpty,
        TornOff = importing ? false : TabCollection.TornOff,
        DockBarId = this.Id,
        DisplayStyleFromParent = TabCollection.DisplayStyleFromParent,
        SourceToolBarGroupFile = this.SourceGroupFileId,
        SourceToolBarGroup = this.SourceGroupId
      };
      coll = tabbedColl;
      var collection = tabbedColl;
      collection.SetDisplayStyle(TabCollection.DisplayStyle);
      // Removed items are registered before any items are added, ahead of the WasToolBarRemoved
      // and WasPanelRemoved checks below.
      if(TabCollection.RemovedItems.Count > 0)
        collection.OnRemovedItemsRead(TabCollection.RemovedItems);
      collection.NameText.CopyFrom(TabCollection.Name);

      var state = collection.State(doc);
      state.DockLocation = Placement.DockLocation;
      state.SelectedItemId = TabCollection.SelectedItemId;

      foreach(var item in TabCollection.Items)
        AddItemToCollection(collection, item);

      // Toolbars of the source toolbar group that are neither present nor removed are appended
      // with an empty sidebar collection id.
      var tbg = RuiFile.GetOpenFile(collection.SourceToolBarGroupFile)?.ToolBarGroups.GetItem(collection.SourceToolBarGroup);
      if(tbg != null)
      {
        var fileController = ToolBarFileController.FromFileId(collection.SourceToolBarGroupFile);
        if(fileController != null)
        {
          tbg.Iterate((id, item) =>
          {
            if(collection.ToolBarItemFromId(collection.SourceToolBarGroupFile, item.ToolBarId) != null)
              return;
            if(collection.WasToolBarRemoved(collection.SourceToolBarGroupFile, item.ToolBarId))
              return;
            var tb = fileController.ToolBars.GetItem(item.ToolBarId);
            if(tb != null)
              collection.AddToolBar(tb, collection.SourceToolBarGroupFile, item.SideBarId, Guid.Empty);
          });
        }
      }

      var defFile = WindowLayouts.Default.File;
      if(defFile != null)
      {
        // if Default file has this collection take any webtab panels from that so the user always has them even if the saved file is old
        var db = defFile.DockBars.FirstOrDefault(d => d.Item1 == collection.DockBarId)?.Item2;
        if(db?.TabCollection != null)
        {
          foreach(var item in db.TabCollection.Items)
          {
            if (item.IsToolBar && collection.ToolBarItemFromId(item.ToolBarFile, item.ToolBarId) != null)
              continue;
            if (!item.IsToolBar && !item.Id.IsEmpty() && collection.ContainsItemId(item.Id))
              continue;

            // don't add a tab that was explicitly removed by the user if it still exists in the default file
            bool removed = item.IsToolBar ? collection.WasToolBarRemoved(item.ToolBarFile, item.ToolBarId) : collection.WasPanelRemoved(item.Id);
            if (!removed)
              AddItemToCollection(collection, item);
          }
        }
      }
      // A collection that ended up empty is rejected unless it may be empty.
      if(collection.Items.Count < 1 && !collection.CanBeEmpty)
        return false;

      // A saved selection that is not among the final items falls back to the first item, or to
      // Guid.Empty when there are none. For example, a saved id whose tab was not added selects
      // tab 0.
      if(collection.Items.FirstOrDefault(i => i.Id == TabCollection.SelectedItemId) == null)
        state.SelectedItemId = collection.Items.Count > 0 ? collection.Items[0].Id : Guid.Empty;
      else
        state.SelectedItemId = TabCollection.SelectedItemId;
      // Null tells the caller to create the dock bar from coll.
      return null;
    }
    /// <summary>
    /// Valid once an id is set and a placement has been read.
    /// </summary>
    public bool Isvalid => !Id.IsEmpty() && Placement != null;
    public bool Unmanaged { get; set; }
    internal TabPanelDockBarPlacement Placement { get; private set; }
    internal PlacementFileTabCollection TabCollection { get; private set; }
  }
}
