/*
 * Loads, caches and saves the window layout XML (containers.xml in the roaming profile folder),
 * which records dock bars, dock sites, referenced toolbar files and UI settings. On Windows, one
 * static instance is read from disk once and can be replaced through Push. On Mac, each window
 * controller gets its own cached instance, keyed by runtime serial number through
 * MRDocumentModelWindowControllerMap. On a cache miss for another window, the last active
 * document's layout is written to disk and then read back for the new window. Reading is a
 * forward-only XmlReader walk: Read checks the RhinoUI root attributes and hands each known child
 * element to a section reader, which stops at the next element at or above its own depth.
 * Exceptions are passed to DumpException and become a null or false result.
 */
using Rhino.UI.Internal.RuiIo;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Rhino.UI.Internal.TabPanels
{
  internal class PlacementFile
  {
    #region runing on
    /// <summary>
    /// Lazily filled platform flags; null until RunningOnMac or RunningOnWindows is first read,
    /// then fixed.
    /// </summary>
    static bool? _runningOnMac;
    static bool? _runningOnWindows;
    /// <summary>
    /// Mac only: serial number of the window whose layout was last loaded or activated. While it is
    /// null, the next cache miss subscribes the ActiveDocumentChanged handler, and that miss also
    /// sets it, so the handler is attached only once.
    /// </summary>
    static uint? _lastActiveWindow;
    /// <summary>
    /// Windows only: the shared layout, read from disk on first request and replaced by Push.
    /// </summary>
    static PlacementFile _placementFile;

    /// <summary>
    /// Serializes the layout into memory first and creates containers.xml only afterwards, so an
    /// exception in WritePlacementFile leaves the existing file untouched. The name is the
    /// localized default layout name, with no collection filter and exportAll false.
    /// </summary>
    internal static void WriteFile(Rhino.RhinoDoc doc)
    {
      try
      {
        using (var backup_stream = new MemoryStream())
        using (var xml_writer = XmlWriterExtension.Create(backup_stream, System.Text.Encoding.UTF8))
        {
          TabPanelDockBars.WritePlacementFile(doc, xml_writer, Localization.LocalizeString("Default Window Layout", TabPanelUtilities.Assembly, 3076), null, false);
          xml_writer.Flush();
          backup_stream.Position = 0;

          // Passing true lets GetFileName create the profile folder if it is missing.
          var file_name = GetFileName(true);

          using (var file = new FileStream(file_name, FileMode.Create, FileAccess.Write))
          {
            backup_stream.WriteTo(file);
            file.Flush();
            file.Close();
          }
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
    }

    /// <summary>
    /// Writes the layout to the caller's stream and rewinds it to 0 so the caller can read it from
    /// the start, which requires a seekable stream. Returns false, after logging, on any exception.
    /// </summary>
    internal static bool Write(Rhino.RhinoDoc doc, Stream stream, string worksessionName, TabPanelCollection collectionToExport, bool exportAll)
    {
      try
      {
        using (var xml_writer = XmlWriterExtension.Create(stream, System.Text.Encoding.UTF8))
        {
          TabPanelDockBars.WritePlacementFile(doc, xml_writer, worksessionName, collectionToExport, exportAll);
          xml_writer.Flush();
          stream.Position = 0;
          return true;
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
        return false;
      }
    }

    /// <summary>
    /// Evaluates HostUtils once and stores the answer in the nullable field, so later calls only
    /// read the field.
    /// </summary>
    public static bool RunningOnMac { get => _runningOnMac ?? (_runningOnMac = Rhino.Runtime.HostUtils.RunningOnOSX).Value; }
    public static bool RunningOnWindows { get => _runningOnWindows ?? (_runningOnWindows = Rhino.Runtime.HostUtils.RunningOnWindows).Value; }
    #endregion // running on

    #region placement file
    /// <summary>
    /// A null document becomes serial 0, which on Mac fails the controller lookup and yields null.
    /// </summary>
    public static PlacementFile Instance(Rhino.RhinoDoc doc) => Instance(doc?.RuntimeSerialNumber ?? 0);

    /// <summary>
    /// On Windows the serial is ignored and the shared layout is returned. On Mac the document
    /// serial is translated to its window controller's serial, and null is returned when the
    /// document has no controller.
    /// </summary>
    public static PlacementFile Instance(uint docRuntimeSerialNumber)
    {
      if (RunningOnWindows)
        return FromRuntimeSerialNumber(0u);

      if (!MRDocumentModelWindowControllerMap.TryGetRuntimeSerialNumber(docRuntimeSerialNumber, out var rsn))
        return null;

      return FromRuntimeSerialNumber(rsn);
    }

    /// <summary>
    /// Mac cache miss, example: window 5 is active and window 9 is requested without a cached
    /// layout. Document 5's layout is written to containers.xml, the file is read back, and the
    /// result is cached under 9, so window 9 starts from window 5's latest layout.
    /// </summary>
    public static PlacementFile FromRuntimeSerialNumber(uint runtimeSerialNumber)
    {
      if (RunningOnWindows)
      {
        return _placementFile ?? (_placementFile = ReadFile());
      }

      if (!MRDocumentModelWindowControllerMap.IsValidSerialNumber(runtimeSerialNumber))
        return null;

      var file = MRDocumentModelWindowControllerMap.TryGetCachedPlacementFile(runtimeSerialNumber);
      if (file == null)
      {
        if (!_lastActiveWindow.HasValue)
        {
          // Records an activated window only if it already has a cached layout, so the next cache
          // miss saves the layout of a window that really has one.
          Rhino.RhinoDoc.ActiveDocumentChanged += (sender, e) =>
          {
            if (e.Document is not null && MRDocumentModelWindowControllerMap.TryGetRuntimeSerialNumber(e.Document, out var rsn))
            {
              if (MRDocumentModelWindowControllerMap.TryGetCachedPlacementFile(rsn) is not null)
                _lastActiveWindow = rsn;
            }
          };
        }
        else if (_lastActiveWindow.Value != runtimeSerialNumber)
        {
          // The document lookup can return null, for example after the window has gone away; then
          // nothing is written.
          var doc = MRDocumentModelWindowControllerMap.Document(_lastActiveWindow.Value);
          if (doc is not null)
            PlacementFile.WriteFile(doc);
        }

        _lastActiveWindow = runtimeSerialNumber;
        file = ReadFile();
        if (file is not null)
        {
          // Macs will always create a PlacementFile
          // We can tell that there was not a file in the profile folder if all the dock bars are not visible
          if (file.DockBars.FirstOrDefault(i => i.Item2.Placement.Visible) == null)
          {
            if (WindowLayouts.Default?.File is not null)
              file = WindowLayouts.Default.File;
          }

          // Only a non-null result is cached, so a failed read is retried on the next request.
          MRDocumentModelWindowControllerMap.SetCachedPlacementFile(runtimeSerialNumber, file);
        }
      }

      return file;
    }

    /// <summary>
    /// A null file is ignored. On Mac the file is dropped silently when the document has no window
    /// controller.
    /// </summary>
    internal static void Push(Rhino.RhinoDoc doc, PlacementFile file)
    {
      if (file is null)
        return;

      if (RunningOnWindows)
      {
        _placementFile = file;
        return;
      }

      if (!MRDocumentModelWindowControllerMap.TryGetRuntimeSerialNumber(doc?.RuntimeSerialNumber ?? 0, out uint rsn))
        return;

      MRDocumentModelWindowControllerMap.SetCachedPlacementFile(rsn, file);
    }

    /// <summary>
    /// The first call fixes whether containers.xml existed at startup. When the file is missing,
    /// the last restored layout setting is reset and the default layout's file is returned, which
    /// may itself be null. Any exception yields null.
    /// </summary>
    private static PlacementFile ReadFile()
    {
      try
      {
        var file_name = GetFileName(false);

        if (_containersXmlExistedAtStartup == null)
          _containersXmlExistedAtStartup = File.Exists(file_name);

        if (!File.Exists(file_name))
        {
          TabPanelSettings.ResetLastRestoredWindowLayout();
          return WindowLayouts.Default?.File;
        }

        // FileShare.Read allows other readers to open the file while it is being parsed.
        using (var file = new FileStream(file_name, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read))
        {
          return FromStream(file, false);
        }

      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }

      return null;
    }

    /// <summary>
    /// Tri-state: null until checked by ReadFile or the property below, then never changed.
    /// </summary>
    static bool? _containersXmlExistedAtStartup;

    internal static bool ContainersXmlExistedAtStartup
    {
      get
      {
        // if the _containersXmlExistedAtStartup is null, Check to see if it exists
        // it is possible that it was created when the user did something like
        // hide the sidebar and it tried SaveContainersFile. Once it is set we cannot
        // change _containersXmlExistedAtStartup.
        if (_containersXmlExistedAtStartup == null)
        {
          _containersXmlExistedAtStartup = File.Exists(GetFileName(false));
          if (_containersXmlExistedAtStartup == false)
          {
            TabPanelSettings.ResetLastRestoredWindowLayout();
          }
        }
        return _containersXmlExistedAtStartup.Value;
      }
    }

    /// <summary>
    /// A null stream yields null. Parsing begins at the stream's current position, and parse errors
    /// are logged and yield null.
    /// </summary>
    internal static PlacementFile FromStream(Stream stream, bool fromReadOnlySource)
    {
      try
      {


        if (stream is null)
          return null;
        using (XmlReader reader = XmlReader.Create(stream))
        {
          return Read(reader, fromReadOnlySource);
        }

      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }

      return null;
    }

    /// <summary>
    /// Returns null unless the root is a RhinoUI element with a major version above 0 and a minor
    /// version of 0 or more. Each section reader consumes its own subtree and leaves the reader on
    /// the following node, so the loop does not advance after calling one. An unknown element
    /// advances just one node, so its children are still visited and dispatched if their names
    /// match a section.
    /// </summary>
    public static PlacementFile Read(XmlReader reader, bool fromReadOnlySource)
    {
      try
      {
        // On success the reader is left on the root element or its last attribute. That is not an
        // element node, so the first pass of the loop just advances into the content.
        if (!ReadRootElement(reader, out int major_version, out int minor_version, out string workspace_name, out RuiSupportedPlatform? platform))
          return null;

        PlacementFile file = new PlacementFile(major_version, minor_version, workspace_name, platform, fromReadOnlySource);

        do
        {
          if (reader.NodeType == XmlNodeType.Element)
          {
            // file_name & plug_in_file
            switch (reader.Name)
            {
              case "files":
                file.ReadFiles(reader, false);
                break;
              case "plug_in_files":
                file.ReadFiles(reader, true);
                break;
              case "name":
                // A name element overrides a name attribute already applied from the root.
                file.WindowLayoutNameText.Read(reader);
                break;
              case "dock_bars":
                file.ReadDockBars(reader);
                break;
              case "last_collection_panel_was_in":
                file.ReadLastCollectionList(reader);
                break;
              case "dock_sites":
                file.ReadDockSites(reader);
                break;
              case "referenced_rui_files":
                file.ReadReferencedRuiFiles(reader);
                break;
              case "ui_settings":
                // Settings stays null when the file has no ui_settings element.
                file.Settings = UiSettings.Read(reader);
                break;
              default:
                reader.Read();
                break;
            }
          }
          else
            reader.Read();
        }
        while (!reader.EOF);

        return file;
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }

      return null;
    }

    public UiSettings Settings { get; private set; }

    #endregion // placement file

    #region referenced rui files
    /// <summary>
    /// Depth walk shared by the section readers. Example: referenced_rui_files at depth 1 holds
    /// rui_file children at depth 2; meeting the sibling dock_sites at depth 1 ends the loop and
    /// leaves the reader on it for the dispatcher. End tags are not Element nodes, so they are just
    /// skipped.
    /// </summary>
    private void ReadReferencedRuiFiles(XmlReader reader)
    {
      try
      {
        int my_depth = reader.Depth;

        reader.Read();

        do
        {
          if (reader.NodeType == XmlNodeType.Element)
          {
            if (reader.Depth <= my_depth)
              return;

            if (reader.Name == "rui_file")
              ReadReferencedRuiFile(reader);
            else
              reader.Read();
          }
          else
            reader.Read();
        }
        while (!reader.EOF);
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
    }

    /// <summary>
    /// Child order matters here. A modifications element is bound to the most recently read
    /// source_rui_file. If none has been read yet, it gets a null file and the rui_file guid
    /// attribute is used as its id instead.
    /// </summary>
    private void ReadReferencedRuiFile(XmlReader reader)
    {
      try
      {
        int my_depth = reader.Depth;

        // read attributes
        var rui_file_guid = Guid.Empty;
        string source = string.Empty;
        Guid plugInGuid = Guid.Empty;

        while (reader.MoveToNextAttribute())
        {
          switch (reader.Name)
          {
            case "guid":
              rui_file_guid = reader.ValueToGuid();
              break;
            case "source":
              source = reader.Value;
              break;
            case "plug_in_guid":
              plugInGuid = reader.ValueToGuid();
              break;
          }
        }

        // Attribute nodes are one level deeper than their element. So the depths are equal only
        // when there were no attributes and the reader is still on the element, which then has to
        // be entered explicitly.
        if (my_depth == reader.Depth)
          reader.Read();

        RuiFile sourceFile = null;
        do
        {
          if (reader.NodeType == XmlNodeType.Element)
          {
            if (reader.Depth <= my_depth)
              return;

            switch (reader.Name)
            {
              case "modifications":
                // AddReadSourceFiles ignores nulls, so a modifications block without a RhinoUI
                // child adds nothing.
                AddReadSourceFiles(null, ReadController(reader, sourceFile, rui_file_guid, plugInGuid, source));
                break;
              case "source_rui_file":
                sourceFile = ReadRuiFile(reader, plugInGuid, source);
                AddReadSourceFiles(sourceFile, null);
                break;
              default:
                reader.Read();
                break;
            }
          }
          else
            reader.Read();
        }
        while (!reader.EOF);
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
    }

    /// <summary>
    /// Both lists are created on first use and stay null when the file has no such entries.
    /// </summary>
    private void AddReadSourceFiles(RuiFile sourceFile, ToolBarFileController toolBarFileController)
    {
      if (sourceFile is not null)
        (SourceFilesRead ?? (SourceFilesRead = new List<RuiFile>())).Add(sourceFile);

      if (toolBarFileController is not null) 
        (FileControllersRead ?? (FileControllersRead = new List<ToolBarFileController>())).Add(toolBarFileController);
    }

    public List<RuiFile> SourceFilesRead { get; private set; }
    public List<ToolBarFileController> FileControllersRead {  get; private set; }

    /// <summary>
    /// Returns the controller for the first RhinoUI child, or null if the section ends first. The
    /// id comes from the source file when there is one, otherwise from the guid attribute.
    /// Returning right after FromReader leaves the reader wherever FromReader stopped, and the
    /// caller's loop carries on from there.
    /// </summary>
    private ToolBarFileController ReadController(XmlReader reader, RuiFile file, Guid fileId, Guid plugInId, string source)
    {
      try
      {
        int my_depth = reader.Depth;

        reader.Read();

        ToolBarFileController toolBarFileController = null;

        do
        {
          if (reader.NodeType == XmlNodeType.Element)
          {
            if (reader.Depth <= my_depth)
              return toolBarFileController;

            if (reader.Name == "RhinoUI")
            {
              toolBarFileController = ToolBarFileController.FromReader(reader, file, (file is not null) ? file.Id : fileId);
              return toolBarFileController;
            }
            else
              reader.Read();
          }
          else
            reader.Read();
        }
        while (!reader.EOF);

        return toolBarFileController;
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }

      return null;
    }

    /// <summary>
    /// Unlike ReadController, this keeps scanning after a RhinoUI child, so if there are several,
    /// the last one parsed wins.
    /// </summary>
    private RuiFile ReadRuiFile(XmlReader reader, Guid plugInId, string source)
    {
      try
      {
        int my_depth = reader.Depth;

        reader.Read();

        RuiFile file = null;

        do
        {
          if (reader.NodeType == XmlNodeType.Element)
          {
            if (reader.Depth <= my_depth)
              return file;

            if (reader.Name == "RhinoUI")
              file = RuiFile.FromXmlReader(reader, RuiFileSource.File, plugInId, source, null);
            else
              reader.Read();
          }
          else
            reader.Read();
        }
        while (!reader.EOF);

        return file;
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }

      return null;
    }

    #endregion // referenced rui files

    #region helpers

    /// <summary>
    /// createIfNotExists is passed through as the folder lookup's second argument.
    /// </summary>
    internal static string GetFileName(bool createIfNotExists) => Path.Combine(TabPanelUtilities.GetRoamingProfileFolder(true, createIfNotExists), "containers.xml");

    #endregion // helpers

    /// <summary>
    /// The -1 defaults are always replaced by the constructor with the values read from the root.
    /// </summary>
    public int MajorVersion { get; } = -1;
    public int MinorVersion { get; } = -1;
    /// <summary>
    /// Reflects the running host, not the file; the file's value is kept in PlatformRead.
    /// </summary>
    public RuiSupportedPlatform Platform { get; } = Rhino.Runtime.HostUtils.RunningOnOSX ? RuiSupportedPlatform.Mac : RuiSupportedPlatform.Windows;
    public RuiText WindowLayoutNameText { get; } = new RuiText();
    /// <summary>
    /// Kept in file order. Lookups are linear scans, and if ids repeat, the first entry wins.
    /// </summary>
    public ConcurrentQueue<Tuple<Guid, PlacementFileDockBar>> DockBars { get; } = new ConcurrentQueue<Tuple<Guid, PlacementFileDockBar>>();
    /// <summary>
    /// Keyed by location, so a later dock_site with the same location replaces an earlier one.
    /// </summary>
    public ConcurrentDictionary<ControlBarDockLocation, PlacementFileDockSite> DockSites { get; } = new ConcurrentDictionary<ControlBarDockLocation, PlacementFileDockSite>();

    /// <summary>
    /// Keyed by the entry's guid attribute, or by its plug-in guid when that is all a plug-in entry
    /// has.
    /// </summary>
    internal ConcurrentQueue<Tuple<Guid, RuiFileInfo>> RuiFiles { get; } = new ConcurrentQueue<Tuple<Guid, RuiFileInfo>>();
    internal ConcurrentQueue<Tuple<Guid, RuiFileInfo>> PlugInRuiFiles { get; } = new ConcurrentQueue<Tuple<Guid, RuiFileInfo>>();

    private PlacementFile(int majorVersion, int minorVersion, string workspaceName, RuiSupportedPlatform? platform, bool fromReadOnlySource)
    {
      MajorVersion = majorVersion;
      MinorVersion = minorVersion;
      PlatformRead = platform;
      FromReadOnlySource = fromReadOnlySource;

      // finish the work in parse root element
      if (!string.IsNullOrWhiteSpace(workspaceName))
        WindowLayoutNameText.Text = workspaceName;
    }

    public RuiSupportedPlatform? PlatformRead { get; }
    public bool FromReadOnlySource { get; }

    /// <summary>
    /// Returns false at once when either id is empty.
    /// </summary>
    public bool ContainsGroupCollection(Guid fileId, Guid groupId)
    {
      if (fileId.IsEmpty() || groupId.IsEmpty())
        return false;

      return DockBars.FirstOrDefault(i => (i.Item2.SourceGroupFileId == fileId && i.Item2.SourceGroupId == groupId)) != null;
    }

    /// <summary>
    /// An empty id returns false without scanning.
    /// </summary>
    public bool DockBarsTryGetValue(Guid id, out PlacementFileDockBar value)
    {
      value = (id == Guid.Empty) ? null : DockBars.FirstOrDefault(i => i.Item1 == id)?.Item2;
      return value != null;
    }

    #region private
    /// <summary>
    /// The do-while first sees the element itself, whose name matches no case, and then each
    /// attribute. Any platform value with the Mac flag becomes Mac and any other parsed value
    /// becomes Windows; an unparsable value leaves platform null. Example: major_ver=1 and
    /// minor_ver=0 give true, while a missing or unreadable major_ver stays -1 and gives false.
    /// </summary>
    private static bool ReadRootElement(XmlReader reader, out int majorVersion, out int minorVersion, out string workspaceName, out RuiSupportedPlatform? platform)
    {
      int version = -1;
      majorVersion = minorVersion = version;
      workspaceName = null;
      platform = null;

      if (!reader.IsStartElement())
        return false;

      if (!reader.NameEquals("RhinoUI"))
        return false;

      do
      {
        switch (reader.Name)
        {
          case "major_ver":
            majorVersion = reader.ValueToInt(-1);
            break;
          case "minor_ver":
            minorVersion = reader.ValueToInt(-1);
            break;
          case "name":
            workspaceName = reader.Value;
            break;
          case "created_on_platform":
            if (Enum.TryParse(reader.Value, out RuiSupportedPlatform _platform))
              platform = (((_platform & RuiSupportedPlatform.Mac) != RuiSupportedPlatform.Mac) ? RuiSupportedPlatform.Windows : RuiSupportedPlatform.Mac);
            break;
        }
      }
      while (reader.MoveToNextAttribute());


      return (majorVersion > 0 && minorVersion >= 0);
    }

    /// <summary>
    /// Uses the same depth walk as the other sections and always returns true.
    /// </summary>
    private bool ReadFiles(XmlReader reader, bool plugInFiles)
    {
      int my_depth;
      my_depth = reader.Depth;
      reader.Read();

      do
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          if (reader.Depth <= my_depth)
            return true;

          if (reader.Name == "file_name")
            ReadFileName(reader, plugInFiles);
          else
            reader.Read();
        }
        else
          reader.Read();
      }
      while (!reader.EOF);

      return true;
    }

    /// <summary>
    /// One entry from files or plug_in_files. NewId comes from the new_guid attribute and is empty
    /// when that attribute is absent.
    /// </summary>
    public class RuiFileInfo
    {
      public RuiFileInfo(Guid newId, Guid plugInId, RuiFileSource source, string fileName)
      {
        NewId = newId;
        PlugInId = plugInId;
        Source = source;
        FileName = fileName;
      }

      public Guid NewId { get; }
      public Guid PlugInId { get; }
      public RuiFileSource Source { get; }
      public string FileName { get; }
    }

    /// <summary>
    /// In plug-in lists, guid and plug_in_guid each fill the other when one is missing. A source
    /// attribute overrides the default source, which is PlugIn for plug_in_files and File
    /// otherwise. Example: &lt;file_name plug_in_guid="P"&gt;x.rui&lt;/file_name&gt; under
    /// plug_in_files enqueues (P, info) with plugInId P and source PlugIn.
    /// </summary>
    private bool ReadFileName(XmlReader reader, bool plugInFiles)
    {
      int my_depth;
      my_depth = reader.Depth;
      Guid id = Guid.Empty;
      Guid newId = Guid.Empty;
      Guid plugInId = Guid.Empty;
      var ruiFileSource = plugInFiles ? RuiFileSource.PlugIn : RuiFileSource.File;
      bool sourceAttributeExist = false;
      while (reader.MoveToNextAttribute())
      {
        switch (reader.Name)
        {
          case "guid":
            id = reader.ValueToGuid();
            if (plugInFiles && plugInId.IsEmpty())
              plugInId = id;
            break;
          case "new_guid":
            newId = reader.ValueToGuid();
            break;
          case "plug_in_guid":
            plugInId = reader.ValueToGuid();
            if (plugInFiles && id.IsEmpty())
              id = plugInId;
            break;
          case "source":
            ruiFileSource = reader.ValueToEnum(ruiFileSource);
            sourceAttributeExist = true;
            break;
        }
      }
      // Moves from the element, or its last attribute, to its first child node or, for an empty
      // element, to the next node.
      reader.Read();

      // An entry that has a source attribute but no id is skipped and nothing is enqueued.
      if (id == Guid.Empty && sourceAttributeExist)
        return true;

      do
      {
        switch (reader.NodeType)
        {
          case XmlNodeType.Element:
            if (reader.Depth <= my_depth)
              return true;
            else
              reader.Read();
            break;

          // Only the first text node counts, and a blank name skips the entry. Either way the
          // method returns after one entry.
          case XmlNodeType.Text:
            string file_name;
            file_name = reader.GetTextValue();
            reader.Read();

            if (string.IsNullOrWhiteSpace(file_name))
              return true;

            if (plugInFiles)
              PlugInRuiFiles.Enqueue(new Tuple<Guid, RuiFileInfo>(id, new RuiFileInfo(newId, plugInId, ruiFileSource, file_name)));
            else
              RuiFiles.Enqueue(new Tuple<Guid, RuiFileInfo>(id, new RuiFileInfo(newId, plugInId, ruiFileSource, file_name)));
            return true;
          default:
            reader.Read();
            break;
        }
      }
      while (!reader.EOF);
      return true;
    }

    /// <summary>
    /// Dock bars for which ReadDockBar returns null are dropped and never enqueued.
    /// </summary>
    private bool ReadDockBars(XmlReader reader)
    {
      int my_depth;
      my_depth = reader.Depth;
      reader.Read();

      do
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          if (reader.Depth <= my_depth)
            return true;

          if (reader.Name == "dock_bar")
          {
            PlacementFileDockBar dock_bar;
            dock_bar = ReadDockBar(this, reader);
            if (dock_bar != null)
              DockBars.Enqueue(new Tuple<Guid, PlacementFileDockBar>(dock_bar.Id, dock_bar));
          }
          else
            reader.Read();
        }
        else
          reader.Read();
      }
      while (!reader.EOF);

      return true;
    }


    /// <summary>
    /// Swaps ids between the sidebar and the Mac command prompt. With the Eto command UI, a saved
    /// command prompt loads as the sidebar; on Mac without it, a saved sidebar loads as the command
    /// prompt.
    /// </summary>
    internal static Guid ReplaceDockBar(Guid original)
    {
      if (Rhino.UI.CommandPanels.UseEtoCommandUI && original == PanelIds.MacCommandPrompt)
        return RuiDefaultRui.SidebarId;


      if (Rhino.Runtime.HostUtils.RunningOnOSX && !Rhino.UI.CommandPanels.UseEtoCommandUI && original == RuiDefaultRui.SidebarId)
        return PanelIds.MacCommandPrompt;


      return original;
    }

    /// <summary>
    /// Whatever order the attributes come in, the sidebar ends up with Unmanaged false. The guid
    /// case clears a flag that was already set, and the unmanaged case refuses true once the id is
    /// known.
    /// </summary>
    private PlacementFileDockBar ReadDockBar(PlacementFile file, XmlReader reader)
    {
      int my_depth;
      my_depth = reader.Depth;
      PlacementFileDockBar dock_bar = new PlacementFileDockBar(file);

      // read attributes
      while (reader.MoveToNextAttribute())
      {
        switch (reader.Name)
        {
          case "guid":
            dock_bar.Id = ReplaceDockBar(reader.ValueToGuid());
            dock_bar.Unmanaged &= (dock_bar.Id != RuiIo.RuiDefaultRui.SidebarId);
            break;
          case "unmanaged":
            dock_bar.Unmanaged = (dock_bar.Id == RuiIo.RuiDefaultRui.SidebarId) ? false : reader.ValueToBool(dock_bar.Unmanaged);
            break;
          case "source_group_file":
            dock_bar.SourceGroupFileId = reader.ValueToGuid();
            break;
          case "source_group":
            dock_bar.SourceGroupId = reader.ValueToGuid();
            break;
          default:
            reader.Read();
            break;
        }
      }

      reader.Read();

      // read child elements
      do
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          if (reader.Depth <= my_depth)
          {
            // A bar that fails the Isvalid check is dropped, both here and when the document ends.
            if (!dock_bar.Isvalid)
              return null;
            return dock_bar;
          }

          switch (reader.Name)
          {
            case "placement":
              dock_bar.ReadPlacement(reader);
              break;
            case "tabs":
              dock_bar.ReadTabCollection(reader);
              break;
            default:
              reader.Read();
              break;
          }

          // continue goes straight to the EOF test, because the placement and tab readers have
          // already moved the reader on.
          continue;
        }
        else
          reader.Read();
      }
      while (!reader.EOF);

      if (!dock_bar.Isvalid)
        return null;

      return dock_bar;
    }

    private bool ReadLastCollectionList(XmlReader reader)
    {
      int my_depth;
      my_depth = reader.Depth;
      reader.Read();

      do
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          if (reader.Depth <= my_depth)
            return true;

          if (reader.Name == "item")
            ReadLastCollectionListItem(reader);
          else
            reader.Read();
        }
        else
          reader.Read();
      }
      while (!reader.EOF);

      return true;
    }

    /// <summary>
    /// Only takes effect when both guids are present and the dock bar has already been read. So
    /// dock_bars must come before last_collection_panel_was_in in the file, or these entries are
    /// ignored.
    /// </summary>
    private void ReadLastCollectionListItem(XmlReader reader)
    {
      Guid collection_id = Guid.Empty;
      Guid dock_bar_id = Guid.Empty;

      // read attributes
      while (reader.MoveToNextAttribute())
      {
        switch (reader.Name)
        {
          case "guid":
            collection_id = reader.ValueToGuid();
            break;
          case "dock_bar":
            dock_bar_id = reader.ValueToGuid();
            break;
        }
      }


      if (!collection_id.IsEmpty() && !dock_bar_id.IsEmpty() && DockBars.FirstOrDefault(i => i.Item1 == dock_bar_id) != null)
        TabPanelCollection.SetLasCollectionPanelWasIn(collection_id, dock_bar_id);

      reader.Read();
    }

    private bool ReadDockSites(XmlReader reader)
    {
      int my_depth;
      my_depth = reader.Depth;

      reader.Read();

      do
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          if (reader.Depth <= my_depth)
            return true;

          if (reader.Name == "dock_site")
          {
            PlacementFileDockSite dock_site = new PlacementFileDockSite();
            // A dock site is stored only when its Read succeeds.
            if (dock_site.Read(reader))
              DockSites[dock_site.DockLocation] = dock_site;
          }
          else
            reader.Read();
        }
        else
          reader.Read();
      }
      while (!reader.EOF);

      return true;
    }
    #endregion // private
    #region write
    /// <summary>
    /// The current format version; 1.0 passes the major &gt; 0 and minor &gt;= 0 check in
    /// ReadRootElement.
    /// </summary>
    public static int MajorFileVersion { get; } = 1;
    public static int MinorFileVersion { get; } = 0;
    #endregion // write
    #region UISettings
    /// <summary>
    /// Defaults are true for the two flags and the current TabPanelSettings values for the sizes,
    /// so missing attributes keep what is already in effect.
    /// </summary>
    public class UiSettings
    {
      public bool HideSingleSidebarTab { get; private set; } = true;
      public bool IsSidebarVisible { get; private set; } = true;
      public int TabIconSize { get; private set; } = TabPanelSettings.TabIconSize;
      public int ToolBarImageSize { get; private set; } = TabPanelSettings.ToolBarImageSize;

      private UiSettings() { }

      /// <summary>
      /// Writes the current global settings and the active document's sidebar visibility, not the
      /// values held by any instance.
      /// </summary>
      public static void WriteUISettings(XmlWriter writer)
      {
        writer.WriteComment("UI Settings");
        writer.WriteStartElement("ui_settings");
        writer.WriteAttributeValue("HideSingleSidebarTab", TabPanelSettings.HideSingleSidebarTab);
        writer.WriteAttributeValue("IsSidebarVisible", TabPanelCollection.IsSidebarVisible(RhinoDoc.ActiveDoc));
        writer.WriteAttributeValue("TabIconSize", TabPanelSettings.TabIconSize);
        writer.WriteAttributeValue("ToolBarImageSize", TabPanelSettings.ToolBarImageSize);
        writer.WriteEndElement();
      }

      /// <summary>
      /// Reads attributes only. The Read that follows moves past the element, and any children are
      /// left for the main dispatcher.
      /// </summary>
      public static UiSettings Read(XmlReader reader)
      {
        var settings = new UiSettings();

        while (reader.MoveToNextAttribute())
        {
          switch (reader.Name)
          {
            case "HideSingleSidebarTab":
              settings.HideSingleSidebarTab = reader.ValueToBool(settings.HideSingleSidebarTab);
              break;
            case "IsSidebarVisible":
              settings.IsSidebarVisible = reader.ValueToBool(settings.IsSidebarVisible);
              break;
            case "TabIconSize":
              settings.TabIconSize = reader.ValueToInt(settings.TabIconSize);
              break;
            case "ToolBarImageSize":
              settings.ToolBarImageSize = reader.ValueToInt(settings.ToolBarImageSize);
              break;
          }
        }
        reader.Read();
        return settings;
      }

      /// <summary>
      /// Sidebar visibility is applied only when a document is given; the two sizes are always
      /// applied globally.
      /// </summary>
      public void Apply(Rhino.RhinoDoc doc)
      {
        if (doc is not null)
        {
          TabPanelCollection.ShowSideBar(doc.RuntimeSerialNumber, IsSidebarVisible);
        }

        TabPanelSettings.TabIconSize = TabIconSize;
        TabPanelSettings.ToolBarImageSize = ToolBarImageSize;
      }
    }
    #endregion

  }
}
