/*
 * Keeps two in-memory models of toolbar files in step: the RuiCache model (RuiFile, NewToolBar,
 * NewToolbarGroup) and the RuiIo records with their ToolBarFileController wrappers, and drives the
 * TabPanelCollections that put them on screen. SyncToolbars diffs files by lower-cased path, then
 * per file diffs toolbars and groups by id and copies names, icons and display styles from the new
 * model into the records. Show, hide and visibility queries walk every collection through
 * TabPanelCollections.Iterate and match one by its items, file ids and per-document state; hiding
 * disposes a collection, showing builds a new one and floats or docks it. The path-keyed FileNames
 * dictionary links the two models, so AddRuiFile must register a file before the per-file sync can
 * find its record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Newtonsoft.Json;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanelForms;

namespace Rhino.UI.Internal.TabPanels
{
  internal static class OldCodeExtensions
  {
    /// <summary>
    /// Settings key for the JSON group-container snapshot kept under each file's own settings
    /// child; SaveSnapshot also hides it from the settings user interface.
    /// </summary>
    private const string SnapshotKey = "Snapshot";

    /// <summary>
    /// Keys are lower-cased paths so the diff against GetOldRuis compares paths without regard to
    /// case; ToDictionary throws if two cached files differ only in case.
    /// </summary>
    private static Dictionary<string, RuiFile> GetNewRuis()
    {
      return RuiCache.GlobalInstance.Files
        .ToDictionary(f => f.FilePath.ToLowerInvariant(), f => f);
    }
    
    /// <summary>
    /// OpenFiles is keyed by record id (AddRuiFile stores it that way), so it is re-keyed here by
    /// lower-cased Source path to line up with GetNewRuis.
    /// </summary>
    private static Dictionary<string, RuiIo.RuiFile> GetOldRuis()
    {
      return RuiIo.RuiFile.OpenFiles
        .ToDictionary(f => f.Value.Source.ToLowerInvariant(), f => f.Value);
    }

    /// <summary>
    /// Looks the record up in FileNames under the lower-cased path, the same key AddRuiFile writes;
    /// a stored null counts as not found. A null filePath throws at ToLowerInvariant.
    /// </summary>
    public static bool TryGetOldRuiByPath(string filePath, out RuiIo.RuiFile oldRuiFile)
    {
      if (RuiIo.RuiFile.FileNames.TryGetValue(filePath.ToLowerInvariant(), out var r) &&
          r != null)
      {
        oldRuiFile = r;
        return true;
      }
      
      oldRuiFile = null;
      return false;
    }
    
    /// <summary>
    /// Paths the diff reports to add are resolved back to cached files and registered; paths to
    /// remove are unlinked from the old model along with their panels. Settings are saved only when
    /// the file set changed.
    /// </summary>
    public static void SyncToolbars(uint docSerialNumber)
    {
      var diff = DictionaryDiffer.Diff(GetNewRuis(), GetOldRuis());

      if (diff.Some)
      {
        foreach (var addPath in diff.ToAdd)
        {
          // Diff keys are lower-cased, so the match against the original path ignores case; a miss
          // yields null, which AddRuiFile rejects with false.
          AddRuiFile(RuiCache.GlobalInstance.Files.FirstOrDefault(f=> string.Equals(f.FilePath, addPath, StringComparison.OrdinalIgnoreCase)));
        }

        foreach (var removePath in diff.ToRemove)
        {
          DeleteRuiFile(removePath);
        }

        RuiCache.UpdateSettings(RuiCache.GlobalInstance);
      }

      // Every cached file is synced even when no file was added or removed, so edits inside a file
      // still reach its record.
      foreach (var file in RuiCache.GlobalInstance.Files)
      {
        SyncRuiFile(file);
      }
      
      TabPanelCollections.RefreshSideBar(docSerialNumber);
    }

    /// <summary>
    /// An unknown path is a no-op.
    /// </summary>
    public static void DeleteRuiFile(string filePath)
    {
      if (!TryGetOldRuiByPath(filePath, out var oldFile))
        return;
      
      DeleteRuiFile(oldFile);
    }

    /// <summary>
    /// Strips every toolbar item of this file from all collections except sidebars and dock bars,
    /// then unlinks the controller and the record. The controller is looked up by Source path
    /// before anything is unlinked.
    /// </summary>
    private static void DeleteRuiFile(RuiIo.RuiFile oldFile)
    {
      var rui = ToolBarFileController.FromFileName(oldFile.Source);
      
      TabPanelCollections.Iterate((sn, tpc) =>
      {
        if (Ignore(tpc)) return;
        
        foreach (var item in tpc.Items.ToArray()) //Copy since RemoveTabPanel(...) also modifies Items
        {
          if (!(item is IToolBarTabPanelCollectionItem toolBarItem)) continue;
          // Items are matched by the record id, which AddRuiFile sets equal to the new file's id.
          if(toolBarItem.FileId != oldFile.Id) continue;
					
          tpc.RemoveTabPanel(toolBarItem.ToolBarId, true);
        }
        // A collection left with no items is disposed instead of kept.
        if (tpc.Count == 0)
          tpc.Dispose();
      });

      ToolBarFileController.UnlinkFile(rui);
      RuiIo.RuiFile.UnlinkFile(oldFile);
    }
    
    /// <summary>
    /// Structure comes before properties, and toolbars before groups: AddToolbarGroup only links
    /// member toolbars that already have a record, so a group added alongside its toolbars finds
    /// them. The property passes then cover items that existed in both models.
    /// </summary>
    public static void SyncRuiFile(RuiFile ruiFile, RuiIo.RuiFile oldFile)
    {
      SyncToolbars(ruiFile, oldFile);
      SyncToolbarGroups(ruiFile, oldFile);
      
      SyncToolbarProperties(ruiFile, oldFile);
      SyncToolbarGroupProperties(ruiFile, oldFile);
    }
    
    /// <summary>
    /// Files with no registered record are skipped; AddRuiFile is the path that registers one.
    /// </summary>
    public static void SyncRuiFile(RuiFile ruiFile)
    {
      if (!TryGetOldRuiByPath(ruiFile.FilePath, out var oldFile))
        return; 
      
      SyncRuiFile(ruiFile, oldFile);
    }

    /// <summary>
    /// For each toolbar present in both models by id, the localized name is copied into the record
    /// and, if the alias resolves, into the controller's toolbar; every showing item is asked to
    /// refresh its sidebar, and the display style is copied. Duplicate ids in either list make
    /// ToDictionary throw.
    /// </summary>
    private static void SyncToolbarProperties(RuiFile ruiFile, RuiIo.RuiFile oldFile)
    {
      var newRuis = ruiFile.Toolbars.ToDictionary(t => t.Id, t => t);
      var oldRuis = oldFile.ToolBars.ToDictionary(f => f.Id, f => f);

      var controller = ToolBarFileController.FromFileAlias(oldFile.Alias);
      
      foreach (var toolbar in newRuis.Values)
      {
        // Toolbars only in the new model are skipped here; SyncToolbars has already added them.
        if (!oldRuis.TryGetValue(toolbar.Id, out var oldToolbar) || oldToolbar == null) continue;

        var controllerToolbar = controller?.ToolBars.GetItem(toolbar.Id);
        
        ConvertToOld(toolbar.Name, oldToolbar.Text);

        if (controllerToolbar != null)
          ConvertToOld(toolbar.Name, controllerToolbar.Text);

        // One full pass over all collections per toolbar, so the cost grows with toolbars times
        // collections.
        TabPanelCollections.Iterate((sn, tpc) =>
        {
          if (!(tpc.ItemFromId(toolbar.Id) is NewToolBarTabPanelCollectionItem item)) return;

          item.SyncSidebar();
        });
        
        // The enum is cast by numeric value, so both enums must share the same numbers for each
        // style.
        oldToolbar.ItemDisplayStyle =
          (RuiIo.ItemDisplayStyle)toolbar.ItemDisplayStyle;
      }
    }
    
    /// <summary>
    /// Ids the diff reports to add are created from the file's NewToolBar child, skipped when no
    /// such child exists; ids to remove are removed from the file and then cleared from panels,
    /// record and controller by DeleteToolbar.
    /// </summary>
    private static void SyncToolbars(RuiFile ruiFile, RuiIo.RuiFile oldFile)
    {
      var newRuis = ruiFile.Toolbars.ToDictionary(t => t.Id, t => t);
      var oldRuis = oldFile.ToolBars.ToDictionary(f => f.Id, f => f);

      var diff = DictionaryDiffer.Diff(newRuis, oldRuis);

      if (diff.None) return;

      foreach (var id in diff.ToAdd)
      {
        if (!ruiFile.TryGetChild(id, out NewToolBar newRuiData)) continue;
        
        AddToolbar(newRuiData, ruiFile, oldFile);
      }

      foreach (var id in diff.ToRemove)
      {
        ruiFile.TryRemove(id);
        
        DeleteToolbar(id, ruiFile);
      }
    }
    
    /// <summary>
    /// Groups only get records added or removed; no panels are touched here, unlike the toolbar
    /// pass.
    /// </summary>
    private static void SyncToolbarGroups(RuiFile ruiFile, RuiIo.RuiFile oldFile)
    {
      var newRuis = ruiFile.Groups.ToDictionary(t => t.Id, t => t);
      var oldRuis = oldFile.ToolBarGroups.ToDictionary(f => f.Id, f => f);

      var diff = DictionaryDiffer.Diff(newRuis, oldRuis);

      if (diff.None) return;

      foreach (var id in diff.ToAdd)
      {
        if (!ruiFile.TryGetChild(id, out NewToolbarGroup newGroup)) continue;
        
        AddToolbarGroup(newGroup, oldFile);
      }

      foreach (var id in diff.ToRemove)
      {
        oldFile.ToolBarGroups.RemoveItem(id);
      }
    }

    /// <summary>
    /// Builds a record with the group's id and name, holding one item per member toolbar that
    /// already has a record. Each item gets a fresh Guid and the toolbar record's current
    /// Text.Text; members without a record are silently left out.
    /// </summary>
    private static RuiIo.RuiToolBarGroup AddToolbarGroup(NewToolbarGroup group, RuiIo.RuiFile oldFile)
    {
      var oldToolbarGroup = new RuiIo.RuiToolBarGroup(oldFile, group.Id);
      
      ConvertToOld(group.Name, oldToolbarGroup.Text);

      foreach (var toolbar in group.Toolbars)
      {
        var oldToolbar = oldFile.ToolBars.GetItem(toolbar.Id);

        if (oldToolbar != null)
        {
          var groupItem = new RuiIo.RuiToolBarGroupItem(oldToolbarGroup, Guid.NewGuid(), oldToolbar.Text.Text, oldToolbar.Id, Guid.Empty);
          oldToolbarGroup.AddItem(groupItem.Id, groupItem);
        }
      }
      
      oldFile.ToolBarGroups.AddItem(oldToolbarGroup);
      return oldToolbarGroup;
    }

    /// <summary>
    /// Only group names are copied; membership changes are not applied to existing group records
    /// here.
    /// </summary>
    private static void SyncToolbarGroupProperties(RuiFile ruiFile, RuiIo.RuiFile oldFile)
    {
      var newRuis = ruiFile.Groups.ToDictionary(t => t.Id, t => t);
      var oldRuis = oldFile.ToolBarGroups.ToDictionary(f => f.Id, f => f);
      
      foreach (var kvp in newRuis)
      {
        if (!oldRuis.TryGetValue(kvp.Key, out var oldRui) || oldRui == null) continue;

        ConvertToOld(kvp.Value.Name, oldRui.Text);
      }
    }
    
    /// <summary>
    /// Removes the toolbar's items from non-sidebar, non-dockbar collections, then from the record
    /// and its controller. An item whose FileId is empty is treated as belonging to this file; one
    /// tagged with another file's id is left alone even if it shows the same toolbar id.
    /// </summary>
    private static void DeleteToolbar(Guid toolbarId, RuiFile ruiFile)
    {
      TabPanelCollections.Iterate((sn, tpc) =>
      {
        if (!(tpc.ItemFromId(toolbarId) is NewToolBarTabPanelCollectionItem item)) return;

        if (item.FileId != Guid.Empty && item.FileId != ruiFile.Id) return;
        if (Ignore(tpc)) return;
        tpc.RemoveTabPanel(toolbarId, true, true);
        item.Dispose();
        if (tpc.Count == 0)
          tpc.Dispose();
      });
      
      // Panels are cleared even when no record exists; the record and controller steps are then
      // skipped.
      if (!TryGetOldRuiByPath(ruiFile.FilePath, out var oldRui))
        return;
      
      oldRui.ToolBars.RemoveItem(toolbarId);
      var rui = ToolBarFileController.FromFileAlias(oldRui.Alias);
      if (rui == null)
        return;
      
      rui.ToolBars.DeleteItem(toolbarId, false);
      // Marks the controller's file as modified after the delete.
      rui.Modified = true;
    }

    private static bool TryGetRuiFile(RuiFile file, out RuiIo.RuiFile oldRuiFile)
    {
      return TryGetOldRuiByPath(file.FilePath, out oldRuiFile);
    }

    /// <summary>
    /// When no controller exists for the path, AddRuiFile registers the file (reading it from disk
    /// or creating an empty record) and the lookup is retried; false only if it still fails.
    /// </summary>
    private static bool TryGetRuiFileController(RuiFile file, out ToolBarFileController controller)
    {
      controller = ToolBarFileController.FromFileName(file.FilePath);

      if (controller == null)
      {
        AddRuiFile(file);
        controller = ToolBarFileController.FromFileName(file.FilePath);
      }

      return controller != null;
    }
    
    /// <summary>
    /// Reuses the record's toolbar with this id or builds a new RuiToolBar for it, which is not
    /// added to rui.ToolBars here. Bitmap id and name go to that toolbar and to the controller's
    /// toolbar when one exists; false only when the file has no record.
    /// </summary>
    private static bool TryConvert(NewToolBar newToolBar, RuiFile ruiFile, out RuiIo.RuiToolBar toolbar)
    {
      toolbar = null;
      
      if (!TryGetRuiFile(ruiFile, out var rui)) return false;

      toolbar = rui.ToolBars.GetItem(newToolBar.Id) ?? new RuiIo.RuiToolBar(rui, newToolBar.Id);

      toolbar.BitmapId = newToolBar.Icon.Id;
      ConvertToOld(newToolBar.Name, toolbar.Text);

      var controller = ToolBarFileController.FromFileAlias(rui.Alias)?.ToolBars.GetItem(newToolBar.Id);
      
      if (controller != null)
      {
        controller.BitmapId = newToolBar.Icon.Id;
        ConvertToOld(newToolBar.Name, controller.Text);
      }
      
      return true;
    }
    
    /// <summary>
    /// RuiText keys are integers cast straight to Locale; each locale is offered through
    /// TryAddLocale.
    /// </summary>
    private static void ConvertFromOld(RuiIo.RuiText oldText, LocaleText newText)
    {
      foreach(var entry in oldText.Strings)
      {
        var locale = (Locale) entry.Key;
        newText.TryAddLocale(locale, entry.Value);
      }
    }

    /// <summary>
    /// Overwrites only the locales the new text holds. Example: new text has locale A, old has A
    /// and B, so A is replaced and B keeps its old string.
    /// </summary>
    private static void ConvertToOld(LocaleText newText, RuiIo.RuiText oldText)
    {
      foreach(var entry in newText)
      {
        oldText.Strings[(int) entry.Key] = entry.Value;
      }
    }
    
    /// <summary>
    /// True when some collection shows exactly this toolbar, floating, for the document. Iterate
    /// cannot break early, so the flag skips the remaining matches once one is found.
    /// </summary>
    public static bool ToolbarIsVisible(uint docSerialNumber, NewToolBar toolBar)
    {
      var isVisible = false;
      
      if (toolBar == null) return false;

      TabPanelCollections.Iterate((sn, tpc) =>
      {
        if (isVisible) return;
        
        isVisible = CollectionMatchesToolbar(docSerialNumber, toolBar, tpc);
      });

      return isVisible;
    }
    
    /// <summary>
    /// Same early-stop pattern as ToolbarIsVisible, using the group match.
    /// </summary>
    public static bool ToolbarGroupIsVisible(uint docSerialNumber, NewToolbarGroup group)
    {
      var isVisible = false;
      
      if (group == null) return false;

      TabPanelCollections.Iterate((sn, tpc) =>
      {
        if (isVisible) return;
        
        isVisible = CollectionMatchesGroup(docSerialNumber, group, tpc);
      });

      return isVisible;
    }
    
    /// <summary>
    /// Unlike the visibility checks this ignores the document and the collection type: any
    /// collection holding an item of this file whose toolbar is in the group counts. The return
    /// inside the loop only ends the current collection; the flag skips the rest.
    /// </summary>
    public static bool AnyGroupToolbarIsShown(RuiFile file, NewToolbarGroup group)
    {
      var isShown = false;
      
      TabPanelCollections.Iterate((sn, tpc) =>
      {
        if (isShown) return;
        
        foreach (var item in tpc.Items.OfType<IToolBarTabPanelCollectionItem>())
        {
          if (item.FileId != file.Id) continue;
          if (!group.Contains(item.ToolBarId)) continue;
          
          isShown = true;
          return;
        }
      });

      return isShown;
    }
    
    /// <summary>
    /// Matches a one-item collection whose item is a NewToolBar item for this toolbar id from the
    /// toolbar's own parent file, and whose state for the document exists, is floating and has a
    /// DockBar. A docked single toolbar therefore does not match.
    /// </summary>
    private static bool CollectionMatchesToolbar(uint docSerialNumber, NewToolBar toolBar, TabPanelCollection collection)
    {
      if (collection.Items.Count != 1) return false;
      
      if (!collection.ContainsItemId(toolBar.Id)) return false;
      
      if (!toolBar.TryGetParent<RuiFile>(out var ruiFile)) return false;

      if (!(collection.FirstToolBar is NewToolBarTabPanelCollectionItem toolBarItem)) return false;
      if (toolBarItem.FileId != ruiFile.Id) return false;
      
      var container = collection.State(docSerialNumber);

      if (container == null) return false;
      if (!container.IsFloating) return false;
      if (container.DockBar == null) return false;

      return true;
    }
    
    /// <summary>
    /// Item count must equal the group's toolbar count and every item must be a NewToolBar item of
    /// a member toolbar from its parent file; order is not compared, so group [A, B] matches
    /// collection [B, A]. The state must have a DockBar and be visible, but need not be floating.
    /// </summary>
    public static bool CollectionMatchesGroup(uint docSerialNumber, NewToolbarGroup group , TabPanelCollection collection)
    {
      if (collection.Items.Count != group.Toolbars.Count) return false;

      foreach (var item in collection.Items)
      {
        if (item == null) return false;
        if (!(item is NewToolBarTabPanelCollectionItem toolBarItem)) return false;
        if (!toolBarItem.ToolBar.TryGetParent<RuiFile>(out var ruiFile)) return false;
        
        if (!(group.GetToolBar(toolBarItem.ToolBarId) is Some<NewToolBar> groupToolbar)) return false;

        if (groupToolbar.Value.Id != toolBarItem.ToolBar.Id) return false;
        if (toolBarItem.FileId != ruiFile.Id) return false;
      }

      var container = collection.State(docSerialNumber);
      if (container == null) return false;

      if (container.DockBar == null) return false;
      if (!container.IsVisible) return false;

      return true;
    }

    /// <summary>
    /// Like CollectionMatchesGroup but also accepts managed and unmanaged panels, matched by id
    /// through GetPanel; items of any other type pass without a check.
    /// </summary>
    private static bool CollectionMatchesContainer(uint docSerialNumber, ContainerData container, TabPanelCollection collection)
    {
      if (collection.Items.Count != container.Toolbars.Count) return false;

      foreach (var item in collection.Items)
      {
        if (item == null) return false;
        if (item is NewToolBarTabPanelCollectionItem toolBarItem)
        {
          if (!toolBarItem.ToolBar.TryGetParent<RuiFile>(out var ruiFile)) return false;
          if (!(container.GetToolBar(toolBarItem.ToolBarId) is Some<ReferencedToolbar> groupToolbar)) return false;
        
          if (groupToolbar.Value.Id != toolBarItem.ToolBarId) return false;
          if (toolBarItem.FileId != ruiFile.Id) return false;
        }
        else if (item is ManagedTabPanelCollectionItem panelItem)
        {
          if(!(container.GetPanel(panelItem.Id) is Some<ReferencedPanel>))
            return false;
        }
        else if (item is UnmanagedTabPanelCollectionItem unmanaged)
        {
          if(!(container.GetPanel(unmanaged.Id) is Some<ReferencedPanel>))
            return false;
        }
      }

      var panel = collection.State(docSerialNumber);
      if (panel == null) return false;

      if (panel.DockBar == null) return false;
      if (!panel.IsVisible) return false;

      return true;
    }
    
    /// <summary>
    /// Disposes every matching collection, not just the first, skipping sidebars and dock bars;
    /// true if at least one was disposed.
    /// </summary>
    public static bool HideToolbar(uint docSerialNumber, NewToolBar toolBar)
    {
      var hidToolbar = false;
      TabPanelCollections.Iterate((sn, tpc) =>
      {
        if (!CollectionMatchesToolbar(docSerialNumber, toolBar, tpc)) return;
        if (Ignore(tpc)) return;
        tpc.Dispose();
        hidToolbar = true;
      });
      
      return hidToolbar;
    }
    
    /// <summary>
    /// Stops after the first disposed collection, unlike HideToolbar and HideContainer.
    /// </summary>
    public static bool HideToolbarGroup(uint docSerialNumber, NewToolbarGroup group)
    {
      var hidGroup = false;
      
      TabPanelCollections.Iterate((sn, tpc) =>
      {
        if (hidGroup) return;
        
        if (!CollectionMatchesGroup(docSerialNumber, group, tpc)) return;
        if (Ignore(tpc)) return;
        tpc.Dispose();
        hidGroup = true;
      });

      return hidGroup;
    }

    public static bool HideContainer(uint docSerialNumber, ContainerData container)
    {
      var hidContainer = false;
      
      TabPanelCollections.Iterate((sn, tpc) =>
      {
        if (!CollectionMatchesContainer(docSerialNumber, container, tpc)) return;
        if (Ignore(tpc)) return;
        tpc.Dispose();
        hidContainer = true;
      });

      return hidContainer;
    }

    /// <summary>
    /// Null, sidebar and dock bar collections are never removed from or disposed by the helpers
    /// here.
    /// </summary>
    private static bool Ignore(TabPanelCollection tpc)
    {
      if (tpc == null) return true;
      if (tpc.CollectionType == TabPanelCollectionType.SideBar) return true;
      if (tpc.CollectionType == TabPanelCollectionType.DockBar) return true;

      return false;
    }
    
    /// <summary>
    /// Converts the toolbar into its record, hides any floating copy, then builds a fresh torn-off
    /// collection around a new ToolBarController and floats it at bounds. The name is set before
    /// MakeCollectionNameUnique so uniqueness is judged on the toolbar's name, and Create runs
    /// before Float.
    /// </summary>
    public static bool TearOff(uint docSerialNumber, RuiFile ruiFile, NewToolBar toolbarData, RectangleF bounds)
    {
      if (!TryConvert(toolbarData, ruiFile, out var toolbar)) return false;

      HideToolbar(docSerialNumber, toolbarData);
      
      var tpc = new TabPanelCollection(docSerialNumber, TabPanelCollectionType.Anything)
      {
        TornOff = true
      };
      
      var controller = new ToolBarController(toolbar);
      
      tpc.AddToolBar(controller, Guid.Empty, Guid.Empty, Guid.Empty);
      tpc.Create(false);
      ConvertToOld(toolbarData.Name, tpc.NameText);
      TabPanelCollections.MakeCollectionNameUnique(tpc);
      tpc.Float(docSerialNumber, bounds.Location, (Size)bounds.Size);

      return true;
    }
    
    /// <summary>
    /// Needs a controller, registering the file if missing; toolbars without a controller entry are
    /// skipped and an empty result returns false before Create.
    /// </summary>
    public static bool TearOff(uint docSerialNumber, RuiFile ruiFile, NewToolbarGroup group, RectangleF bounds)
    {
      if (!TryGetRuiFileController(ruiFile, out var rui))
        return false;

      HideToolbarGroup(docSerialNumber, group);
      
      // isFloating is true when the group info is neither flagged floating nor at the Floating
      // location, i.e. it has a docked location. Then the collection is created from a docked
      // placement and the layout recalculated; otherwise it is marked torn off and floated at
      // bounds.
      var isFloating = !group.Info.Floating && group.Info.DockLocation != ContainerDockLocation.Floating;

      var tpc = new TabPanelCollection(docSerialNumber, TabPanelCollectionType.Anything)
      {
        TornOff = !isFloating,
        SourceToolBarGroupFile = ruiFile.Id,
        SourceToolBarGroup = group.Id
      };

      foreach (var toolbarData in group.Toolbars)
      {
        if (!group.Contains(toolbarData.Id)) continue;

        var toolbar = rui.ToolBars.GetItem(toolbarData.Id);

        if (toolbar != null)
        {
          tpc.AddToolBar(toolbar, Guid.Empty, Guid.Empty, Guid.Empty);
        }
      }
      
      if (tpc.Items.Count == 0)
        return false;

      // The selected item's name becomes the collection name; with no selected item the literal
      // "Unknown" is used.
      group.EnsureValidSelectedItem();
      if (group.SelectedItem is Some<IToolbarOrPanel> selected)
      {
        ConvertToOld(selected.Value.Name, tpc.NameText);
      }
      else
      {
        tpc.Name = "Unknown";
      }

      // The selected id is written into the document's state before Create; with no state it is
      // skipped.
      var state = tpc.State(docSerialNumber);
      if(state != null)
      {
        state.SelectedItemId = group.SelectedId;
      }
      
      if (isFloating)
        tpc.Create(PlacementFromDockingInfo(group.Info, group.Toolbars.Count, bounds));
      else
        tpc.Create(false);
      TabPanelCollections.MakeCollectionNameUnique(tpc);
      if(isFloating)
        TabPanelDockBars.RecalculateRhinoLayout(docSerialNumber);
      else
        tpc.Float(docSerialNumber, bounds.Location, (Size)bounds.Size);

      return true;
    }
    
    /// <summary>
    /// Maps the four docked locations across; any other value, Floating included, falls back to
    /// Right. Float bounds are truncated to integers.
    /// </summary>
    private static TabPanelDockBarPlacement PlacementFromDockingInfo(DockingInfo info, int tabCount, RectangleF floatBounds)
    {
      var controlBarLocation = ControlBarDockLocation.Right;
      switch (info.DockLocation)
      {
        case ContainerDockLocation.Top:
          controlBarLocation = ControlBarDockLocation.Top;
          break;
        case ContainerDockLocation.Bottom:
          controlBarLocation = ControlBarDockLocation.Bottom;
          break;
        case ContainerDockLocation.Left:
          controlBarLocation = ControlBarDockLocation.Left;
          break;
        case ContainerDockLocation.Right:
          controlBarLocation = ControlBarDockLocation.Right;
          break;
      }

      return new TabPanelDockBarPlacement
      {
        Visible = true,
        DockLocation = controlBarLocation,
        MostRecentDockLocation = controlBarLocation,
        DockBandSize = DockedBandThickness(tabCount, controlBarLocation),
        FloatPoint = new Point((int)floatBounds.X, (int)floatBounds.Y),
        FloatSize = (Size)floatBounds.Size
      };
    }

    /// <summary>
    /// Band thickness is the total button size plus 2. Example: 24 gives 26; Top or Bottom with a
    /// 20-pixel tab gives (0, 46), Left or Right gives (26, 0). Tab height is only added for Top
    /// and Bottom, and only with more than one tab or when single tabs are not hidden.
    /// </summary>
    private static Size DockedBandThickness(int tabCount, ControlBarDockLocation dockLocation)
    {
      var size = new Size(ToolbarSettings.Instance.Buttons.TotalButtonSize, ToolbarSettings.Instance.Buttons.TotalButtonSize);
      size += 2;

      var shouldUseTab = tabCount > 1 || !TabPanelSettings.HideSingleToolBarTab;

      if (dockLocation == ControlBarDockLocation.Top || dockLocation == ControlBarDockLocation.Bottom)
      {
        var tabHeight = shouldUseTab ? BaseTabControl.CalculateTabHeight(TabPanelSettings.HorizontalDisplayStyle) : 0;
        
        return new Size(0, size.Height + tabHeight);
      }

      return new Size(size.Width, 0);
    }

    /// <summary>
    /// Dispatches on node type; bounds is resolved in place so the caller sees the final rectangle.
    /// Other node types return false.
    /// </summary>
    public static bool TearOff(uint docSerialNumber, RuiFile ruiFile, IToolbarNode node, ref RectangleF bounds, bool addTabHeight = false)
    {
      if (node is NewToolBar toolbar)
        return TearOff(docSerialNumber, ruiFile, toolbar, ResolveToolbarBounds(docSerialNumber, toolbar, ref bounds, addTabHeight));
      
      if (node is NewToolbarGroup group)
        return TearOff(docSerialNumber, ruiFile, group, ResolveToolbarGroupBounds(docSerialNumber, group, ref bounds, addTabHeight));

      return false;
    }

    public static bool Hide(uint docSerialNumber, IToolbarNode node)
    {
      if (node is NewToolBar toolbar)
        return HideToolbar(docSerialNumber, toolbar);
      
      if (node is NewToolbarGroup group)
        return HideToolbarGroup(docSerialNumber, group);

      return false;
    }

    public static bool IsVisible(uint docSerialNumber, IToolbarNode node)
    {
      if (node is NewToolBar toolbar)
        return ToolbarIsVisible(docSerialNumber, toolbar);

      if (node is NewToolbarGroup group)
        return ToolbarGroupIsVisible(docSerialNumber, group);

      return false;
    }

    /// <summary>
    /// Returns the first group whose only toolbar is this one, otherwise the toolbar itself.
    /// </summary>
    public static IToolbarNode ContainerFor(RuiFile ruiFile, NewToolBar toolbar)
    {
      foreach (var group in ruiFile.Groups)
      {
        if (group.Toolbars.Count != 1) continue;
        if (group.Toolbars[0].Id != toolbar.Id) continue;
        
        return group;
      }

      return toolbar;
    }

    /// <summary>
    /// A preset size is kept, with tab overhead added only on request. Otherwise the size comes
    /// from the last torn-off size (-1, -1 when none), then from FlexiContainer's starting size if
    /// still unset; an unset location is centered on the main window, and tab overhead is always
    /// added in this branch.
    /// </summary>
    private static RectangleF ResolveToolbarBounds(uint docSerialNumber, NewToolBar toolbar, ref RectangleF bounds, bool addTabHeight = false)
    {
      if (bounds.Size.IsSet())
      {
        if (addTabHeight)
          AddTabToBounds(ref bounds);
        
        return bounds;
      }

      // A toolbar with no RuiFile parent keeps whatever size bounds already had.
      if (toolbar.TryGetParent<RuiFile>(out var ruiFile))
      {
        bounds.Size = GetLastTornOffSize(ruiFile, toolbar);
      }
      
      if (bounds.Size.IsUnset())
      {
        bounds.Size = FlexiContainer.GetPerfectStartingDimensionsFor(toolbar, ToolbarSettings.Instance);
      }

      if (!bounds.Location.IsSet())
      {
        bounds.Location = CenterOnMainWindow(docSerialNumber, bounds.Size);
      }
	    
      AddTabToBounds(ref bounds);
      return bounds;
    }
    
    /// <summary>
    /// A preset size is kept as in ResolveToolbarBounds. A group with no toolbars returns bounds
    /// unchanged without tab overhead; otherwise the saved FloatingPoint is used when it lies on a
    /// screen.
    /// </summary>
    public static RectangleF ResolveToolbarGroupBounds(uint docSerialNumber, NewToolbarGroup group, ref RectangleF bounds, bool addTabHeight = false)
    {
      if (bounds.Size.IsSet())
      {
        if (addTabHeight)
          AddTabToBounds(ref bounds);
        
        return bounds;
      }

      if (group.Toolbars.Count == 0)
        return bounds;

      bounds.Size = ResolveGroupSize(group);

      if (!bounds.Location.IsSet())
      {
        bounds.Location = ResolveLocation(docSerialNumber, group.FloatingPoint, bounds.Size);
      }
	    
      AddTabToBounds(ref bounds);
      return bounds;
    }
    
    /// <summary>
    /// Preference order: the selected toolbar's saved torn-off size, then the group's FloatSize
    /// collapsed to its toolbars when both sides exceed one button, then the most common starting
    /// size among the toolbars. Callers ensure the group is not empty, since Last throws on an
    /// empty sequence.
    /// </summary>
    private static SizeF ResolveGroupSize(NewToolbarGroup group)
    {
      if (group.SelectedItem.Cast<NewToolBar>() is Some<NewToolBar> selected && group.TryGetParent<RuiFile>(out var rui))
      {
        var savedSize = GetLastTornOffSize(rui, selected.Value);
        
        if(savedSize.IsSet())
          return savedSize;
      }
      
      var minButtonSize = ToolbarSettings.Instance.Buttons.TotalButtonSize;
      if (group.Info.FloatSize.Width > minButtonSize && group.Info.FloatSize.Height > minButtonSize)
      {
        return CollapseSize(group, (Size)group.Info.FloatSize);
      }

      var list = new List<Size>(group.Toolbars.Count);

      foreach (var toolbar in group.Toolbars)
      {
        list.Add(FlexiContainer.GetPerfectStartingDimensionsFor(toolbar, ToolbarSettings.Instance));
      }

      // Example: sizes [A, B, A] form groups A(2) and B(1); sorted by count ascending, Last picks
      // A. On a tie, OrderBy is stable, so [A, B] picks B.
      return list
        .GroupBy(size => size)
        .OrderBy(sizeGroup => sizeGroup.Count())
        .Last().Key;
    }

    /// <summary>
    /// Each toolbar is placed in a temporary FlexiContainer to get the size CascadePanel gives it
    /// for the requested size; the result is the per-axis maximum. Example: (200, 40) and (150, 60)
    /// give (200, 60).
    /// </summary>
    private static Size CollapseSize(NewToolbarGroup group, Size requestedSize)
    {
      if (group.Toolbars.Count == 0)
        return requestedSize;

      var largestSize = Size.Empty;

      foreach (var toolbar in group.Toolbars)
      {
        var flexi = new FlexiContainer(null);
        flexi.SetChild(toolbar);
        var size = CascadePanel.GetCorrectSize(flexi, requestedSize);
        largestSize = Size.Max(largestSize, size);
      }
      
      return largestSize;
    }

    /// <summary>
    /// A saved point is kept only when set and inside some screen's bounds; otherwise the window is
    /// centered.
    /// </summary>
    private static PointF ResolveLocation(uint docSerialNumber, PointF saved, SizeF size)
    {
      if (!saved.IsSet() || !Screen.Screens.Any(screen=> screen.Bounds.Contains(saved)))
      {
        return CenterOnMainWindow(docSerialNumber, size);
      }

      return saved;
    }

    /// <summary>
    /// Uses the document for the serial number, else the active document; with no main window the
    /// origin is returned. Example: window center (800, 500), size (200, 100) gives (700, 450).
    /// </summary>
    private static PointF CenterOnMainWindow(uint docSerialNumber, SizeF size)
    {
      var mainWindow = Rhino.UI.RhinoEtoApp.MainWindowForDocument(Rhino.RhinoDoc.FromRuntimeSerialNumber(docSerialNumber) ?? Rhino.RhinoDoc.ActiveDoc);

      if (mainWindow == null)
        return PointF.Empty;

      return (PointF)mainWindow.Bounds.Center - (size / 2);
    }
    
    /// <summary>
    /// Grows the size only; the location is unchanged.
    /// </summary>
    public static void AddTabToBounds(ref RectangleF bounds)
    {
      bounds.Size += TabOverhead();
    }

    /// <summary>
    /// Example: a 20-pixel tab height adds (2, 24).
    /// </summary>
    private static Size TabOverhead()
    {
      var tabHeight = BaseTabControl.CalculateTabHeight(TabPanelSettings.FloatingDisplayStyle);

      return new Size(2, tabHeight + 4);
    }

    /// <summary>
    /// An already registered path returns true without syncing. Otherwise the record is loaded from
    /// disk or created empty, registered under the new file's id and lower-cased path, and synced
    /// with the new file.
    /// </summary>
    internal static bool AddRuiFile(RuiFile file)
    {
      if (file == null)
        return false;

      if (TryGetOldRuiByPath(file.FilePath, out var oldFile))
        return true;
      
      oldFile = RuiIo.RuiFile.FromFileName(Guid.Empty, Guid.Empty, file.FilePath) ?? RuiIo.RuiFile.CreateFile(false, Guid.Empty, file.FilePath);
      // The record is read from the file on disk (empty from CreateFile when there is none) and
      // registered under its own id; it is unlinked and registered again under the new file's id
      // so both models share one id for the same path.
      RuiIo.RuiFile.UnlinkFile(oldFile.Id);
      oldFile.Id = file.Id;
      RuiIo.RuiFile.OpenFiles[oldFile.Id] = oldFile;
      RuiIo.RuiFile.FileNames[file.FilePath.ToLowerInvariant()] = oldFile;
      // Looked up before SyncRuiFile; AddToolbar and DeleteToolbar find the controller through
      // this alias and give up when none exists.
      ToolBarFileController.FromFileAlias(oldFile.Alias);
      SyncRuiFile(file, oldFile);
      return true;
    }

    /// <summary>
    /// Without an explicit record the file's registered one is used; false when there is none or no
    /// controller. An existing toolbar id returns true unchanged, since SyncToolbarProperties
    /// updates existing ones.
    /// </summary>
    internal static bool AddToolbar(NewToolBar toolbar, RuiFile file, RuiIo.RuiFile oldFile = null)
    {
      if (oldFile == null && TryGetOldRuiByPath(file.FilePath, out var found))
        oldFile = found;
      
      if (oldFile == null)
        return false;

      if (oldFile.ToolBars.ContainsItem(toolbar.Id)) return true;
      
      var rui = ToolBarFileController.FromFileAlias(oldFile.Alias);

      if (rui == null) return false;

      var newToolbar = new RuiIo.RuiToolBar(oldFile, toolbar.Id)
      {
        ItemDisplayStyle = (RuiIo.ItemDisplayStyle)toolbar.ItemDisplayStyle,
        BitmapId = toolbar.Icon.Id
      };
      
      // Only an SVG light icon is copied; any other icon leaves Icon unset.
      if (toolbar.Icon.Light is SvgIcon svgIcon)
      {
        newToolbar.Icon = svgIcon.Svg;
      }

      ConvertToOld(toolbar.Name, newToolbar.Text);

      oldFile.ToolBars.AddItem(newToolbar);
      // The toolbar goes into both the record and the controller's list, and the file is marked
      // modified.
      rui.ToolBars.TryAdd(newToolbar.Id, new ToolBarController(newToolbar));
      rui.Modified = true;

      return true;
    }
    
    internal static bool TryGetOld(Guid toolBarId, string filePath, out RuiIo.RuiToolBar oldToolbar)
    {
      oldToolbar = null;
      if (!TryGetOldRuiByPath(filePath, out var file))
        return false;
      
      oldToolbar = file.ToolBars.GetItem(toolBarId);
      return oldToolbar != null;
    }

    /// <summary>
    /// Queues one invalidation per visible flexi on the UI thread via AsyncInvoke; RefreshToolbars
    /// does the same synchronously.
    /// </summary>
    public static void RefreshIcons()
    {
      foreach (var instance in UIInstance.Instances.Values)
      {
        foreach (var flexi in instance.VisibleFlexisNewestFirst())
        {
          Application.Instance.AsyncInvoke(() =>
          {
            flexi.Invalidate(true, true);
          });
        }
      }
    }
    
    /// <summary>
    /// All six values are written before any event is raised, so handlers see the complete new
    /// state. vertStyle feeds DockedTopBottomTabStyle and hozStyle feeds DockedSideTabStyle.
    /// </summary>
    public static void RefreshOldUiSettings(bool lockLayout, bool singleTab, int iconSize, TabDisplayStyle floatStyle,
      TabDisplayStyle vertStyle, TabDisplayStyle hozStyle)
    {
      ToolbarSettings.Instance.Tabs.LockLayout = lockLayout;
      ToolbarSettings.Instance.Tabs.HideSingleTabWhenDocked = singleTab;
      ToolbarSettings.Instance.Tabs.TabIconSize = iconSize;
      ToolbarSettings.Instance.Tabs.FloatingTabStyle = floatStyle;
      ToolbarSettings.Instance.Tabs.DockedTopBottomTabStyle = vertStyle;
      ToolbarSettings.Instance.Tabs.DockedSideTabStyle = hozStyle;

      TabPanelSettings.RaiseDisplayStyleChanged();
      TabPanelSettings.RaiseHideSingleToolBarTabChanged();
      TabPanelSettings.RaiseOnLockDockedWindowsChanged();
      TabPanelSettings.RaiseTabIconSizeChanged();
      TabPanelSettings.RaiseToolBarImageSizeChanged();
    }

    /// <summary>
    /// Passing the same collection twice does nothing; otherwise both collections' source groups
    /// are rebuilt.
    /// </summary>
    internal static void SyncToolbarGroups(TabPanelCollection originalCollection, TabPanelCollection collection)
    {
      if (ReferenceEquals(originalCollection,collection))
        return;
      
      SyncToolbarGroup(originalCollection);
      SyncToolbarGroup(collection);
    }

    /// <summary>
    /// Applies only to collections made from a group, which carry both source ids as the group
    /// TearOff sets them. The group is cleared and refilled in the collection's item order;
    /// non-toolbar items and ids missing from the file are dropped.
    /// </summary>
    private static void SyncToolbarGroup(TabPanelCollection collection)
    {
      if (collection.SourceToolBarGroup == Guid.Empty) return;
      if (collection.SourceToolBarGroupFile == Guid.Empty) return;
      
      if (!RuiCache.GlobalInstance.TryGetRuiFile(collection.SourceToolBarGroupFile, out var file)) return;
      if (!file.TryGet(collection.SourceToolBarGroup, out NewToolbarGroup group)) return;

      group.Clear();
      
      foreach (var item in collection.Items)
      {
        if (!(item is NewToolBarTabPanelCollectionItem toolbarItem))
          continue;

        if (!file.TryGet(toolbarItem.ToolBarId, out NewToolBar toolbar)) continue;

        group.TryAdd(toolbar);
      }
    }

    public static void ShowToolbarGroups(uint docSerialNumber, RuiFile file, PointF? location = null)
    {
      var saved = location ?? PointF.Empty;
      foreach (var group in file.Groups)
      {
        if (group.Toolbars.Count == 0) continue;
        if (!group.Info.Visible) continue;
        if (SimilarContainerAlreadyExists(docSerialNumber, group, file)) continue;
        
        // With no start point the rectangle is empty, so size and location are both resolved; with
        // one, only the size is, and the location is kept.
        var bounds = saved.IsZero
          ? RectangleF.Empty
          : new RectangleF(saved, Size.Empty);
        TearOff(docSerialNumber, file, group, ResolveToolbarGroupBounds(docSerialNumber, group, ref bounds));

        // Each group is placed below the one before. With no start point none is set, so each
        // group is centered on its own.
        if (!saved.IsZero)
          saved.Y += bounds.Height;
      }
    }

    /// <summary>
    /// Early-stop scan with the same match that ToolbarGroupIsVisible uses.
    /// </summary>
    private static bool SimilarContainerAlreadyExists(uint docSerialNumber, NewToolbarGroup group, RuiFile file)
    {
      var alreadyExists = false;

      TabPanelCollections.Iterate((sn, tpc) =>
      {
        if (alreadyExists) return;
        alreadyExists = CollectionMatchesGroup(docSerialNumber, group, tpc);
      });

      return alreadyExists;
    }

    public static void RefreshToolbars()
    {
      foreach (var instance in UIInstance.Instances.Values)
      {
        foreach (var flexi in instance.VisibleFlexisNewestFirst())
        {
          flexi.Invalidate(true, true);
        }
      }
    }

    /// <summary>
    /// (-1, -1) stands for no saved size, returned when the file has no controller or the
    /// controller lacks the toolbar.
    /// </summary>
    public static Size GetLastTornOffSize(RuiFile ruiFile, NewToolBar toolbar)
    {
      var controller = ToolBarFileController.FromFileId(ruiFile.Id);

      if (controller == null)
        return new Size(-1, -1);

      var toolbarController = controller.ToolBars.GetItem(toolbar.Id);

      if (toolbarController == null)
        return new Size(-1, -1);
      
      return GetTornOffSize(toolbarController, toolbar);
    }

    /// <summary>
    /// The controller's stored size wins; if it has none it is seeded from the new toolbar's value
    /// unless that is (-1, -1), so later calls keep the seeded value.
    /// </summary>
    private static Size GetTornOffSize(ToolBarController toolbar,  NewToolBar newToolbar)
    {
      if (!toolbar.LastTornOffSize.HasValue && newToolbar.LastTornOffSize != new Size(-1,-1))
      {
        toolbar.LastTornOffSize = newToolbar.LastTornOffSize;
      }

      return toolbar.LastTornOffSize ?? new Size(-1, -1);
    }

    /// <summary>
    /// Records, per document, one ContainerData for every group and toolbar that currently matches
    /// a collection, keyed by that node's id. Toolbars run after groups, so a toolbar with a
    /// group's id overwrites it. Cost grows with files times nodes times collections.
    /// </summary>
    public static Dictionary<Guid, ContainerData> GetCurrentContainers(uint docSerialNumber)
    {
      var containers = new Dictionary<Guid, ContainerData>();

      foreach (var file in RuiCache.GlobalInstance.Files)
      {
        foreach (var group in file.Groups)
        {
          TabPanelCollections.Iterate((sn, tpc) =>
          {
            if (!CollectionMatchesGroup(docSerialNumber, group, tpc)) return;
            
            var ld = Convert(docSerialNumber, tpc, group.Id);
            ld.Parent = file;
            containers[ld.Id] = ld;
          });
        }
        
        foreach (var toolbar in file.Toolbars)
        {
          TabPanelCollections.Iterate((sn, tpc) =>
          {
            if (!CollectionMatchesToolbar(docSerialNumber, toolbar, tpc)) return;
            
            var ld = Convert(docSerialNumber, tpc, toolbar.Id);
            ld.Parent = file;
            containers[ld.Id] = ld;
          });
        }
      }

      return containers;
    }

    /// <summary>
    /// Bounds come from the first FlexiContainer in the document state's control; each NewToolBar
    /// item adds a copy of its toolbar. The selected id and the collection name are carried over,
    /// and EnsureValidSelectedItem runs after the id is set.
    /// </summary>
    private static ContainerData Convert(uint docSerialNumber, TabPanelCollection tpc, Guid id)
    {
      var data = new ContainerData(id);
      
      var flexi = tpc.State(docSerialNumber)?.Control.FindChild<FlexiContainer>(null);
      if(flexi != null) data.Bounds = flexi.Bounds;

      foreach (var item in tpc.Items)
      {
        if (!(item is NewToolBarTabPanelCollectionItem itemSelected))
          continue;

        if (itemSelected.ToolBar != null)
        {
          data.TryAdd((NewToolBar)itemSelected.ToolBar.ReturnCopy(true, true));
        }
      }

      data.SelectedId = tpc.State(docSerialNumber)?.SelectedItemId ?? Guid.Empty;
      data.EnsureValidSelectedItem();
      
      ConvertFromOld(tpc.NameText, data.Name);
      return data;
    }

    /// <summary>
    /// Ids the diff reports to add are read from priorContainers and shown again; ids to remove are
    /// read from current and their collections disposed. Ids missing from the dictionary they are
    /// read from are skipped.
    /// </summary>
    internal static void ResetContainers(uint docSerialNumber, Dictionary<Guid, ContainerData> priorContainers)
    {
      var current = GetCurrentContainers(docSerialNumber);
      var diff = DictionaryDiffer.Diff(priorContainers, current);

      if (diff.None)
        return;

      foreach (var added in diff.ToAdd)
      {
        if (!priorContainers.TryGetValue(added, out var container) || container == null)
          continue;

        if (container.Children.Count == 0)
          continue;

        // The owning file is taken from the first child's RuiFile parent; without one the
        // container is skipped.
        if (!container.Children.First().TryGetParent<RuiFile>(out var file))
          continue;
        
        if (file.TryGet(container.Id, out NewToolbarGroup group))
        {
          var bounds = container.Bounds;
          // The selected id is restored before TearOff, which names the collection after the
          // selected item.
          group.SelectedId = container.SelectedId;
          TearOff(docSerialNumber, file, group, ref bounds);
        } 
        else if (file.TryGet(container.Id, out NewToolBar toolbar))
        {
          var bounds = container.Bounds;
          TearOff(docSerialNumber, file, toolbar, ref bounds);
        }
      }

      foreach (var removed in diff.ToRemove)
      {
        if (!current.TryGetValue(removed, out var container))
          continue;

        if (container.Children.Count == 0)
          continue;

        if (!container.Children.First().TryGetParent<RuiFile>(out var file))
          continue;

        // For each collection the group lookup is tried first, then the toolbar one.
        TabPanelCollections.Iterate((sn, tpc) =>
        {
          if (file.TryGet(container.Id, out NewToolbarGroup group))
          {
            if (!CollectionMatchesGroup(docSerialNumber, group, tpc))
              return;
            
            if (Ignore(tpc)) return;
            tpc.Dispose();
          } 
          else if (file.TryGet(container.Id, out NewToolBar toolbar))
          {
            if (!CollectionMatchesToolbar(docSerialNumber, toolbar, tpc))
              return;
            
            if (Ignore(tpc)) return;
            tpc.Dispose();
          }
        });
      }
    }
    
    /// <summary>
    /// Hides a collection matching the container, then rebuilds one from its referenced toolbars
    /// (by source file id) and panels. Returns false before Create when nothing was added;
    /// otherwise it floats at the container's placement.
    /// </summary>
    internal static bool TearOff(uint docSerialNumber, ContainerData container)
    {
      HideContainer(docSerialNumber, container);

      var tpc = new TabPanelCollection(docSerialNumber, TabPanelCollectionType.Anything)
      {
        TornOff = false
      };

      ConvertToOld(container.Name, tpc.NameText);

      foreach (var item in container.Children.OfType<IToolbarOrPanel>())
      {
        if (item is ReferencedToolbar toolbar)
        {
          tpc.AddNewToolBar(toolbar.SourceFileId, toolbar.Id, Guid.Empty, Guid.Empty, Guid.Empty);
        } 
        else if (item is ReferencedPanel panel)
        {
          tpc.AddTabPanel(panel.Id);
        }
      }
      
      if (tpc.Items.Count == 0)
        return false;
      
      var state = tpc.State(docSerialNumber);
      if(state != null)
      {
        state.SelectedItemId = container.SelectedId;
      }
      
      tpc.Create(false);
      TabPanelCollections.MakeCollectionNameUnique(tpc);
      tpc.Float(docSerialNumber, container.Placement.FloatPoint, (Size)container.Placement.FloatSize);
      return true;
    }
    
    /// <summary>
    /// A stored empty snapshot stops here; a missing or unreadable one is null, so groups are still
    /// shown. Per instance the snapshot is restored first, then any group with no toolbar shown
    /// anywhere is torn off with tab height included.
    /// </summary>
    internal static void RestoreContainersFromRui(RuiFile file)
    {
      var snap = FindShapshot(file);
      if (snap?.IsEmpty == true)
        return;

      foreach (var instance in UIInstance.Instances.Values.ToArray())
      {
        snap?.Restore(instance.DocumentSerialNumber, file);

        foreach (var group in file.Groups)
        {
          if (!AnyGroupToolbarIsShown(file, group))
          {
            var bounds = RectangleF.Empty;
            ResolveToolbarGroupBounds(instance.DocumentSerialNumber, group, ref bounds, true);
            
            TearOff(instance.DocumentSerialNumber, file, group, bounds);
          }
        }
      }
    }
    
    private static PersistentSettings SnapshotSettings(RuiFile file)
    {
      // Settings live under a "RhinoCode" child and then a child named by the file id in lower
      // case.
      return PersistentSettings.RhinoAppSettings.AddChild("RhinoCode").AddChild(file.Id.ToString().ToLowerInvariant());
    }
    
    /// <summary>
    /// Any exception from settings or JSON gives null, the same as a missing key.
    /// </summary>
    private static GroupContainerSnapshot FindShapshot(RuiFile file)
    {
      try
      {
        if (!SnapshotSettings(file).TryGetString(SnapshotKey, out var raw))
        {
          return null;
        }

        return JsonConvert.DeserializeObject<GroupContainerSnapshot>(raw);
      }
      catch
      {
        // ignored
      }

      return null;
    }
    
    /// <summary>
    /// Nothing is stored when Capture returns null, and any exception is swallowed.
    /// </summary>
    public static void SaveSnapshot(RuiFile file, uint docSerialNumber)
    {
      try
      {
        var snap = GroupContainerSnapshot.Capture(docSerialNumber, file);
        if (snap == null)
          return;

        var settings = SnapshotSettings(file);
        var raw = JsonConvert.SerializeObject(snap);
        settings.SetString(SnapshotKey, raw);
        settings.HideSettingFromUserInterface(SnapshotKey);
      }
      catch
      {
        // ignored
      }
    }
    
    /// <summary>
    /// Per UI instance, each group that is not visible is torn off with tab height included; for a
    /// visible one the toolbar items of a matching collection are refreshed with UpdateToolBar.
    /// Toolbars then get an async invalidation of their flexi, if the instance has one.
    /// </summary>
    internal static void ForceShowAll(IO.RuiFile newFile)
    {
      var instances = UIInstance.Instances.Values.ToArray();
      for (var i = 0; i < instances.Length; i++)
      {
        var instance = instances[i];
        foreach(var group in newFile.Groups)
        {
          if (!ToolbarGroupIsVisible(instance.DocumentSerialNumber, group))
          {
            var bounds = RectangleF.Empty;
            ResolveToolbarGroupBounds(instance.DocumentSerialNumber, group, ref bounds, true);
            
            TearOff(instance.DocumentSerialNumber, newFile, group, bounds);
            continue;
          }

          var resolved = false;
          
          TabPanelCollections.Iterate((sn, tpc) =>
          {
            if (resolved) return;
            
            if (!CollectionMatchesGroup(instance.DocumentSerialNumber, group, tpc))
            {
              return;
            }

            foreach (var item in tpc.Items)
            {
              if(!(item is NewToolBarTabPanelCollectionItem toolbarItem))
                return;

              NewToolBarTabPanelCollectionItem.UpdateToolBar(toolbarItem);
            }
          });
        }
        
        foreach (var toolbar in newFile.Toolbars)
        {
          if (!instance.TryGetFlexiWithData(toolbar, out var flexi))
            continue;
          
          Application.Instance.AsyncInvoke(() =>
          {
            flexi?.Invalidate(true, true);
          });
        }
      }
    }
  }
}
