using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// The runtime state of one linked RUI (toolbar) file: the toolbars, macros, icons and menus
  /// changed at runtime on top of the file's own content (the "diff"), kept per file id. The
  /// static side keeps the open controllers by file id, links (opens) and unlinks files, finds
  /// files, toolbars and menu items, and answers the Window > Toolbars menu.
  /// </summary>
  internal sealed class ToolBarFileController
  {
    static ConcurrentDictionary<Guid, ToolBarFileController> Controllers { get; } = new ConcurrentDictionary<Guid, ToolBarFileController>();

    ToolBarFileController(Guid fileId)
    {
      FileId = fileId;
      ToolBars = new ToolBarsController(this);
      Macros = new MacrosController(this);
      Icons = new VectorImagesController(this);
      var file = File;
      Menus = new MenusController(this, file?.Menus);
      ExtendMenus = new MenusController(this, file?.ExtendMenus);
    }

    public Guid FileId { get; }

    /// <summary>
    /// The open RUI file this controller works on; null once the file is unlinked.
    /// </summary>
    public RuiFile File => RuiFile.GetOpenFile(FileId);

    /// <summary>
    /// The full path of the RUI file.
    /// </summary>
    public string FileName => File?.Source;

    public ToolBarsController ToolBars { get; }
    public MacrosController Macros { get; }
    public VectorImagesController Icons { get; }
    public MenusController Menus { get; }
    public MenusController ExtendMenus { get; }

    public bool Modified { get; set; }

    #region static: open controllers

    /// <summary>
    /// The controller for an open RUI file, created on first request; null when no file with this
    /// id is open.
    /// </summary>
    public static ToolBarFileController FromFileId(Guid fileId)
    {
      if (fileId.IsEmpty())
        return null;
      if (Controllers.TryGetValue(fileId, out var controller))
        return controller;
      if (RuiFile.GetOpenFile(fileId) == null)
        return null;
      return Controllers.GetOrAdd(fileId, id => new ToolBarFileController(id));
    }

    public static ToolBarFileController FromFileName(string fileName)
    {
      if (string.IsNullOrWhiteSpace(fileName))
        return null;
      var file = RuiFile.GetOpenFileList().FirstOrDefault(f => string.Equals(f.Source, fileName, StringComparison.OrdinalIgnoreCase));
      return FromFileId(file?.Id ?? Guid.Empty);
    }

    public static ToolBarFileController FromFileAlias(string alias)
    {
      return FromFileId(RuiFile.FromAlias(alias)?.Id ?? Guid.Empty);
    }

    public static bool IsFileIdInUse(Guid fileId) => !fileId.IsEmpty() && Controllers.ContainsKey(fileId);

    /// <summary>
    /// Controllers of all open RUI files.
    /// </summary>
    public static IEnumerable<ToolBarFileController> AllFileControllers()
    {
      return RuiFile.GetOpenFileList().Select(f => FromFileId(f.Id)).Where(c => c != null).ToList();
    }

    /// <summary>
    /// Controllers of the files linked from disk or a plug-in folder (the ones the user can unlink).
    /// </summary>
    public static IEnumerable<ToolBarFileController> GetLinkedFiles()
    {
      return AllFileControllers().Where(c => c.File?.FileSource == RuiFileSource.File || c.File?.FileSource == RuiFileSource.PlugInFolder).ToList();
    }

    /// <summary>
    /// Alias and controller of each open file, sorted by alias; withDefault false leaves out the
    /// default file.
    /// </summary>
    public static IEnumerable<Tuple<string, ToolBarFileController>> GetControllerList(bool withDefault)
    {
      return AllFileControllers()
        .Where(c => withDefault || c.FileId != RuiDefaultRui.Id)
        .Select(c => Tuple.Create(c.File?.Alias ?? string.Empty, c))
        .OrderBy(t => t.Item1, StringComparer.CurrentCultureIgnoreCase)
        .ToList();
    }

    public static int FilesCount => RuiFile.GetOpenFileList().Count();

    /// <summary>
    /// Visits the open file controllers until func returns false.
    /// </summary>
    public static bool Iterate(Func<Guid, ToolBarFileController, bool> func)
    {
      foreach (var controller in AllFileControllers())
      {
        if (!func(controller.FileId, controller))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Opens (links) the RUI file at path and returns its controller; a file already open is
    /// returned as it is. remappedId gives the file a new id when not empty.
    /// </summary>
    public static ToolBarFileController LinkToFile(Guid remappedId, string path)
    {
      if (string.IsNullOrWhiteSpace(path) || !System.IO.File.Exists(path))
        return null;
      var file = RuiFile.FromFileName(remappedId, Guid.Empty, path);
      if (file == null)
        return null;
      RuiFile.LinkFile(file);
      return FromFileId(file.Id);
    }

    /// <summary>
    /// Closes the file: its controller and the open RUI file are dropped. True when something was
    /// closed.
    /// </summary>
    public static bool UnlinkFile(Guid fileId)
    {
      if (fileId.IsEmpty())
        return false;
      var file = RuiFile.GetOpenFile(fileId);
      Controllers.TryRemove(fileId, out var controller);
      if (file != null)
        RuiFile.UnlinkFile(file);
      if (file == null && controller == null)
        return false;
      return true;
    }

    public static bool UnlinkFile(ToolBarFileController controller) => controller != null && UnlinkFile(controller.FileId);

    /// <summary>
    /// Asks for a .rui file to open.
    /// </summary>
    public static DialogResult GetRuiOpenFileName(out string fileName, Control owner = null)
    {
      fileName = null;
      using (var dialog = new OpenFileDialog())
      {
        dialog.Title = Localization.LocalizeString("Open Toolbar File", TabPanelUtilities.Assembly, 4471);
        dialog.Filters.Add(new FileFilter(Localization.LocalizeString("Toolbar files (*.rui)", TabPanelUtilities.Assembly, 4472), ".rui"));
        dialog.CheckFileExists = true;
        var result = dialog.ShowDialog(owner);
        if (result == DialogResult.Ok)
          fileName = dialog.FileName;
        return result;
      }
    }

    #endregion

    #region static: toolbars and menu items

    /// <summary>
    /// Finds a toolbar by name. "Alias.Name" looks only in the file with that alias; a plain name
    /// looks in the default file first, then in the other files.
    /// </summary>
    public static ToolBarController FromToolBarName(string name)
    {
      if (string.IsNullOrWhiteSpace(name))
        return null;
      name = name.Trim();
      var dot = name.IndexOf('.');
      if (dot > 0)
      {
        var file = FromFileAlias(name.Substring(0, dot));
        var toolBar = file?.FindToolBar(name.Substring(dot + 1));
        if (toolBar != null)
          return toolBar;
      }
      var files = AllFileControllers().OrderBy(c => c.FileId == RuiDefaultRui.Id ? 0 : 1);
      foreach (var file in files)
      {
        var toolBar = file.FindToolBar(name);
        if (toolBar != null)
          return toolBar;
      }
      return null;
    }

    ToolBarController FindToolBar(string name)
    {
      ToolBarController found = null;
      ToolBars.IterateToolBars(true, (id, tb) =>
      {
        if (string.Equals(tb.TextString, name, StringComparison.OrdinalIgnoreCase))
          found = tb;
        return found == null;
      });
      return found;
    }

    public static ToolBarController ToolBarFromRuntimeSerialNumber(uint runtimeSerialNumber)
    {
      if (runtimeSerialNumber < 1)
        return null;
      foreach (var file in AllFileControllers())
      {
        ToolBarController found = null;
        file.ToolBars.IterateToolBars(false, (id, tb) =>
        {
          if (tb.RuntimeSerialNumber == runtimeSerialNumber)
            found = tb;
          return found == null;
        });
        if (found != null)
          return found;
      }
      return null;
    }

    public static MenuItemController MenuItemFromId(Guid fileId, Guid menuId, Guid menuItemId)
    {
      var menu = FromFileId(fileId)?.GetMenu(menuId);
      return menu?.MenuItems.GetItem(menuItemId);
    }

    /// <summary>
    /// Shows the toolbar's dock bar in the document's window. A toolbar not yet in a container gets
    /// a new floating container of its own (at placement when given). Returns the dock bar, or null
    /// when the toolbar does not exist.
    /// </summary>
    public static TabPanelDockBar ShowToolBar(RhinoDoc doc, Guid fileId, Guid toolBarId, bool show = true, TabPanelDockBarPlacement placement = null)
    {
      var toolBar = FromFileId(fileId)?.ToolBars.GetItem(toolBarId);
      if (toolBar == null)
        return null;
      var docRuntimeSerialNumber = doc?.RuntimeSerialNumber ?? RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0;
      var dockBar = TabPanelDockBars.FromToolBarId(fileId, toolBarId);
      if (dockBar == null)
      {
        if (!show)
          return null;
        var collection = new TabPanelCollection(docRuntimeSerialNumber) { Name = toolBar.TextString };
        collection.AddToolBar(toolBar, Guid.Empty, Guid.Empty, Guid.Empty);
        dockBar = collection.Create(placement ?? new TabPanelDockBarPlacement
        {
          DockLocation = ControlBarDockLocation.Floating,
          Visible = true,
          DockStyle = ControlBarDockStyle.Any,
        });
        if (dockBar == null)
          return null;
      }
      TabPanelDockBars.Show(docRuntimeSerialNumber, dockBar.Id, show);
      TabPanelDockBars.RecalculateRhinoLayout(docRuntimeSerialNumber);
      return dockBar;
    }

    /// <summary>
    /// Window > Toolbars menu: the toolbars of the file named by "fileId" (all files when empty),
    /// as "names", "ids" (toolbar runtime serial numbers) and "visible" (1 or 0), in one order.
    /// </summary>
    internal static void WindowToolBarsToAddToMenu(NamedParametersEventArgs args)
    {
      args.TryGetGuid("fileId", out var fileId);
      var names = new List<string>();
      var ids = new List<uint>();
      var visible = new List<uint>();
      var docRuntimeSerialNumber = args.DocumentRuntimeSerialNumber();
      if (docRuntimeSerialNumber < 1)
        docRuntimeSerialNumber = RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0;
      foreach (var file in AllFileControllers())
      {
        if (!fileId.IsEmpty() && file.FileId != fileId)
          continue;
        file.ToolBars.IterateToolBars(true, (id, tb) =>
        {
          if (!tb.IsSupportedOnThisPlatform)
            return;
          names.Add(tb.TextString);
          ids.Add(tb.RuntimeSerialNumber);
          var dockBar = TabPanelDockBars.FromToolBarId(file.FileId, tb.Id);
          visible.Add(dockBar != null && TabPanelDockBars.IsVisible(docRuntimeSerialNumber, dockBar.Id) ? 1u : 0u);
        });
      }
      args.Set("names", names);
      args.Set("ids", ids);
      args.Set("visible", visible);
    }

    /// <summary>
    /// Window > Toolbars menu pick: "runtimeId" names the toolbar, whose dock bar is toggled.
    /// </summary>
    internal static void WindowToolBarsMenuOnCommand(NamedParametersEventArgs args)
    {
      if (!args.TryGetUnsignedInt("runtimeId", out var runtimeId))
        return;
      var toolBar = ToolBarFromRuntimeSerialNumber(runtimeId);
      if (toolBar == null)
        return;
      var doc = args.Document() ?? RhinoDoc.ActiveDoc;
      var docRuntimeSerialNumber = doc?.RuntimeSerialNumber ?? 0;
      var dockBar = TabPanelDockBars.FromToolBarId(toolBar.FileId, toolBar.Id);
      var show = dockBar == null || !TabPanelDockBars.IsVisible(docRuntimeSerialNumber, dockBar.Id);
      ShowToolBar(doc, toolBar.FileId, toolBar.Id, show);
    }

    #endregion

    #region instance

    public ToolBarController ToolBar(Guid toolBarId) => ToolBars.GetItem(toolBarId);

    public ToolBarController ToolBar(RuiToolBar toolBar) => toolBar == null ? null : ToolBars.GetItem(toolBar.Id);

    /// <summary>
    /// The toolbar at index in iteration order among those supported on this platform (as
    /// FileToolBarCount counts them), or null.
    /// </summary>
    public ToolBarController ToolBarFromIndex(int index)
    {
      if (index < 0)
        return null;
      var i = 0;
      ToolBarController found = null;
      ToolBars.IterateToolBars(true, (id, tb) =>
      {
        if (tb.IsSupportedOnThisPlatform && i++ == index)
          found = tb;
        return found == null;
      });
      return found;
    }

    public void IterateToolBars(bool includeUnReferenced, Action<Guid, ToolBarController> func) => ToolBars.IterateToolBars(includeUnReferenced, func);

    public bool IterateToolBars(bool includeUnReferenced, Func<Guid, ToolBarController, bool> func) => ToolBars.IterateToolBars(includeUnReferenced, func);

    /// <summary>
    /// A menu of this file, from the menus or the menus that extend the host's.
    /// </summary>
    public MenuController GetMenu(Guid menuId) => Menus.GetMenu(menuId) ?? ExtendMenus.GetMenu(menuId);

    /// <summary>
    /// Adds the toolbars, macros and icons of another controller for the same file that this one
    /// does not have yet.
    /// </summary>
    public void Merge(ToolBarFileController other)
    {
      if (other == null || other == this)
        return;
      other.ToolBars.Iterate((id, tb) =>
      {
        var mine = ToolBars.GetItem(id);
        if (mine == null)
          ToolBars.TryAdd(id, tb);
        else
          mine.Merge(tb);
      });
      other.Macros.Iterate((id, macro) => Macros.TryAdd(id, macro));
      other.Icons.Iterate((id, icon) => Icons.TryAdd(id, icon));
      Modified = true;
    }

    /// <summary>
    /// Reads a controller from a "RhinoUI" diff element of a layout file. A controller for a file
    /// that is open is filled in place; otherwise a detached controller is returned, which the
    /// caller registers or merges.
    /// </summary>
    public static ToolBarFileController FromReader(XmlReader reader, RuiFile file, Guid fileId)
    {
      if (fileId.IsEmpty())
        fileId = file?.Id ?? Guid.Empty;
      if (fileId.IsEmpty())
        return null;
      var controller = FromFileId(fileId) ?? new ToolBarFileController(fileId);
      controller.Read(reader, file);
      return controller;
    }

    void Read(XmlReader reader, RuiFile ruiFile)
    {
      var depth = reader.Depth;
      if (reader.IsEmptyElement)
      {
        reader.Read();
        return;
      }
      reader.Read();
      while (!reader.EOF)
      {
        if (reader.Depth <= depth)
        {
          if (reader.NodeType == XmlNodeType.EndElement)
            reader.Read();
          break;
        }
        if (reader.NodeType != XmlNodeType.Element || reader.Depth != depth + 1)
        {
          reader.Read();
          continue;
        }
        switch (reader.Name)
        {
          case "tool_bars":
            ToolBars.Read(reader, ruiFile);
            break;
          case "macros":
            Macros.Read(reader, ruiFile);
            break;
          case "icons":
            Icons.Read(reader, ruiFile);
            break;
          case "menus":
            Menus.Read(reader, ruiFile);
            break;
          case "extend_rhino_menus":
            ExtendMenus.Read(reader, ruiFile);
            break;
          default:
            reader.Skip();
            break;
        }
      }
    }

    /// <summary>
    /// Writes the runtime changes of this file as a "RhinoUI" element naming the file.
    /// </summary>
    public void Write(RhinoDoc doc, XmlWriter writer)
    {
      writer.WriteStartElement("RhinoUI");
      writer.WriteAttributeValue("major_ver", RuiFile.CurrentMajorVersion);
      writer.WriteAttributeValue("minor_ver", RuiFile.CurrentMinorVersion);
      writer.WriteAttributeValue("guid", FileId);
      ToolBars.Write(writer);
      Macros.Write(writer);
      Icons.Write(writer);
      Menus.Write(doc, writer);
      ExtendMenus.Write(doc, writer);
      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the changes next to the RUI file, as "name.rui_diff.xml".
    /// </summary>
    public bool WriteXmlDiffFile()
    {
      var fileName = FileName;
      if (string.IsNullOrWhiteSpace(fileName))
        return false;
      var settings = new XmlWriterSettings { Indent = true };
      using (var writer = XmlWriter.Create(Path.ChangeExtension(fileName, ".rui_diff.xml"), settings))
      {
        writer.WriteStartDocument();
        Write(RhinoDoc.ActiveDoc, writer);
        writer.WriteEndDocument();
      }
      return true;
    }

    /// <summary>
    /// Writes the file with the runtime changes applied to path. True when written.
    /// </summary>
    public bool WriteRui(string path)
    {
      var source = File;
      if (source == null || string.IsNullOrWhiteSpace(path))
        return false;
      var file = source.CloneRoot();
      Macros.CopyToRuiMacros(file.Macros, source.Macros);
      Menus.CopyToRuiFile(file.Menus, source.Menus);
      ExtendMenus.CopyToRuiFile(file.ExtendMenus, source.ExtendMenus);
      ToolBars.IterateToolBars(true, (id, tb) =>
      {
        var toolBar = tb.ToRui(file.ToolBars, out _);
        if (toolBar != null)
          file.ToolBars.AddItem(toolBar.Id, toolBar);
      });
      // CloneRoot starts the groups and icons empty too: the file's own, then the icons changed at runtime.
      source.ToolBarGroups.Iterate((id, group) => file.ToolBarGroups.AddItem(id, group));
      source.Icons.Iterate((id, icon) => file.Icons.AddItem(id, icon));
      Icons.Iterate((id, icon) => file.Icons.AddItem(id, RuiVectorImage.CloneAsImage(id, file, icon.Name, icon.LightSvg, icon.DarkSvg, icon.Bitmaps)));
      file.AlternateBitmapTableToWrite = source.Bitmaps;
      return new RuiSerializer(file).Write(path) == RuiSerializer.WriteResult.Success;
    }

    /// <summary>
    /// Writes the changes back into the RUI file itself and clears the modified flags.
    /// </summary>
    public void UpdateSourceFile()
    {
      if (WriteRui(FileName))
      {
        ToolBars.Iterate((id, tb) => tb.ClearModified());
        Modified = false;
      }
    }

    public override string ToString() => File?.Alias ?? FileId.ToString();

    #endregion
  }
}
