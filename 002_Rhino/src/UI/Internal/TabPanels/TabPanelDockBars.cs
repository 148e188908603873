using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// The dock bars of the session, kept by dock bar id: creates them (around a container or a
  /// managed control), finds them, shows and hides them per document, answers where a location
  /// docks, lays the window's dock sites out again, and writes the window layout (containers,
  /// dock sites and the toolbar file changes) to XML.
  /// </summary>
  internal static class TabPanelDockBars
  {
    static ConcurrentDictionary<Guid, TabPanelDockBar> DockBars { get; } = new ConcurrentDictionary<Guid, TabPanelDockBar>();

    #region create and find

    /// <summary>
    /// Makes the dock bar of a container, unless the container's dock bar id is taken.
    /// </summary>
    internal static TabPanelDockBar Create(TabPanelCollection collection, TabPanelDockBarPlacement placement)
    {
      if (collection == null || collection.DockBarId.IsEmpty())
        return null;
      if (DockBars.TryGetValue(collection.DockBarId, out var existing))
        return existing.Collection == collection ? existing : null;
      var dockBar = new TabPanelDockBar(collection, placement ?? new TabPanelDockBarPlacement());
      if (!DockBars.TryAdd(dockBar.Id, dockBar))
        return null;
      if (placement?.Visible == true)
        dockBar.Show(collection.DocumentRuntimeSerialNumber, true);
      return dockBar;
    }

    /// <summary>
    /// Registers a dock bar whose content is a managed control made per window by createControl.
    /// False when the id is empty or already taken. isSideBar and hasOptions are what the callers
    /// say of their bar; the managed bar takes its style from its control's RhinoPanelStyle.
    /// </summary>
    internal static bool Create(Guid id, string englishText, string localizedText, TabPanelDockBarPlacement placement, Func<uint, Control> createControl, bool isSideBar = false, bool hasOptions = false)
    {
      if (id.IsEmpty() || DockBars.ContainsKey(id))
        return false;
      return DockBars.TryAdd(id, new TabPanelDockBar(id, englishText, localizedText, placement ?? new TabPanelDockBarPlacement(), createControl));
    }

    internal static TabPanelDockBar FromDockBarId(Guid dockBarId)
    {
      if (dockBarId.IsEmpty())
        return null;
      DockBars.TryGetValue(dockBarId, out var dockBar);
      return dockBar;
    }

    /// <summary>
    /// The dock bar of the container.
    /// </summary>
    internal static TabPanelDockBar GetInstance(TabPanelCollection collection)
    {
      if (collection == null)
        return null;
      var dockBar = FromDockBarId(collection.DockBarId);
      return dockBar != null && dockBar.Collection == collection ? dockBar : null;
    }

    /// <summary>
    /// The dock bar of the first container that holds the toolbar.
    /// </summary>
    internal static TabPanelDockBar FromToolBarId(Guid fileId, Guid toolBarId)
    {
      var toolBar = ToolBarFileController.FromFileId(fileId)?.ToolBars.GetItem(toolBarId);
      if (toolBar == null)
        return null;
      foreach (var collection in TabPanelCollections.CollectionsContainingToolBar(toolBar))
      {
        var dockBar = GetInstance(collection);
        if (dockBar != null)
          return dockBar;
      }
      return null;
    }

    /// <summary>
    /// The container is gone: its dock bar leaves the list.
    /// </summary>
    internal static void Disposed(TabPanelCollection collection)
    {
      if (collection == null)
        return;
      if (DockBars.TryGetValue(collection.DockBarId, out var dockBar) && dockBar.Collection == collection)
        DockBars.TryRemove(collection.DockBarId, out _);
    }

    internal static void Enumerate(Action<Guid, TabPanelDockBar> action)
    {
      foreach (var pair in DockBars.ToArray())
        action(pair.Key, pair.Value);
    }

    /// <summary>
    /// Stops at the first bar for which func returns false; false then.
    /// </summary>
    internal static bool Enumerate(Func<Guid, TabPanelDockBar, bool> func)
    {
      foreach (var pair in DockBars.ToArray())
      {
        if (!func(pair.Key, pair.Value))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Text and dock bar of each bar, sorted by text.
    /// </summary>
    internal static List<Tuple<string, TabPanelDockBar>> GetDockBarList()
    {
      return DockBars.Values
        .Select(db => Tuple.Create(db.Text ?? string.Empty, db))
        .OrderBy(t => t.Item1, StringComparer.CurrentCultureIgnoreCase)
        .ToList();
    }

    #endregion

    #region show

    static uint DocumentOrActive(uint docRuntimeSerialNumber) => docRuntimeSerialNumber > 0 ? docRuntimeSerialNumber : RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0;

    /// <summary>
    /// Shows or hides the bar in the document's window. False when there is no such bar.
    /// </summary>
    internal static bool Show(uint docRuntimeSerialNumber, Guid dockBarId, bool show = true)
    {
      var dockBar = FromDockBarId(dockBarId);
      if (dockBar == null)
        return false;
      dockBar.Show(DocumentOrActive(docRuntimeSerialNumber), show);
      return true;
    }

    internal static bool Show(RhinoDoc doc, Guid dockBarId, bool show = true) => Show(doc?.RuntimeSerialNumber ?? 0, dockBarId, show);

    internal static bool Show(Guid dockBarId, bool show) => Show(0u, dockBarId, show);

    internal static bool IsVisible(uint docRuntimeSerialNumber, Guid dockBarId) => FromDockBarId(dockBarId)?.Visible(DocumentOrActive(docRuntimeSerialNumber)) == true;

    internal static bool IsVisible(RhinoDoc doc, Guid dockBarId) => IsVisible(doc?.RuntimeSerialNumber ?? 0, dockBarId);

    internal static bool IsVisible(Guid dockBarId) => IsVisible(0u, dockBarId);

    /// <summary>
    /// Sets the size of the bar's floating window in the active document.
    /// </summary>
    internal static void ResizeFloating(Guid dockBarId, SizeF sizeF)
    {
      var size = Size.Round(sizeF);
      var dockBar = FromDockBarId(dockBarId);
      var state = dockBar?.State(DocumentOrActive(0));
      if (state == null || !size.IsSet())
        return;
      state.Placement.FloatSize = size;
      var form = state.HasFloatingForm;
      if (form != null)
        form.Size = size;
    }

    #endregion

    #region locations

    internal static bool IsFloating(ControlBarDockLocation location) => location == ControlBarDockLocation.Floating;

    internal static bool IsDockedOnSide(ControlBarDockLocation location) => location == ControlBarDockLocation.Left || location == ControlBarDockLocation.Right;

    internal static bool IsDockedTopOrBottom(ControlBarDockLocation location) => location == ControlBarDockLocation.Top || location == ControlBarDockLocation.Bottom;

    internal static bool IsDocked(ControlBarDockLocation location) => IsDockedOnSide(location) || IsDockedTopOrBottom(location);

    #endregion

    #region layout

    /// <summary>
    /// Lays the dock sites of the document's window out again.
    /// </summary>
    internal static void RecalculateRhinoLayout(uint docRuntimeSerialNumber)
    {
      var sites = TabPanelDockSites.FromDocument(docRuntimeSerialNumber);
      if (sites == null)
        return;
      foreach (var site in new[] { sites.Left, sites.Top, sites.Right, sites.Bottom })
        site.Control.RecalcLayout();
    }

    internal static void RecalculateRhinoLayout(RhinoDoc doc) => RecalculateRhinoLayout(doc?.RuntimeSerialNumber ?? 0);


    #endregion

    #region write

    /// <summary>
    /// Writes the window layout (containers.xml / .rhw): the linked toolbar files, the dock bars
    /// with their containers, the dock sites, the toolbar file changes and the UI settings. With a
    /// collection to export and not exportAll, only that container's bar is written.
    /// </summary>
    internal static void WriteWindowLayoutFile(RhinoDoc doc, XmlWriter writer, string worksessionName, TabPanelCollection collectionToExport, bool exportAll)
    {
      writer.WriteStartElement("RhinoUI");
      writer.WriteAttributeValue("major_ver", RuiFile.CurrentMajorVersion);
      writer.WriteAttributeValue("minor_ver", RuiFile.CurrentMinorVersion);
      writer.WriteAttributeStringIfNotEmpty("name", worksessionName);
      writer.WriteAttributeString("created_on_platform", (HostUtils.RunningOnOSX ? RuiSupportedPlatform.Mac : RuiSupportedPlatform.Windows).ToString());

      WriteFiles(writer, "files", RuiFileSource.File);
      WriteFiles(writer, "plug_in_files", RuiFileSource.PlugInFolder);

      writer.WriteStartElement("dock_bars");
      foreach (var dockBar in DockBars.Values.ToArray())
      {
        if (collectionToExport != null && !exportAll && dockBar.Collection != collectionToExport)
          continue;
        dockBar.Write(doc, dockBar.Id, writer);
      }
      writer.WriteEndElement();

      TabPanelCollection.WriteLastCollectionList(doc, writer);

      var sites = TabPanelDockSites.FromDocument(doc);
      if (sites != null)
      {
        writer.WriteStartElement("dock_sites");
        foreach (var site in new[] { sites.Left, sites.Top, sites.Right, sites.Bottom })
          site.Write(writer);
        writer.WriteEndElement();
      }

      WriteRuiAndDiffFiles(writer, collectionToExport, exportAll);
      UiSettings.WriteUISettings(writer);
      writer.WriteEndElement();
    }

    static void WriteFiles(XmlWriter writer, string key, RuiFileSource source)
    {
      writer.WriteStartElement(key);
      foreach (var file in RuiFile.GetOpenFileList().Where(f => f.FileSource == source))
      {
        writer.WriteStartElement("file_name");
        writer.WriteAttributeValue("guid", file.Id);
        if (!file.PlugInId.IsEmpty())
          writer.WriteAttributeValue("plug_in_guid", file.PlugInId);
        writer.WriteString(file.Source ?? string.Empty);
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes, for each toolbar file with runtime changes, its id, path and plug-in with the
    /// changes ("modifications"); exportAll also writes the whole file ("source_rui_file"), so the
    /// layout can be read where the file is missing. With a collection to export, only the files
    /// of its toolbars are written.
    /// </summary>
    internal static void WriteRuiAndDiffFiles(XmlWriter writer, TabPanelCollection collectionToExport, bool exportAll)
    {
      writer.WriteStartElement("referenced_rui_files");
      foreach (var controller in ToolBarFileController.AllFileControllers())
      {
        var file = controller.File;
        if (file == null)
          continue;
        if (collectionToExport != null && controller.IterateToolBars(false, (id, tb) => !TabPanelCollections.CollectionsContainingToolBar(tb).Contains(collectionToExport)))
          continue;
        if (!controller.Modified && !exportAll)
          continue;
        writer.WriteStartElement("rui_file");
        writer.WriteAttributeValue("guid", file.Id);
        writer.WriteAttributeStringIfNotEmpty("source", file.Source);
        if (!file.PlugInId.IsEmpty())
          writer.WriteAttributeValue("plug_in_guid", file.PlugInId);
        if (exportAll)
        {
          writer.WriteStartElement("source_rui_file");
          new RuiSerializer(file).Write(writer);
          writer.WriteEndElement();
        }
        writer.WriteStartElement("modifications");
        controller.Write(RhinoDoc.ActiveDoc, writer);
        writer.WriteEndElement();
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }

    #endregion
  }
}
