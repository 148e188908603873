using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml;
using Eto.Drawing;
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.IO
{
  /// <summary>
  /// Interactive tabs file serializer class used to save Rhino user interfaces.
  /// </summary>
  internal class RuiFileSerializer
  {
    #region fields

    private readonly List<Bitmap> _smallBitmapList = new List<Bitmap>();
    private readonly List<Bitmap> _normalBitmapList = new List<Bitmap>();
    private readonly List<Bitmap> _largeBitmapList = new List<Bitmap>();

    /// <summary>
    /// Represents the current Rhino user interface file.
    /// </summary>
    RuiFile File { get; }

    /// <summary>
    /// Represents the xml document that will be serialized.
    /// </summary>
    XmlDocument Document { get; }

    /// <summary>
    /// Represents the root node of the <see cref="Document"/>.
    /// </summary>
    XmlNode Root { get; }

    /// <summary>
    /// Suffix Rhino adds when creating a backup of rui files.
    /// </summary>
    internal const string BackupExtension = ".bak";

    /// <summary>
    /// Our original, incorrect, suffix. Older files may have it; we
    /// migrate-away when we write so clients don't need to know about
    /// the mistake.
    /// </summary>
    private const string LegacyBackupExtension = ".rui_bak";

    #endregion

    #region constructors

    /// <summary>
    /// Initializes the serializer.
    /// </summary>
    public RuiFileSerializer(RuiFile file)
    {
      File = file;
      Document = new XmlDocument();
      // FileOnDiskIsModified checks for this root name when deciding whether a stock file may be
      // replaced.
      Root = Document.CreateElement("RhinoUI");
      Document.AppendChild(Root);
    }
    #endregion

    #region serialization methods

    /// <summary>
    /// Try to serialize the current <see cref="RuiFile">tab ui file</see> to its <see cref="RuiFile.FilePath"/> file path.
    /// </summary>
    /// <returns>True on success, False on failure.</returns>
    public bool TrySerialize()
    {
      return TrySerialize(File.FilePath);
    }
    /// <summary>
    /// Try to serialize the current <see cref="RuiFile">tab ui file</see> to a <param name="filePath" />.
    /// </summary>
    /// <param name="filePath">Target path on disk.</param>
    /// <returns>True on success, False on failure.</returns>
    public bool TrySerialize(string filePath)
    {
      try
      {
        // A read-only file, or one the user may not modify, returns false here without writing an
        // autosave.
        if (Serialize() == false)
          return false;

        string directory = Path.GetDirectoryName(filePath);
        // A bare file name has no directory part and is refused, also without an autosave.
        if (string.IsNullOrEmpty(directory))
          return false;

        if (Directory.Exists(directory) == false)
          Directory.CreateDirectory(directory);

        // The backup is copied before the write, so .bak holds the content from before this save.
        // Each save replaces it, keeping a single generation.
        EnsureBackUp(filePath);

        using var cancellationSource = new CancellationTokenSource();
        // The write is cancelled after 1.5 s. A failed write, or one that throws, leads to an
        // autosave either way.
        cancellationSource.CancelAfter(1500);
        var stampResult = ReadWriteStream.Write(
          filePath, Document.Save, cancellationToken: cancellationSource.Token);
        if (stampResult.IsOk)
        {
          // The main file is saved; move a legacy diff file aside so it
          // no longer shadows the new save on re-read.
          MoveLegacyDiffFile(File);
        }
        else
        {
          // We couldn't save the main file; write an autosave so the
          // changes can be recovered on relaunch.
          CreateAutoSave(File);
        }
        return stampResult.IsOk;
      }
      catch (Exception)
      {
        // best effort: dump to autosave
        CreateAutoSave(File);

        return false;
      }
    }

    /// <summary>
    /// Writes an autosave copy of <paramref name="file"/> to the current scheme folder.
    /// </summary> 
    /// <param name="file">Target file</param>
    public static void CreateAutoSave(RuiFile file)
    {
      try
      {
        string autosavePath = GetAutosavePath(file.Id);
        // No scheme folder means no autosave, without any error.
        if (autosavePath is null)
          return;

        using var cancellationSource = new CancellationTokenSource();
        cancellationSource.CancelAfter(1500);
        // A fresh serializer is used because Serialize appends to Root on every call, and the
        // instance whose save failed may already hold a full document.
        var serializer = new RuiFileSerializer(file);
        if (serializer.Serialize() == false)
          return;

        ReadWriteStream.Write(autosavePath, serializer.Document.Save, cancellationToken: cancellationSource.Token);
      }
      catch
      {
        // best effort - don't block the save or a shutdown path
      }
    }

    /// <summary>
    /// Full path for the autosave of <paramref name="fileId"/> in the
    /// current scheme folder, or <see langword="null"/> when the scheme folder
    /// is unavailable.
    /// </summary>
    internal static string GetAutosavePath(Guid fileId)
    {
      string schemeFolder = FileSettings.GetSchemeFolder();
      if (string.IsNullOrEmpty(schemeFolder))
        return null;

      return Path.Combine(schemeFolder, "autosaves", $"{fileId}.rui");
    }

    /// <summary>
    /// Returns the autosave path when one exists that is more than five seconds
    /// newer than <paramref name="filePath"/> - i.e. a crash-left autosave worth
    /// offering for recovery - otherwise <see langword="null"/>.
    /// </summary>
    internal static string FindNewerAutosave(Guid fileId, string filePath)
    {
      try
      {
        if (string.IsNullOrEmpty(filePath))
          return null;

        string autosavePath = GetAutosavePath(fileId);
        if (autosavePath is null)
          return null;

        WriteStamp? autosaveStamp = ReadWriteStream.Stat(autosavePath);
        if (!autosaveStamp.HasValue)
          return null;

        WriteStamp? fileStamp = ReadWriteStream.Stat(filePath);
        // A missing main file counts as infinitely old, so any autosave is offered.
        var lastWrite = fileStamp.HasValue ? fileStamp.GetValueOrDefault().LastWriteTimeUtc : DateTime.MinValue;
        var delta = autosaveStamp.GetValueOrDefault().LastWriteTimeUtc - lastWrite;
        // Example: an autosave 7 s newer than the file is returned; one 3 s newer, or older, is
        // ignored.
        return delta.TotalSeconds > 5 ? autosavePath : null;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Copies the autosave content onto the target file path.
    /// On success, retires the autosave as <c>.bak</c>; on failure, retains it for a subsequent relaunch
    /// </summary>
    internal static bool TryRecoverAutosave(Guid fileId, string targetFilePath)
    {
      try
      {
        if (string.IsNullOrEmpty(targetFilePath))
          return false;

        string autosavePath = GetAutosavePath(fileId);
        if (autosavePath is null)
          return false;

        // The current target is backed up before it is overwritten.
        EnsureBackUp(targetFilePath);

        // Buffer once rather than re-reading the source for each attempt.
        using var buffer = new MemoryStream();
        if (ReadWriteStream.Read(autosavePath, stream => stream.CopyTo(buffer)).IsErr)
          return false;

        using var cancellationSource = new CancellationTokenSource();
        // Recovery allows 5 s, longer than the 1.5 s given to a normal save.
        cancellationSource.CancelAfter(5000);
        var writeResult = ReadWriteStream.Write(
          targetFilePath,
          stream =>
          {
            // CopyTo above left the buffer at its end. Rewinding inside the callback makes every
            // write attempt copy the whole autosave.
            buffer.Position = 0;
            buffer.CopyTo(stream);
          },
          cancellationToken: cancellationSource.Token);

        if (writeResult.IsErr)
          return false;

        // Only a successful write retires the autosave; every earlier failure returns false and
        // keeps it for the next launch.
        RetireAutosave(autosavePath);
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Renames a recovered autosave with the <c>.bak</c> suffix so a later
    /// launch does not pick it up again.
    /// </summary>
    private static void RetireAutosave(string autosavePath)
    {
      try
      {
        string destination = autosavePath + BackupExtension;

        // File.Move throws when the destination exists, so an older retired autosave is deleted
        // first. Only the most recently recovered one is kept as .bak.
        if (System.IO.File.Exists(destination))
          System.IO.File.Delete(destination);

        System.IO.File.Move(autosavePath, destination);
      }
      catch
      {
        // best effort
      }
    }

    /// <summary>
    /// Ensures uber safe back up file exists for our <see cref="RuiFile">tab user interface file</see>.
    /// Creates a backup file out of the <see cref="RuiFile">tab user interface file</see> if none exists.
    /// </summary>
    /// <param name="filePath"><see cref="string"/> path to check if there exists a backup file around.</param>
    /// <returns><see langword="true" /> if backup file already exists or created on calling; otherwise <see langword="false" />.</returns>
    public static bool EnsureBackUp(string filePath)
    {
      // With no file to copy, nothing is backed up and false is returned.
      if (System.IO.File.Exists(filePath) == false)
      {
        return false;
      }

      try
      {
        string backPath = filePath.EndsWith(BackupExtension, StringComparison.OrdinalIgnoreCase)
          ? filePath
          : filePath + BackupExtension;

        if (System.IO.File.Exists(backPath))
        {
          System.IO.File.Delete(backPath);
        }

        // Legacy .rui_bak files anywhere in that folder are removed on every backup, not only the
        // one belonging to this file.
        DeleteLegacyBackups(Path.GetDirectoryName(filePath));

        System.IO.File.Copy(filePath, backPath, true);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Delete legacy '.rui_bak' files in the specified folder.
    /// </summary>
    /// <param name="folderPath">The folder path to scan for legacy backup files.</param>
    /// <param name="searchOption">Whether to search only the top directory or also include subdirectories.</param>
    /// <remarks>
    /// This is part of a migration step to a new backup file naming convention. We delete any 
    /// legacy backup files to avoid confusion with the new '.bak' backup files.
    /// </remarks>
    internal static void DeleteLegacyBackups(string folderPath, SearchOption searchOption = SearchOption.TopDirectoryOnly)
    {
      if (!Directory.Exists(folderPath))
        return;

      var legacyBackupFiles = Directory.EnumerateFiles(folderPath, $"*{LegacyBackupExtension}", searchOption);
      foreach (var legacyBackupFile in legacyBackupFiles)
      {
        try
        {
          System.IO.File.Delete(legacyBackupFile);
        }
        catch
        {
          // best effort
        }
      }
    }

    /// <summary>
    /// Writes user interface data into a <param name="stream">memory stream</param>.
    /// </summary>
    /// <param name="stream">Warning: method will not close, dispose, or read/write any other components.</param>
    /// <returns>True on success, False on failure.</returns>
    public bool TrySerialize(Stream stream)
    {
      if (Serialize() == false)
        return false;

      Document.Save(stream);
      return true;
    }

    /// <summary>
    /// Gets the <see cref="RuiFile"/> ID diff file name.
    /// </summary>
    public static string GetDiffFileName(Guid id, string filePath)
    {
      string fileName = Path.GetFileNameWithoutExtension(filePath);
      if (string.IsNullOrEmpty(fileName))
        return string.Empty;

      string prefix = string.Empty;
      // Example: for the stock id, a path ending in "Name.rui" gives
      // "Rhino.UI.Resources.rui.Name_<id>.xml"; for any other id it gives "Name_<id>.xml". A path
      // without a file name gives an empty string.
      if (id == RuiFile.DefaultRuiId)
        prefix = "Rhino.UI.Resources.rui.";

      return $"{prefix}{fileName}_{id}.xml";
    }

    /// <summary>
    /// Gets the <see cref="RuiFile"/> ID diff file path to look for on disk.
    /// </summary>
    public static string GetDiffPath(Guid id, string filePath)
    {
      string name = GetDiffFileName(id, filePath);
      // ':' is not allowed in Windows folder names, so a scheme name such as "A: B" maps to the
      // folder "A__B".
      return Path.Combine(FileSettings.GetDataFolder(true), "settings", RhinoApp.SchemeName.Replace(": ", "__"), name);
    }

    /// <summary> Renames the legacy diff file of <paramref name="file"/> with a '_bak.xml' suffix. </summary> 
    private static void MoveLegacyDiffFile(RuiFile file)
    {
      if (FileSettingsService.PreventSettingsWriteOut)
        return;

      string legacyDiffPath = GetDiffPath(file.Id, file.FilePath);
      if (!System.IO.File.Exists(legacyDiffPath))
        return;

      // Move it aside with a '_bak.xml' suffix; failures are logged.
      try
      {
        // Every ".xml" in the path is replaced, e.g. "Name_<id>.xml" becomes "Name_<id>_bak.xml".
        // If that target already exists, Move throws and the failure is only logged.
        System.IO.File.Move(legacyDiffPath, legacyDiffPath.Replace(".xml", "_bak.xml"));
      }
      catch (Exception error)
      {
        HostUtils.LogDebugEvent($"RUI save: could not move legacy diff file {legacyDiffPath}: {error.Message}");
      }
    }

    /// <summary>
    /// Serialize <see cref="RuiFile"/> to Xml document.
    /// </summary>
    private bool Serialize()
    {
      // ensure our file is write-able
      if (File.IsReadOnly)
      {
        return false;
      }

      // check if we have user permission to modify.
      if (!File.HasUserPermissionToModify)
      {
        return false;
      }

      // We save each file as the latest supported version
      File.Version = new Version(5, 0);

      // forcefully re-check modified state for stock RUI.
      if (System.IO.File.Exists(File.FilePath) && File.Id == RuiFile.DefaultRuiId)
      {
        if (RuiFileCallback.IsModified?.Invoke(File) ?? false)
        {
          File.SetModifiedFlag();
        }
      }

      // Serialize the major root nodes and attributes.
      AddAttributes(Root, CreateAttribute("major_ver", 5),
                        CreateAttribute("minor_ver", 0),
                        CreateAttribute("guid", File.Id),
                        CreateAttribute("localize", File.Localize),
                        CreateAttribute("default_language_id", (int)File.DefaultLocale),
                        CreateAttribute("sidebar_one", File.InitialSideBar),
                        CreateAttribute("dpi_scale", File.DpiScale));

      if (File.Id == RuiFile.DefaultRuiId)
      {
        // EnsureDefaults reads this attribute back, and a stock file saved with modified="False"
        // is replaced by the bundled copy on its next run. bool.ToString gives "True" or "False",
        // both of which bool.TryParse accepts.
        AddAttributes(Root, CreateAttribute("modified", File.ModifiedFlag));
      }

      SerializeExtendRhinoMenus();

      SerializeRhinoMenus();

      SerializeToolBarGroups();
      SerializeToolBars();

      // Order matters. SerializeToolBars and SerializeMacros run ResolveIconAndBitmapIds, which
      // can assign new icon ids. Icons and bitmaps are written after them so they carry the same
      // ids as the bitmap_id attributes.
      SerializeMacros();
      SerializeIcons();

      SerializeBitmaps();

      SerializeScripts();
      SerializeLayouts();

      return true;
    }

    #region <extend_rhino_menus/>

    /// <summary>
    /// Serialized extended menus.
    /// </summary>
    private void SerializeExtendRhinoMenus()
    {
      // <extend_rhino_menus>
      var extendRhinoMenusNode = CreateElement("extend_rhino_menus");
      Root.AppendChild(extendRhinoMenusNode);

      // extend rhino menus
      foreach (RhinoMenu extendRhinoMenu in File.ExtendedMenus)
      {
        AddMenu(extendRhinoMenu, extendRhinoMenusNode);
      }

      AddAttributes(Root);
    }

    /// <summary>
    /// Add serialization node for a <see cref="Structures.RhinoMenu" />
    /// </summary>
    private void AddMenu(RhinoMenu menu, XmlNode parent)
    {
      if (menu == null)
        return;

      // <menu>, <!-- a tab menu -->
      var menuNode = CreateElement("menu",
                                      CreateAttribute("guid", menu.Id.ToString().ToLowerInvariant(), Guid.Empty.ToString().ToLowerInvariant()),
                                      CreateAttribute("platforms", menu.Platforms, FilePlatform.All, FilePlatform.None),
                                      CreateAttribute("ExtendRhinoMenu", menu.ExtendRhinoMenu, string.Empty));
      AddText(menuNode, menu.Name);
      // Submenus nest inside their parent's menu element recursively, and a menu element is
      // attached to its parent only after its children are built.
      foreach (var element in menu)
      {
        if (element is RhinoMenuItem item)
        {
          // <menu_item>, <!-- a tab menu item -->
          var menuItemNode = CreateElement("menu_item",
                                              CreateAttribute("guid", item.Id.ToString().ToLowerInvariant(), Guid.Empty.ToString().ToLowerInvariant()),
                                              CreateAttribute("platforms", item.Platforms, FilePlatform.All, FilePlatform.None),
                                              CreateAttribute("ExtendRhinoMenu", item.ExtendRhinoMenu, string.Empty),
                                              CreateAttribute("item_type", item.ItemType.ToString().ToLowerInvariant(), RhinoToolbarMenuItemType.Normal.ToString().ToLowerInvariant()));
          AddText(menuItemNode, item.Name);
          // Menu items write macro_id for exactly the macros GetMacroFromMenu collects, so each
          // one also gets a macro_item.
          if (item.Macro != null)
          {
            if (item.Macro.IsEmpty() == false)
            {
              // <macro_id>, <!-- the item's attached tab macro id -->
              var macroNode = CreateElement("macro_id", item.Macro.Id.ToString());
              menuItemNode.AppendChild(macroNode);
            }
          }

          menuNode.AppendChild(menuItemNode);
        }
        else if (element is RhinoMenu subMenu)
        {
          AddMenu(subMenu, menuNode);
        }
      }

      parent.AppendChild(menuNode);
    }

    #endregion



    #region <rhino_menus/>

    /// <summary>
    /// Serialized menus.
    /// </summary>
    private void SerializeRhinoMenus()
    {
      // <menus>
      var rhinoMenusNode = CreateElement("menus");
      Root.AppendChild(rhinoMenusNode);

      // standard rhino menus
      foreach (RhinoMenu rhinoMenu in File.Menus)
        AddMenu(rhinoMenu, rhinoMenusNode);

      AddAttributes(Root);
    }

    #endregion

    #region <tool_bar_groups/>

    /// <summary>
    /// Serializes toolbar groups; only for files before version 6.
    /// </summary>
    private void SerializeToolBarGroups()
    {
      if (File.Version.Major >= 6)
        return;

      //  <tool_bar_groups>
      var rootNode = CreateElement("tool_bar_groups");
      Root.AppendChild(rootNode);
      AddAttributes(Root);

      foreach (var group in File.Groups)
      {
        // Groups without toolbars or without a name are not written.
        if (group.Children.Count == 0)
          continue;

        if (group.Name.IsEmpty())
          continue;

        // <tool_bar_group>
        var groupNode = CreateElement("tool_bar_group",
                                      CreateAttribute("guid", group.Id),
                                      CreateAttribute("dock_bar_guid64", group.Info?.Id.ToString().ToLowerInvariant(), string.Empty, Guid.Empty.ToString().ToLowerInvariant()),
                                      CreateAttribute("active_tool_bar_group", group.SelectedItemId),
                                      // single tab groups should still be a group node with one child.
                                      CreateAttribute("single_file", false),
                                      CreateAttribute("hide_single_tab", false),
                                      CreateAttribute("point_floating", group.FloatingPoint, PointF.Empty));
        AddText(groupNode, group.Name);

        // We need to resolve the toolbar names at the time of record to store at group level.
        // note: some groups may not belong in this file and the data is incorrect.
        foreach (var item in group.Items)
        {
          // <tool_bar_group_item>
          NewToolBar toolbar = item.GetToolBar(File);
          if (toolbar == null)
          {
            HostUtils.LogDebugEvent($"RUI save: group item {item.ItemId} in group {group.Id} refers to toolbar {item.ToolbarId}, which is not in file {File.Id}. Skipped.");
            continue;
          }

          var toolbarItemNode = CreateElement("tool_bar_group_item",
                                              CreateAttribute("guid", item.ItemId, Guid.Empty),
                                              CreateAttribute("major_version", "1"),
                                              CreateAttribute("minor_version", "1"));

          // Group items carry only the English-US toolbar name.
          AddText(toolbarItemNode, toolbar.Name, "text", Locale.English_US);
          if (toolbar.SideBarItemId != Guid.Empty)
          {
            var sidebarGroupNode = CreateElement("sidebar", toolbar.SideBarItemId.ToString(), CreateAttribute("guid", NewToolBar.DefaultSidebarId));
            toolbarItemNode.AppendChild(sidebarGroupNode);
          }

          // <tool_bar_id>
          var toolbarIdNode = CreateElement("tool_bar_id", toolbar.Id.ToString());
          toolbarItemNode.AppendChild(toolbarIdNode);

          groupNode.AppendChild(toolbarItemNode);
        }

        if (group.Info is DockingInfo info)
        {
          // <dock_bar_info>
          XmlNode dockBarNode = CreateElement("dock_bar_info",
                                              CreateAttribute("dpi_scale", info.DpiScale),
                                              CreateAttribute("dock_bar", info.DockBar),
                                              CreateAttribute("docking", info.Docking),
                                              CreateAttribute("horz", info.Horizontal),
                                              CreateAttribute("visible", info.Visible),
                                              CreateAttribute("floating", info.Floating),
                                              CreateAttribute("mru_float_style", info.MruFloatStyle),
                                              CreateAttribute("bar_id", info.BarId),
                                              CreateAttribute("mru_width", info.MruWidth),
                                              CreateAttribute("point_pos", info.PointPosition),
                                              CreateAttribute("float_point", info.FloatPoint),
                                              CreateAttribute("rect_mru_dock_pos", info.MruDockBounds, RectangleF.Empty),
                                              CreateAttribute("dock_location", info.DockLocation.ToString().ToLowerInvariant(), ContainerDockLocation.None.ToString().ToLowerInvariant()),
                                              CreateAttribute("float_size", info.FloatSize));

          groupNode.AppendChild(dockBarNode);
        }


        rootNode.AppendChild(groupNode);
      }
    }

    #endregion

    #region <tool_bars/>
    /// <summary>
    /// Serializes all <see cref="NewToolBar"/> items and their alike.
    /// </summary>
    private void SerializeToolBars()
    {
      // <tool_bars>
      var rootNode = CreateElement("tool_bars");
      Root.AppendChild(rootNode);

      // standard tool bars
      // <tool_bar>
      var toolbarMap = new Dictionary<Guid, NewToolBar>(File.Toolbars.Count());
      foreach (var toolbar in File.Toolbars)
      {
        if (toolbar is null)
          continue;

        if (toolbar.Id == Guid.Empty)
          continue;

        // Skip duplicate toolbar ids; duplicates would break the file.
        if (!toolbarMap.ContainsKey(toolbar.Id))
          toolbarMap.Add(toolbar.Id, toolbar);
      }

      foreach (var toolbar in toolbarMap.Values)
      {
        ResolveIconAndBitmapIds(toolbar.Icon);
        var iconId = toolbar.Icon.Id;

        // <tool_bar>
        var toolbarNode = CreateElement("tool_bar",
                                        CreateAttribute("guid", toolbar.Id),
                                        CreateAttribute("platforms", toolbar.Platforms, FilePlatform.All, FilePlatform.None),
                                        CreateAttribute("bitmap_id", iconId, Guid.Empty),
                                        CreateDisplayStyleAttribute("item_display_style", toolbar.ItemDisplayStyle, ButtonDisplayMode.Bitmap),
                                        CreateAttribute("LastTornOffSize", toolbar.LastTornOffSize, Size.Empty, new Size(-1, -1)));
        AddText(toolbarNode, toolbar.Name);

        AddItems(toolbarNode, toolbar.Items);

        rootNode.AppendChild(toolbarNode);
      }

      AddAttributes(Root);
    }

    /// <summary>
    /// Rewrites the icon in place, so the in-memory file keeps the chosen ids after saving.
    /// Afterwards icon.Id matches the id of each theme that is kept.
    /// </summary>
    private void ResolveIconAndBitmapIds(ToolbarIcon icon)
    {
      if (icon.Id == icon.Light.Id && icon.Id == icon.Dark.Id)
        return;

      if (icon.Id == icon.Light.Id && icon.Dark is EmptyIcon)
        return;

      if (icon.Light.Id == icon.Dark.Id)
      {
        icon.Id = icon.Light.Id;
        return;
      }

      // light and dark theme cannot be different Rhino icons.
      if (icon.Light is SvgResourceIcon light && icon.Dark is SvgResourceIcon)
      {
        // OriginalResourceId is recorded only the first time, so repeated saves keep the earliest
        // id. It is written as the icon's resource attribute.
        if (icon.OriginalResourceId == Guid.Empty)
          icon.OriginalResourceId = icon.Id;

        icon.Id = light.Id;
        icon.Light = new SvgResourceIcon(light.Id, false);
        icon.Dark = new SvgResourceIcon(light.Id, true);
        return;
      }

      // one is from Rhino, perhaps from a bundle? the other must be custom.
      if (icon.Light is SvgIcon svgLight && icon.Dark is SvgResourceIcon)
      {
        if (icon.OriginalResourceId == Guid.Empty)
          icon.OriginalResourceId = icon.Id;

        // The custom light SVG is kept under a new id and the bundled dark one is dropped.
        icon.Id = Guid.NewGuid();
        icon.Light = new SvgIcon(icon.Id, svgLight.Svg);
        icon.Dark = default(EmptyIcon);
        return;
      }

      if (icon.Dark is SvgIcon svgDark && icon.Light is SvgResourceIcon)
      {
        if (icon.OriginalResourceId == Guid.Empty)
          icon.OriginalResourceId = icon.Id;

        icon.Id = Guid.NewGuid();
        icon.Dark = new SvgIcon(icon.Id, svgDark.Svg);
        icon.Light = default(EmptyIcon);
        return;
      }

      // custom icons are now SVG
      if (icon.Light is SvgIcon br && icon.Dark is EmptyIcon)
      {
        icon.Id = br.Id;
        return;
      }

      // bitmaps keep their images; the icon takes the id of a kept bitmap.
      if (icon.Light is BitmapIcon || icon.Dark is BitmapIcon)
      {
        icon.Id = icon.Light is BitmapIcon ? icon.Light.Id : icon.Dark.Id;
        return;
      }

      // icons are either Rhino or Custom SVG
      icon.Id = Guid.NewGuid();
      icon.Light = ToSvg(icon.Light, icon.Id);
      icon.Dark = ToSvg(icon.Dark, icon.Id);
    }

    private static SvgIcon ToSvg(IIcon icon, Guid id)
    {
      // A resource icon with no SVG text yields an SvgIcon holding an empty string rather than
      // null.
      return icon is SvgIcon light ? new SvgIcon(id, light.Svg) : icon is SvgResourceIcon dark ? new SvgIcon(id, dark.Svg ?? string.Empty) : new SvgIcon(id);
    }

    /// <summary>
    /// Serialize localized text to respective xml locale structures.
    /// </summary>
    private void AddText(XmlNode toolbarNode, LocaleText name, string key = "text", params Locale[] filter)
    {
      if (name.IsEmpty())
        return;

      // <text>
      var textNode = CreateElement(key);

      // Emit locale_<id> entries only for translations that differ from the
      // English display text. American English is always emitted
      // as it acts as the reference locale used to determine which non-English
      // entries are redundant.
      bool hasEnglishUsText = name.TryGetStringForLocale(Locale.English_US, out string englishUsText);
      foreach (var pair in name)
      {
        if (filter.Length > 0 && !filter.Contains(pair.Key))
          continue;

        // Example: with English-US "Box", a German entry "Box" is dropped while a French "Boîte"
        // is kept.
        if (hasEnglishUsText && pair.Key != Locale.English_US && string.Equals(pair.Value, englishUsText, StringComparison.Ordinal))
          continue;

        string id = $"{(int)pair.Key}";
        var localeKey = $"locale_{id}";
        var localeNode = CreateElement(localeKey, pair.Value);
        textNode.AppendChild(localeNode);
      }

      // When the filter or the English comparison removes every entry, no text element is written
      // at all.
      if (textNode.HasChildNodes == false)
        return;

      toolbarNode.AppendChild(textNode);
    }

    /// <summary>
    /// Adds tool bar and group items to their parents.
    /// </summary>
    private void AddItems(XmlNode toolbarNode, IEnumerable<ToolbarItem> items)
    {
      foreach (var item in items)
      {
        if (item == null || item.Id == Guid.Empty) continue;

        // <tool_bar_item>
        var toolbarItemNode = CreateElement("tool_bar_item",
                                 CreateAttribute("guid", item.Id),
      CreateDisplayStyleAttribute("button_display_mode", item.DisplayStyle, ButtonDisplayMode.Inherit),
                                 CreateAttribute("button_style",
              item.Style == ButtonStyle.Bitmap ? "normal" :
              item.Style == ButtonStyle.Separator ? "spacer" :
              item.Style == ButtonStyle.Sticky ? "sticky" :
              item.Style == ButtonStyle.ComboBox ? "combo" : string.Empty, string.Empty, "normal"),
                                 CreateAttribute("display_style_from_parent", item.DisplayStyleFromParent, true),
                                 CreateAttribute("platforms", item.Platforms, FilePlatform.All, FilePlatform.None),
                                 CreateAttribute("ImportedFromFileGuid", item.ImportedFromFileGuid, Guid.Empty),
                                 CreateAttribute("ImportedFromItemGuid", item.ImportedFromItemGuid, Guid.Empty)
                                 );


        // RH-77832 default toolbar buttons in RUI files do not have text,
        // the name is in the macro button text.
        if (ItemNameMirrorsMacro(item))
          AddText(toolbarItemNode, item.Name, "text", Locale.English_US);
        else
          AddText(toolbarItemNode, item.Name);

        // <left_macro_id>, 
        ToolbarMacro macro;
        macro = item.Left;
        if (macro != null)
        {
          // An item with an icon keeps its left_macro_id even when the macro is empty, matching
          // WritesLeftMacro, which also writes that macro.
          if (macro.IsEmpty() == false || item.Icon.IsEmpty() is false)
          {
            var leftMacroNode = CreateElement("left_macro_id", macro.Id.ToString());
            toolbarItemNode.AppendChild(leftMacroNode);
          }
        }

        // <right_macro_id>
        macro = item.Right;
        if (macro != null)
        {
          if (macro.IsEmpty() == false)
          {
            var rightMacroNode = CreateElement("right_macro_id", macro.Id.ToString());
            toolbarItemNode.AppendChild(rightMacroNode);
          }
        }

        // <link>
        if (item.Link.Id != Guid.Empty)
        {
          var linkNode = CreateElement("link", item.Link.Id.ToString(),
                                              CreateAttribute("style", item.Link.Style.ToString().ToLowerInvariant(), LinkStyle.None.ToString().ToLowerInvariant(), string.Empty),
                                              CreateAttribute("source_file_guid",
                                                              item.Link.SourceFileId.ToString().ToLowerInvariant(),
                                                              Guid.Empty.ToString().ToLowerInvariant(),
                                                              File.Id.ToString().ToLowerInvariant(),
                                                              string.Empty)
                                   );
          toolbarItemNode.AppendChild(linkNode);
        }

        // <!-- record to toolbar item node. -->
        toolbarNode.AppendChild(toolbarItemNode);
      }
    }

    /// <summary>
    /// True if the item's name equals the text declared on its left macro, in which case
    /// the serializer omits the item name and lets the macro button text supply it.
    /// </summary>
    private bool ItemNameMirrorsMacro(ToolbarItem item)
    {
      return MacroButtonTexts.TryGetValue(item.Left.Id, out LocaleText macroText)
        && macroText != null && macroText.Equals(item.Name);
    }

    private string GetDisplayStyle(ButtonDisplayMode style)
    {
      switch (style)
      {
        case ButtonDisplayMode.BitmapAndText: return "control_and_text";
        case ButtonDisplayMode.Bitmap: return "control_only";
        case ButtonDisplayMode.Text: return "text_only";
        case ButtonDisplayMode.Inherit: return string.Empty;
        default: return string.Empty;
      }
    }
    #endregion

    #region <macros/>

    private void SerializeMacros()
    {
      // <macros>
      var macroListNode = CreateElement("macros");
      Root.AppendChild(macroListNode);

      var macroMap = new Dictionary<Guid, MacroWritingClosure>(1000);
      foreach (var toolbar in File.Toolbars)
      {
        foreach (var item in toolbar.Items)
        {
          ResolveIconAndBitmapIds(item.Icon);

          // These tests match the ones AddItems uses to write left_macro_id and right_macro_id, so
          // every macro id written on a toolbar item gets a macro_item here.
          bool willWriteLeft = WritesLeftMacro(item);
          bool willWriteRight = item.Right.IsEmpty() is false;

          if (willWriteLeft)
            if (!macroMap.TryGetValue(item.Left.Id, out var entry) | !entry.Left)
              macroMap[item.Left.Id] = new MacroWritingClosure(item.Left,
                                                               true,
                                                               () => WriteMacro(item.Left, item.Icon.Id));

          if (willWriteRight)
            if (!macroMap.TryGetValue(item.Right.Id, out var entry) | !entry.Left)
              macroMap[item.Right.Id] = new MacroWritingClosure(item.Right,
                                                                false,
                                                                () => WriteMacro(item.Right, item.Icon.Id));
        }
      }

      var macrosFromMenus = GetMacroFromMenu(File.Menus);
      macrosFromMenus.AddRange(GetMacroFromMenu(File.ExtendedMenus));

      foreach (var macro in macrosFromMenus)
      {
        // The menu pass covers menu macros that no toolbar item uses - not
        // all macros belong to toolbar buttons.
        if (!macroMap.TryGetValue(macro.Id, out _))
          macroMap[macro.Id] = new MacroWritingClosure(macro,
                                                       true,
                                                       () => WriteMacro(macro));
      }

      // SerializeMacro the macro lists for each toolbar and group object
      foreach (MacroWritingClosure entry in macroMap.Values)
      {
        // <macro_item>
        var macroNode = entry.Closure();
        macroListNode.AppendChild(macroNode);
      }
    }

    /// <summary>
    /// Gets a list of macros inside each menu.
    /// </summary>
    private List<ToolbarMacro> GetMacroFromMenu(IEnumerable<RhinoMenu> menus)
    {
      var macros = new List<ToolbarMacro>();

      foreach (var menu in menus)
      {
        macros.AddRange(GetMacroFromMenu(menu));
      }

      return macros;
    }

    /// <summary>
    /// Iterates a menu's children recursively to get the macro inside it.
    /// </summary>
    /// <param name="menu">Menu where we extract the macros.</param>
    private List<ToolbarMacro> GetMacroFromMenu(RhinoMenu menu)
    {
      var items = new List<ToolbarMacro>();

      foreach (var element in menu)
      {
        if (element is RhinoMenuItem item)
        {
          if (item.Macro != null)
          {
            if (item.Macro.IsEmpty() == false)
            {
              items.Add(item.Macro);
            }
          }
        }
        else if (element is RhinoMenu subMenu)
        {
          items.AddRange(GetMacroFromMenu(subMenu));
        }
      }

      return items;
    }

    /// <summary>
    /// Serializes a <see cref="ToolbarMacro"/>.
    /// </summary>
    private XmlNode WriteMacro(ToolbarMacro macro, Guid bitmapId = default(Guid))
    {
      XmlNode macroNode = CreateElement("macro_item",
                                         CreateAttribute("guid", macro.Id),
                                         CreateAttribute("platforms", macro.Platforms, FilePlatform.All, FilePlatform.None),
                                         CreateAttribute("bitmap_id", bitmapId, Guid.Empty));
      if (MacroButtonTexts.TryGetValue(macro.Id, out LocaleText macroButtonText) && macroButtonText != null)
      {
        AddText(macroNode, macroButtonText, "button_text");
      }
      AddText(macroNode, macro.MenuText, "menu_text");
      // The tooltip is written only when it differs from the menu text.
      if (!macro.MenuText.Equals(macro.TooltipText))
      {
        AddText(macroNode, macro.TooltipText, "tooltip");
      }
      if (string.IsNullOrEmpty(macro.Script) == false)
      {
        XmlNode scriptNode = CreateElement("script", macro.Script);
        macroNode.AppendChild(scriptNode);
      }
      return macroNode;
    }

    /// <summary>
    /// An item writes its <c>left_macro_id</c> unless it is macroless and iconless.
    /// </summary>
    private static bool WritesLeftMacro(ToolbarItem item)
    {
      return !item.Left.IsEmpty() || !item.Icon.IsEmpty();
    }

    /// <summary>
    /// Cached value of <see cref="MacroButtonTexts"/>.
    /// </summary>
    private Dictionary<Guid, LocaleText> PrivateMacroButtonTexts { get; set; }

    /// <summary>
    /// Button texts by left macro id, for macros whose items all share one name.
    /// </summary>
    private Dictionary<Guid, LocaleText> MacroButtonTexts
    {
      get
      {
        // Computed once per serializer on first use, which is AddItems during SerializeToolBars.
        // Later changes to the file's items are not reflected.
        if (PrivateMacroButtonTexts is not null)
          return PrivateMacroButtonTexts;

        // Collect the name each macro's left button (likely to be) uses while scanning all the item data
        // Item names differing from their own macro's name, or missing, are marked invalid
        var possibleNames = new Dictionary<Guid, LocaleText>(1000);
        var macroButtonTextsInvalid = new HashSet<Guid>();
        foreach (var toolbar in File.Toolbars)
        {
          foreach (var item in toolbar.Items)
          {
            if (item is null || item.Id == Guid.Empty)
              continue;

            // A macro used on any right button never gets button text, whatever its left uses are.
            macroButtonTextsInvalid.Add(item.Right.Id);

            if (item.Name.IsEmpty() || !WritesLeftMacro(item))
            {
              macroButtonTextsInvalid.Add(item.Left.Id);
              continue;
            }

            // The first item name seen becomes the candidate, and a later item with a different
            // name disqualifies the macro. Example: two items on macro M both named "Box" give M
            // the button text "Box"; a third item named "Cube" leaves M with none.
            if (!possibleNames.TryGetValue(item.Left.Id, out var possibleName))
              possibleNames[item.Left.Id] = item.Name;
            else if (!possibleName.Equals(item.Name))
              macroButtonTextsInvalid.Add(item.Left.Id);
          }
        }

        // remove invalid texts collected for the proposed left macros
        foreach (var invalidText in macroButtonTextsInvalid)
          possibleNames.Remove(invalidText);

        PrivateMacroButtonTexts = possibleNames;
        return possibleNames;
      }
    }

    /// <summary>
    /// A deferred writer of one macro node.
    /// </summary>
    private record struct MacroWritingClosure(ToolbarMacro Macro, bool Left, Func<XmlNode> Closure);
    #endregion

    #region <bitmaps/>

    /// <summary>
    /// Represents the small bitmap table xml element.
    /// </summary>
    private XmlNode SmallBitmapTable { get; set; }

    /// <summary>
    /// Represents the normal bitmap table xml element.
    /// </summary>
    private XmlNode NormalBitmapTable { get; set; }

    /// <summary>
    /// Represents the large bitmap table xml element.
    /// </summary>
    private XmlNode LargeBitmapTable { get; set; }
    private void SerializeBitmaps()
    {
      // <bitmaps>
      XmlNode bitmapsNode = Document.CreateElement("bitmaps");
      Root.AppendChild(bitmapsNode);

      // <small_bitmap>
      SmallBitmapTable = CreateElement("small_bitmap", CreateAttribute("item_width", 16), CreateAttribute("item_height", 16));
      bitmapsNode.AppendChild(SmallBitmapTable);

      // <normal_bitmap>
      NormalBitmapTable = CreateElement("normal_bitmap", CreateAttribute("item_width", 24), CreateAttribute("item_height", 24));
      bitmapsNode.AppendChild(NormalBitmapTable);

      // <large_bitmap>
      LargeBitmapTable = CreateElement("large_bitmap", CreateAttribute("item_width", 32), CreateAttribute("item_height", 32));
      bitmapsNode.AppendChild(LargeBitmapTable);

      // with a big icon index we populate the bitmap map.
      foreach (var toolbar in File.Toolbars)
      {
        // Icons are not deduplicated here. Each toolbar or item use adds its own bitmap_item and
        // atlas cell, once for every theme that is a bitmap.
        AddIconsToTable(toolbar.Icon);
        foreach (var item in toolbar.Items)
        {
          AddIconsToTable(item.Icon);
        }
      }

      // with the bitmap table sizes in our hands we then insert the icons in the corresponding tables.

      // <bitmap>
      SaveBitmapTexture(SmallBitmapTable, _smallBitmapList, 16);
      SaveBitmapTexture(NormalBitmapTable, _normalBitmapList, 24);
      SaveBitmapTexture(LargeBitmapTable, _largeBitmapList, 32);
    }

    /// <summary>
    /// Saves bitmap texture atlas.
    /// </summary>
    /// <param name="table">Xml parent table where we will save the corresponding bitmap textures.</param>
    /// <param name="bitmapList">Bitmaps to place in the atlas.</param>
    /// <param name="size">Image size, it should be a square avariable sides.</param>
    private void SaveBitmapTexture(XmlNode table, List<Bitmap> bitmapList, int size)
    {
      // Only the three table sizes are laid out; anything outside 16 to 32 writes no atlas.
      if (size < 16 || size > 32) return;

      if (bitmapList.Count == 0)
        return;

      // define columns and rows.
      int rows = (int)Math.Floor(Math.Pow(bitmapList.Count, 0.5));
      int columns = (int)Math.Ceiling(bitmapList.Count / (double)rows);

      // define bitmap size.
      int width = size * rows;
      int height = size * columns;

      // define bitmap texture atlas
      using var bitmap = new Bitmap(width, height, PixelFormat.Format32bppRgba);
      {
        using var data = bitmap.Lock();
        int horizontal = 0, vertical = 0;
        for (int i = 0; i < bitmapList.Count; i++)
        {
          // populate image data.
          var image = bitmapList[i];
          using var imageData = image.Lock();

          // The wrap test runs before each cell is filled, so icon i lands at column i % rows and
          // line i / rows. That position matches the index AddBitmapItem recorded for it.
          if (horizontal >= bitmap.Width)
          {
            horizontal = 0;
            vertical += size;
          }

          // Images larger than the cell are cropped to its top-left square; smaller ones sit in
          // the cell's top-left corner.
          var row = Math.Min(image.Height, size);
          var column = Math.Min(image.Width, size);
          for (int j = 0; j < row; j++)
          {
            for (int k = 0; k < column; k++)
            {
              var pixel = imageData.GetPixel(k, j);
              // Only pixels with some alpha are copied; a fully transparent source pixel leaves
              // the atlas pixel as it was created.
              if ((pixel.Ab > 0) is false)
                continue;

              data.SetPixel(horizontal + k, vertical + j, pixel);
            }
          }

          horizontal += size;
        }
      }

      // create atlas
      var textureBytes = bitmap.ToByteArray(ImageFormat.Png);
      if (textureBytes is null || textureBytes.Length == 0)
        return;

      // add line breaks to bitmap source.
      var xmlBitmapSource = Convert.ToBase64String(textureBytes, Base64FormattingOptions.InsertLineBreaks);
      var bitmapNode = CreateElement("bitmap", xmlBitmapSource);

      table.AppendChild(bitmapNode);
    }

    /// <summary>
    /// Adds icons to bitmap table map.
    /// </summary>
    private void AddIconsToTable(ToolbarIcon icon)
    {
      if (icon == null)
        return;

      if (icon.Light is BitmapIcon lightBitmap)
      {
        AddBitmapItem(SmallBitmapTable, lightBitmap, 16);
        AddBitmapItem(NormalBitmapTable, lightBitmap, 24);
        AddBitmapItem(LargeBitmapTable, lightBitmap, 32);
      }

      if (icon.Dark is BitmapIcon darkBitmap)
      {
        AddBitmapItem(SmallBitmapTable, darkBitmap, 16);
        AddBitmapItem(NormalBitmapTable, darkBitmap, 24);
        AddBitmapItem(LargeBitmapTable, darkBitmap, 32);
      }
    }

    private int SmallIndex { get; set; }
    /// <summary>
    /// Per-serializer counters starting at 0, so each table's indices run 0, 1, 2, ... in the order
    /// the bitmaps were added.
    /// </summary>
    private int NormalIndex { get; set; }
    private int LargeIndex { get; set; }

    /// <summary>
    /// Adds a bitmap item to its corresponding xml bitmap table.
    /// </summary>
    /// <param name="table">Xml table where we save the bitmap.</param>
    /// <param name="bitmapIcon">Bitmap image.</param>
    /// <param name="size">Denotes the pixel size of the image.</param>
    private void AddBitmapItem(XmlNode table, BitmapIcon bitmapIcon, int size)
    {
      // valid checks
      if (table == null)
        return;

      if (bitmapIcon == null)
        return;

      if (bitmapIcon.Id == Guid.Empty)
        return;

      var bitmap = bitmapIcon.GetBitmap(size);
      if (bitmap is null)
        return;

      // bitmap index in the texture atlas.
      int index = size switch
      {
        16 => SmallIndex++,
        24 => NormalIndex++,
        32 => LargeIndex++,
        _ => -1
      };
      if (index < 0)
        return;

      // <bitmap_item>
      var bitmapNode = CreateElement("bitmap_item", CreateAttribute("guid", bitmapIcon.Id, Guid.Empty), CreateAttribute("index", index));

      table.AppendChild(bitmapNode);

      // add bitmap item to corresponding table bitmap list.
      GetBitmapCollection(size).Add(bitmap);
    }

    /// <summary>
    /// Gets the bitmap list that belongs to the given pixel size.
    /// </summary>
    private List<Bitmap> GetBitmapCollection(int size)
    {
      switch (size)
      {
        case 16: return _smallBitmapList;
        case 24: return _normalBitmapList;
        case 32: return _largeBitmapList;
        default: return new List<Bitmap>();
      }
    }
    #endregion
    private void SerializeScripts()
    {
      // <scripts>
      XmlNode scriptsNode = Document.CreateElement("scripts");
      Root.AppendChild(scriptsNode);
    }

    private void SerializeIcons()
    {
      // <icons>
      XmlNode iconsNode = Document.CreateElement("icons");
      Root.AppendChild(iconsNode);

      // Collect the set of icons referenced by the file, deduplicated by id.
      // Each toolbar carries its own icon entry besides the entries of its items' icons.
      var icons = new Dictionary<Guid, ToolbarIcon>();
      foreach (var toolbar in File.Toolbars)
      {
        // The toolbar's own icon is stored even when its id is empty or already present, replacing
        // any earlier entry. Item icons keep the first entry per id.
        icons[toolbar.Icon.Id] = toolbar.Icon;
        foreach (var item in toolbar.Items)
        {
          var itemIcon = item?.Icon;
          if (itemIcon is null || itemIcon.Id == Guid.Empty)
            continue;

          if (!icons.ContainsKey(itemIcon.Id))
            icons[itemIcon.Id] = itemIcon;
        }
      }

      foreach (ToolbarIcon icon in icons.Values)
      {
        if (icon.Light is BitmapIcon || icon.Dark is BitmapIcon)
          continue; // bitmaps go in the dedicated <bitmaps> section

        // Icons taken from Rhino's own resources are not written.
        if (icon.Light is SvgResourceIcon && icon.Dark is SvgResourceIcon)
          continue;

        // A parse error from InnerXml drops only this icon; the remaining icons are still written.
        try
        {
          // <icon guid="...">
          XmlNode iconNode = CreateElement("icon",
                                           CreateAttribute("guid", icon.Id),
                                           CreateAttribute("resource", icon.OriginalResourceId, Guid.Empty));

          // <light>
          if (icon.Light is SvgIcon br && string.IsNullOrEmpty(br?.Svg) is false)
          {
            // Text before "<svg", such as an XML declaration, is cut off because InnerXml cannot
            // take a declaration inside an element. An SVG with no "<svg" tag writes no theme
            // node.
            var brIndex = br.Svg.IndexOf("<svg");
            if (brIndex > -1)
            {
              XmlElement lightNode = CreateElement("light");
              lightNode.InnerXml = br.Svg.Substring(brIndex);
              iconNode.AppendChild(lightNode);
            }
          }

          // <dark>
          if (icon.Dark is SvgIcon dr && string.IsNullOrEmpty(dr?.Svg) is false)
          {
            var dIndex = dr.Svg.IndexOf("<svg");
            if (dIndex > -1)
            {
              XmlElement darkNode = CreateElement("dark");
              darkNode.InnerXml = dr.Svg.Substring(dIndex);
              iconNode.AppendChild(darkNode);
            }
          }

          // Don't write out empty nodes.
          if (iconNode.HasChildNodes is false)
            continue;

          // </icon>
          iconsNode.AppendChild(iconNode);
        }
        catch (Exception)
        {

        }
      }
    }

    /// <summary>
    /// Added in version 6 and 7.
    /// </summary>
    private void SerializeLayouts()
    {
      if (File.Version.Major < 6)
        return;

      // <window_layouts>
      var layoutElement = CreateElement("window_layouts");

      foreach (var layout in File.Workspaces)
      {
        // Layouts owned by another file are not written into this one.
        if (layout.SourceId != File.Id)
          continue;

        // <window_layout version="1">
        var workspaceElement = CreateElement("window_layout",
                                             CreateAttribute("version", layout.Version));
        AddText(workspaceElement, layout.Name);
        {
          XmlElement node = workspaceElement;
          if (node != null)
          {
            XmlElement leftSiteElement = CreateElement("left");
            SerializeItems(leftSiteElement, layout.Left);
            XmlElement rightSiteElement = CreateElement("right");
            SerializeItems(rightSiteElement, layout.Right);
            XmlElement topSiteElement = CreateElement("top");
            SerializeItems(topSiteElement, layout.Top);
            XmlElement bottomSiteElement = CreateElement("bottom");
            SerializeItems(bottomSiteElement, layout.Bottom);
            XmlElement floatingElement = CreateElement("floating");
            SerializeItems(floatingElement, layout.Floating.Values);

            node.AppendChild(leftSiteElement);
            node.AppendChild(rightSiteElement);
            node.AppendChild(topSiteElement);
            node.AppendChild(bottomSiteElement);
            node.AppendChild(floatingElement);
            layoutElement.AppendChild(node);
          }
        }
      }

      Root.AppendChild(layoutElement);
    }

    private void SerializeItems(XmlElement node, IEnumerable<FloatingDockSite> floating)
    {
      foreach (var site in floating)
      {
        // window_layout > floating.
        var floaterNode = CreateElement("floater",
                                        CreateAttribute("location", site.Placement.Location),
                                        CreateAttribute("size", site.Placement.Size));
        node.AppendChild(floaterNode);
      }
    }

    private void SerializeItems(XmlElement node, OrientatedDockSite site)
    {

    }


    /// <summary>
    /// Create new xml element with specified attributes.
    /// </summary>
    private XmlElement CreateElement(string name, params XmlAttribute[] attributes)
    {
      return CreateElement(name, string.Empty, attributes);
    }

    /// <summary>
    /// Creates a new element with a value, 
    /// these are typically leaf nodes denoting attribute content.
    /// </summary>
    private XmlElement CreateElement(string name, string value = null, params XmlAttribute[] attributes)
    {
      var element = Document.CreateElement(name);
      // A null or empty value leaves the element without text.
      if (string.IsNullOrEmpty(value) is false)
        element.InnerText = value;

      AddAttributes(element, attributes);
      return element;
    }

    /// <summary>
    /// Appends the non-null attributes to the node.
    /// </summary>
    private void AddAttributes(XmlNode node, params XmlAttribute[] attributes)
    {
      if (node?.Attributes == null)
        return;

      // A null entry is how CreateAttribute signals "omit", so it is skipped.
      foreach (XmlAttribute attribute in attributes)
      {
        if (attribute == null)
          continue;

        node.Attributes.Append(attribute);
      }
    }

    /// <summary>
    /// Creates a new attribute with given name, value and default value or empty valid.
    /// </summary>
    /// <param name="name">Attribute name.</param>
    /// <param name="value">Attribute value.</param>
    /// <param name="defaultValue">Attribute default value, useful for evaluating if attributes need to be serialized.</param>
    /// <returns>XmlAttribute instance containing given name, value and default values.</returns>
    private XmlAttribute CreateAttribute(string name, string value, string defaultValue = null)
    {
      if (string.IsNullOrEmpty(value))
        return null;

      // Defaults compare case-insensitively, so "Normal" against a default of "normal" is omitted.
      // A null or empty value is omitted too.
      if (string.Equals(value, defaultValue, StringComparison.InvariantCultureIgnoreCase))
        return null;

      var attribute = Document.CreateAttribute(name);
      attribute.Value = value;
      return attribute;
    }

    private XmlAttribute CreateDisplayStyleAttribute(string name, ButtonDisplayMode style, ButtonDisplayMode defaultValue)
    {
      // Inherit is never written, whatever the default.
      if (style == ButtonDisplayMode.Inherit)
        return null;

      if (style == defaultValue)
        return null;

      return CreateAttribute(name, GetDisplayStyle(style));
    }

    /// <summary>
    /// Creates a new attribute with given name whose value is the value's string form,
    /// or empty when the value is null.
    /// </summary>
    private XmlAttribute CreateAttribute(string name, object value)
    {
      // This overload always produces an attribute, with a null value giving an empty one. Calls
      // with only a name and a non-string value resolve here, not to the defaults overload.
      XmlAttribute attribute = Document.CreateAttribute(name);
      attribute.Value = value?.ToString() ?? string.Empty;

      return attribute;
    }

    /// <summary>
    /// Creates a new attribute with a value that will automatically check against the
    /// passed default values and only add the attribute if none of the passed default values
    /// are equal to the value.
    /// </summary>
    private XmlAttribute CreateAttribute(string name, object value, params object[] defaultValues)
    {
      if (value == null)
        return null;

      foreach (var defaultValue in defaultValues)
      {
        // Equals on boxed values needs matching types: a Guid value only matches a Guid default,
        // and a string only matches a string.
        if (value.Equals(defaultValue))
          return null;
      }

      return CreateAttribute(name, value);
    }

    #endregion

    #region static methods

    /// <summary>
    /// Ensures the default rui files are on disk when there isn't any prior modifications made to them yet by the user.
    /// </summary>
    /// <param name="assembly">Assembly holding the default rui resources.</param>
    /// <param name="defaultFolderPath">Folder where the rui files will be checked.</param>
    internal static void EnsureDefaults(Assembly assembly, string defaultFolderPath)
    {
      var names = assembly.GetManifestResourceNames();
      if (names == null)
        return;

      if (string.IsNullOrEmpty(defaultFolderPath))
        return;

      if (Directory.Exists(defaultFolderPath) == false)
        Directory.CreateDirectory(defaultFolderPath);

      foreach (var name in names)
      {
        if (name.EndsWith(".rui", StringComparison.OrdinalIgnoreCase) == false)
        {
          continue;
        }

        // split our name into subnames, e.g.
        //"Rhino.UI.Resources.gripper.Bar.rui"
        //{ "Rhino", "UI", "Resources", "gripper", "Bar", "rui" };
        var split = name.Split(['.'], StringSplitOptions.RemoveEmptyEntries);
        if (split.Length < 2)
        {
          continue;
        }

        // second to last subname with extension, 
        // in our example this will be "Bar.rui"
        var fileName = split[split.Length - 2] + ".rui";
        var ruiFilePath = Path.Combine(defaultFolderPath, fileName);

        // Only a file that is missing, or whose root carries modified="false" in any case, is
        // replaced by the bundled copy. Anything FileOnDiskIsModified cannot read counts as
        // modified and is left alone.
        if (System.IO.File.Exists(ruiFilePath) == false || FileOnDiskIsModified(ruiFilePath) == false)
        {
          Stream ruiTemplateStream = assembly.GetManifestResourceStream(name);
          if (ruiTemplateStream is not null)
          {
            try
            {
              using (TextReader reader = new StreamReader(ruiTemplateStream))
              {
                string content = reader.ReadToEnd();
                System.IO.File.WriteAllText(ruiFilePath, content);
              }
            }
            catch
            {
              // not much to do about this, a user could have screwed with the file
              // in a manner that is confusing to Rhino if we attempt to rewrite it here
              // we just skip that file, don't write and allow for continuation.
            }
          }
        }
      }
    }

    /// <summary>
    /// Checks if a system file is modified
    /// </summary>
    private static bool FileOnDiskIsModified(string ruiFilePath)
    {
      try
      {
        using (var reader = XmlReader.Create(ruiFilePath))
        {
          var content = reader.MoveToContent();
          if (content != XmlNodeType.Element)
          {
            return true; // no root, check for corruption.
          }

          // The expected name is the root element the constructor creates.
          if (reader.LocalName != "RhinoUI")
          {
            return true; //root is invalid entry, someone screwed with it, reset file.
          }

          bool modified;
          // A missing attribute makes GetAttribute return null, which TryParse rejects, so a file
          // without the flag counts as modified.
          if (bool.TryParse(reader.GetAttribute("modified"), out modified) == false)
          {
            return true; // attribute corrupt, reset file.
          }

          return modified;
        }
      }
      catch
      {
        // Can't check if the file is modified, consider modified
        return true;
      }
    }

    #endregion
  }
}
