/*
 * Reads and writes containers.xml, the window layout file kept in the roaming profile folder, and
 * turns it into an in-memory WindowLayoutFile. Writing builds the XML in memory through
 * TabPanelDockBars.WriteWindowLayoutFile and then copies it to disk. Reading checks the RhinoUI
 * root element and its version attributes, then walks the document and hands each known section to
 * a reader method. Those readers fill the concurrent queues and dictionaries of dock bars, dock
 * sites, RUI file entries, last-collection pairs and referenced RUI files. On Windows one static
 * instance is cached. On macOS an instance is cached per window through
 * MRDocumentModelWindowControllerMap, and a cache miss for a new window first writes out the last
 * active window's layout. Most section readers share one pattern: note the start depth, step in,
 * and stop at the first element whose depth is not deeper, or at EOF.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using Rhino.Runtime;
using Rhino.UI.Internal.RuiIo;
using System.Collections.Concurrent;

namespace Rhino.UI.Internal.TabPanels
{
    class WindowLayoutFile
    {
        #region members

        /// <summary>
        /// Maps a dock bar id that UpdateDockBars rewrote to the id it was rewritten to, so that
        /// UpdateBands can rewrite matching band entries. It is created lazily and stays null when
        /// no bar in this file was rewritten.
        /// </summary>
        Dictionary<Guid, Guid> _replacedDockBarIds;

        #endregion

        /// <summary>
        /// Raised by WriteFile with the document as sender, before any XML is produced. It is not
        /// raised when settings write-out is prevented, and Write and Capture never raise it.
        /// </summary>
        public static event EventHandler OnBeforeWriteFile;

        /// <summary>
        /// macOS only: the runtime serial number of the window whose layout was last read or
        /// activated. It is null until the first cache miss in FromRuntimeSerialNumber, and that
        /// null state is also what triggers the single ActiveDocumentChanged subscription.
        /// </summary>
        static uint? _lastActiveWindow;
        /// <summary>
        /// Windows only: the one shared layout. FromRuntimeSerialNumber fills it lazily and Push
        /// replaces it.
        /// </summary>
        static WindowLayoutFile _windowLayoutFile;
        /// <summary>
        /// Has three states: null means the existence check has not run yet. The first of
        /// ContainersXmlExistedAtStartup or ReadFile to run sets it, and later calls keep that
        /// first answer.
        /// </summary>
        static bool? _containersXmlExistedAtStartup;

        #region properties

        /// <summary>
        /// Constant, MajorFileVersion is the latest major containers.xml file version supported by this version of Rhino.
        /// Older files with lower version numbers may be safely read. Newer files with higher version numbers may still be
        /// readable depending on the extent of compatible changes that were made to the file format.
        /// </summary>
        public static int MajorFileVersion { get; } = 1;

        /// <summary>
        /// Constant, MinorFileVersion is the latest minor containers.xml file version supported by this version of Rhino.
        /// Older files with lower version numbers may be safely read. Newer files with equal major version numbers but
        /// different minor versions should not be read unless explicitly permitted because of backwards compatible
        /// addendums to the file format. If a file is read and importantly written out using a lower minor version
        /// number than the version number contained in the file, it will effectively remove the explicit addendums and
        /// likely cause problems when the file is read by its intended version or a later version that supports the
        /// newer features.
        /// </summary>
        public static int MinorFileVersion { get; } = 0;

        /// <summary>
        /// Defaults to -1, but the only constructor call happens after ReadRootElement succeeded,
        /// so read instances always hold a value of at least 1.
        /// </summary>
        public int MajorVersion { get; } = -1;

        /// <summary>
        /// Defaults to -1. Instances built by Read always hold a value of 0 or more, because
        /// ReadRootElement rejects a negative minor version.
        /// </summary>
        public int MinorVersion { get; } = -1;

        /// <summary>
        /// Reflects the host Rhino is running on, not the file's content; PlatformRead holds what
        /// the file declared.
        /// </summary>
        public RuiSupportedPlatform Platform { get; } = HostUtils.RunningOnOSX ? RuiSupportedPlatform.Mac : RuiSupportedPlatform.Windows;

        /// <summary>
        /// Filled from the root name attribute when that is not blank. A later name child element,
        /// read through RuiDeserializer.ReadRuiText, can overwrite it.
        /// </summary>
        public RuiText WindowLayoutNameText { get; } = new RuiText();
        internal static bool ContainersXmlExistedAtStartup
        {
            get
            {
                // The first call records whether the file exists. Passing false to GetFileName
                // means this check never creates the profile folder.
                if (_containersXmlExistedAtStartup is null)
                {
                    _containersXmlExistedAtStartup = File.Exists(GetFileName(false));
                    if (!_containersXmlExistedAtStartup.Value)
                    {
                        // reset restored workspace name after installer removes containers.xml file
                        TabPanelSettings.ResetLastRestoredWindowLayout();
                    }
                }
                // Later calls return the cached answer even if the file has since been written or
                // deleted.
                return _containersXmlExistedAtStartup.Value;
            }
        }
        /// <summary>
        /// Holds dock bars in file order as (id, bar) pairs. The id is the bar's id after
        /// ReplaceDockBar and UpdateDockBars have run. Lookups scan linearly with FirstOrDefault,
        /// so if an id repeats, the first entry wins.
        /// </summary>
        public ConcurrentQueue<Tuple<Guid, WindowLayoutFileDockBar>> DockBars { get; } = new ConcurrentQueue<Tuple<Guid, WindowLayoutFileDockBar>>();
        /// <summary>
        /// Holds (panel id, dock bar id) pairs whose dock bar was already in DockBars when the item
        /// was read.
        /// </summary>
        internal ConcurrentQueue<Tuple<Guid, Guid>> LastCollectionList { get; } = new ConcurrentQueue<Tuple<Guid, Guid>>();

        /// <summary>
        /// Stays null unless the dock_bars element carried command_mode or command_location.
        /// </summary>
        public CommandPromptLocation? CommandLocation { get; set; }

        /// <summary>
        /// Stays null unless the dock_bars element carried command_mode or command_style. A later
        /// attribute overwrites an earlier one.
        /// </summary>
        public CommandPromptStyle? CommandStyle { get; set; }

        /// <summary>
        /// Keyed by dock location, so a later dock_site with the same location replaces the earlier
        /// one.
        /// </summary>
        public ConcurrentDictionary<ControlBarDockLocation, WindowLayoutFileDockSite> DockSites { get; } = new ConcurrentDictionary<ControlBarDockLocation, WindowLayoutFileDockSite>();

        /// <summary>
        /// Entries from the files section, as (file guid, info) pairs.
        /// </summary>
        internal ConcurrentQueue<Tuple<Guid, RuiFileInfo>> RuiFiles { get; } = new ConcurrentQueue<Tuple<Guid, RuiFileInfo>>();

        /// <summary>
        /// Entries from the plug_in_files section. Their default source is PlugIn instead of File.
        /// </summary>
        internal ConcurrentQueue<Tuple<Guid, RuiFileInfo>> PlugInRuiFiles { get; } = new ConcurrentQueue<Tuple<Guid, RuiFileInfo>>();

        /// <summary>
        /// Null when created_on_platform is missing or does not parse. Otherwise it is Mac when the
        /// parsed value includes the Mac bits, and Windows in every other case.
        /// </summary>
        public RuiSupportedPlatform? PlatformRead { get; }

        /// <summary>
        /// Passed straight through from FromStream or Read. ReadFile and Capture both pass false.
        /// </summary>
        public bool FromReadOnlySource { get; }

        #endregion

        #region ctor

        private WindowLayoutFile(int majorVersion, int minorVersion, string workspaceName, RuiSupportedPlatform? platform, bool fromReadOnlySource)
        {
            this.MajorVersion = majorVersion;
            this.MinorVersion = minorVersion;
            this.PlatformRead = platform;
            this.FromReadOnlySource = fromReadOnlySource;

            // A blank or null workspace name keeps the default RuiText of WindowLayoutNameText.
            if (!string.IsNullOrWhiteSpace(workspaceName))
            {
                this.WindowLayoutNameText.Text = workspaceName;
            }
        }

        #endregion

        /// <summary>
        /// Saves the current layout to containers.xml under the localized default layout name, with
        /// no collection filter and exportAll false. The whole XML is built in a MemoryStream
        /// first, so the file is only opened, and truncated by FileMode.Create, after generation
        /// succeeded. An exception during generation leaves the old file as it was. Every exception
        /// is logged through DumpException and not rethrown.
        /// </summary>
        public static void WriteFile(Rhino.RhinoDoc doc)
        {
            // Checked before the event is raised, so listeners are not notified when nothing will
            // be written.
            if (Rhino.Runtime.FileSettingsService.PreventSettingsWriteOut)
                return;

            OnBeforeWriteFile?.Invoke(doc, EventArgs.Empty);

            try
            {
                using (var data = new MemoryStream())
                using (XmlWriter writer = XmlWriterExtension.Create(data, System.Text.Encoding.UTF8))
                {
                    TabPanelDockBars.WriteWindowLayoutFile(doc, writer, Rhino.UI.Localization.LocalizeString("Default Window Layout", TabPanelUtilities.Assembly, 3076), null, false);
                    writer.Flush();

                    data.Position = 0;
                    // Passing true lets the roaming profile folder be created if it does not exist
                    // yet.
                    using (var file = new FileStream(GetFileName(true), FileMode.Create, FileAccess.Write))
                    {
                        data.WriteTo(file);
                        file.Flush();
                        file.Close();
                    }
                }
            }
            catch (System.Exception ex)
            {
                TabPanelUtilities.DumpException(ex);
            }
        }

        /// <summary>
        /// Makes a snapshot of the current layout by writing it to XML in memory and parsing it
        /// straight back. It uses an empty worksession name and no collection filter. Returns null
        /// if either writing or parsing fails. Write rewinds the stream to 0, which lets FromStream
        /// read from the start.
        /// </summary>
        public static WindowLayoutFile Capture(RhinoDoc doc)
        {
            using (var data = new MemoryStream())
            {
                if (Write(doc, data, string.Empty, null, false))
                    return FromStream(data, false);
            }
            return null;
        }

        /// <summary>
        /// Serializes the layout of doc into the caller's stream, passing the collection filter and
        /// exportAll through to TabPanelDockBars. On success the stream is left at position 0 for
        /// reading back. The stream must be seekable: setting Position on an unseekable stream
        /// throws, and that exception is logged and turned into a false result.
        /// </summary>
        public static bool Write(RhinoDoc doc, Stream stream, string worksessionName, TabPanelCollection collectionToExport, bool exportAll)
        {
            try
            {
                using (var writer = XmlWriterExtension.Create(stream, System.Text.Encoding.UTF8))
                {
                    TabPanelDockBars.WriteWindowLayoutFile(doc, writer, worksessionName, collectionToExport, exportAll);
                    writer.Flush();
                    stream.Position = 0;
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                TabPanelUtilities.DumpException(ex);
            }
            return false;
        }

        public static bool RunningOnWindows => HostUtils.RunningOnWindows;

        public static WindowLayoutFile Instance(Rhino.RhinoDoc doc)
        {
            // A null document maps to serial number 0. On Windows that still reaches the shared
            // instance; on macOS it goes through the controller map lookup.
            return Instance(doc?.RuntimeSerialNumber ?? 0u);
        }

        /// <summary>
        /// On Windows the serial number is ignored and the one shared layout is returned. On macOS
        /// the document's serial number is first mapped to its window controller's serial number.
        /// When no mapping exists, the result is null.
        /// </summary>
        public static WindowLayoutFile Instance(uint docRuntimeSerialNumber)
        {
            if (WindowLayoutFile.RunningOnWindows)
            {
                return FromRuntimeSerialNumber(0);
            }

            if (!MRDocumentModelWindowControllerMap.TryGetRuntimeSerialNumber(docRuntimeSerialNumber,
                out var runtimeSerialNumber))
                return null;

            return FromRuntimeSerialNumber(runtimeSerialNumber);
        }

        /// <summary>
        /// On Windows this returns the shared instance and reads the file on first use. On macOS it
        /// returns the layout cached for the window. On a cache miss it first saves the last active
        /// window's layout to disk if that is a different window, and then reads containers.xml.
        /// Example: window 5 is active and cached, and new window 7 asks for a layout. 5 differs
        /// from 7, so the document of window 5 is written out, _lastActiveWindow becomes 7, and
        /// window 7 starts from window 5's current layout.
        /// </summary>
        public static WindowLayoutFile FromRuntimeSerialNumber(uint runtimeSerialNumber)
        {
            if (RunningOnWindows)
            {
                return _windowLayoutFile ?? (_windowLayoutFile = ReadFile());
            }

            // Unknown or stale window serial numbers yield null, and nothing is read or cached.
            if (!MRDocumentModelWindowControllerMap.IsValidSerialNumber(runtimeSerialNumber))
                return null;

            var file = MRDocumentModelWindowControllerMap.TryGetCachedWindowLayoutFile(runtimeSerialNumber);
            if (file == null)
            {
                if (!_lastActiveWindow.HasValue)
                {
                    // Tracks activation. When a document becomes active and its window already has
                    // a cached layout, that window becomes the one the next cache miss will write
                    // out.
                    Rhino.RhinoDoc.ActiveDocumentChanged += (sender, e) =>
                    {
                        uint activeRuntimeSerialNumber;
                        if (e.Document is not null && MRDocumentModelWindowControllerMap.TryGetRuntimeSerialNumber(e.Document, out activeRuntimeSerialNumber))
                        {
                            var activeFile = MRDocumentModelWindowControllerMap.TryGetCachedWindowLayoutFile(activeRuntimeSerialNumber);
                            if (activeFile != null)
                                _lastActiveWindow = activeRuntimeSerialNumber;
                        }
                    };
                }
                else if (_lastActiveWindow != runtimeSerialNumber)
                {
                    // The stored value is a window serial number, so the document is looked up
                    // through the map. If no document is found, nothing is written.
                    var document = MRDocumentModelWindowControllerMap.Document((uint)_lastActiveWindow);
                    if (document != null)
                        WriteFile(document);
                }

                _lastActiveWindow = runtimeSerialNumber;

                // Reads after the possible write above, so a new window picks up the state just
                // saved.
                file = ReadFile();

                // this fixes the problem with an empty just started container.xml file
                if (file != null && file.DockBars.FirstOrDefault(i => i.Item2.Placement.Visible) == null && WindowLayouts.Default?.File != null)
                {
                    file = WindowLayouts.Default.File;
                }
                // Null results are not cached, so the next call for this window retries the read.
                if (file != null)
                    MRDocumentModelWindowControllerMap.SetCachedWindowLayoutFile(runtimeSerialNumber, file);
            }

            return file;
        }

        /// <summary>
        /// Replaces the cached layout: the shared instance on Windows, or the entry for the
        /// document's window on macOS. A null file is ignored. On macOS, a document with no window
        /// mapping leaves the cache unchanged, and a null doc maps to serial 0.
        /// </summary>
        internal static void Push(Rhino.RhinoDoc doc, WindowLayoutFile file)
        {
            if (file != null)
            {
                if (RunningOnWindows)
                {
                    _windowLayoutFile = file;
                }
                else if (MRDocumentModelWindowControllerMap.TryGetRuntimeSerialNumber(doc?.RuntimeSerialNumber ?? 0, out var runtimeSerialNumber))
                {
                    MRDocumentModelWindowControllerMap.SetCachedWindowLayoutFile(runtimeSerialNumber, file);
                }
            }
        }

        /// <summary>
        /// Loads containers.xml from the profile folder without creating the folder. When the file
        /// is missing, it resets the last restored layout name and returns the default layout's
        /// file, which can itself be null. Parse and IO failures are logged and give null.
        /// </summary>
        private static WindowLayoutFile ReadFile()
        {
            try
            {
                var file = GetFileName(false);
                // Records the startup existence flag here as well, in case this read runs before
                // ContainersXmlExistedAtStartup is first asked.
                if (_containersXmlExistedAtStartup is null)
                {
                    _containersXmlExistedAtStartup = File.Exists(file);
                }
                if (!File.Exists(file))
                {
                    TabPanelSettings.ResetLastRestoredWindowLayout();

                    return WindowLayouts.Default?.File;
                }

                using (var data = new FileStream(file, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read))
                {
                    return FromStream(data, false);
                }
            }
            catch (System.Exception ex)
            {
                TabPanelUtilities.DumpException(ex);
            }
            return null;
        }

        /// <summary>
        /// Wraps the stream in an XmlReader and parses it with Read. A null stream, or any
        /// exception while creating the reader or parsing, gives null. The caller keeps ownership
        /// of the stream.
        /// </summary>
        internal static WindowLayoutFile FromStream(Stream stream, bool fromReadOnlySource)
        {
            try
            {
                if (stream == null)
                    return null;
                using (var reader = System.Xml.XmlReader.Create(stream))
                {
                    return Read(reader, fromReadOnlySource);
                }
            }
            catch (System.Exception ex)
            {
                TabPanelUtilities.DumpException(ex);
            }
            return null;
        }

        /// <summary>
        /// Rejects the input unless ReadRootElement finds a RhinoUI root with valid versions. It
        /// then scans every node up to EOF and dispatches known section elements by name. A section
        /// reader consumes its own element and leaves the reader on the next node. The continue
        /// statements skip the Read at the bottom, because in a do-while they jump straight to the
        /// EOF test. Matching is by name only, at any depth, for elements no section reader
        /// consumed. Any exception discards the whole file and returns null.
        /// </summary>
        public static WindowLayoutFile Read(XmlReader reader, bool fromReadOnlySource)
        {
            try
            {
                if (!ReadRootElement(reader, out int majorVersion, out int minorVersion, out var workspaceName, out var platform))
                    return null;
                var file = new WindowLayoutFile(majorVersion, minorVersion, workspaceName, platform, fromReadOnlySource);
                do
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            // Sections are handled in file order. last_collection_panel_was_in
                            // only keeps items whose dock bar was already read. dock_sites uses
                            // the id replacements recorded while reading dock_bars. Both therefore
                            // depend on dock_bars appearing earlier in the file.
                            case "files": file.ReadFiles(reader, false); continue;
                            case "plug_in_files": file.ReadFiles(reader, true); continue;
                            case "name": RuiDeserializer.ReadRuiText(reader, file.WindowLayoutNameText); continue;
                            case "dock_bars": file.ReadDockBars(reader); continue;
                            case "last_collection_panel_was_in": file.ReadLastCollectionList(reader); continue;
                            case "dock_sites": file.ReadDockSites(reader); continue;
                            case "referenced_rui_files": file.ReadReferencedRuiFiles(reader); continue;
                            case "ui_settings": file.Settings = UiSettings.Read(reader); continue;
                        }
                    }
                    // Reached for the root element, for unknown elements and for any non-element
                    // node. When ReadRootElement left the reader on an attribute, this moves it
                    // into the document body.
                    reader.Read();
                }
                while (!reader.EOF);
                return file;
            }
            catch (System.Exception ex)
            {
                TabPanelUtilities.DumpException(ex);
            }
            return null;
        }

        /// <summary>
        /// Null unless the file has a ui_settings element.
        /// </summary>
        public UiSettings Settings { get; private set; }

        /// <summary>
        /// Reads each rui_file child of referenced_rui_files through ReadReferencedRuiFile. It
        /// stops at the first element at or above the section's depth, leaving the reader there for
        /// Read to dispatch. For an empty section such as a self-closing element, the first Read
        /// lands on the next sibling and the method returns at once. Exceptions are logged and end
        /// only this section.
        /// </summary>
        private void ReadReferencedRuiFiles(XmlReader reader)
        {
            try
            {
                var d = reader.Depth;
                reader.Read();
                do
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Depth <= d)
                        {
                            return;
                        }
                        else if (reader.Name == "rui_file")
                        {
                            ReadReferencedRuiFile(reader);
                        }
                        else
                        {
                            reader.Read();
                        }
                    }
                    else
                    {
                        reader.Read();
                    }
                }
                while (!reader.EOF);
                return;
            }
            catch (System.Exception ex)
            {
                TabPanelUtilities.DumpException(ex);
            }
            return;
        }

        /// <summary>
        /// Reads one rui_file entry. Its guid, source and plug_in_guid attributes describe the
        /// file. Its source_rui_file child becomes a parsed RuiFile, and its modifications child
        /// becomes a ToolBarFileController. A modifications element only receives the parsed source
        /// file when source_rui_file came before it. Otherwise the controller is built with a null
        /// file and keyed by the guid attribute.
        /// </summary>
        private void ReadReferencedRuiFile(XmlReader reader)
        {
            try
            {
                var d = reader.Depth;
                Guid fileId = Guid.Empty, plugInId = Guid.Empty;
                string source = string.Empty;
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name)
                    {
                        case "guid":
                            fileId = reader.ValueToGuid();
                            break;
                        case "source":
                            source = reader.Value;
                            break;
                        case "plug_in_guid":
                            plugInId = reader.ValueToGuid();
                            break;
                    }
                }
                // If we didn't move to a child node then there are no children and we need to read an element to move on.
                if (d == reader.Depth)
                {
                    reader.Read();
                }
                RuiFile sourceFile = null;
                do
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Depth <= d)
                        {
                            return;
                        }
                        switch (reader.Name)
                        {
                            case "modifications":
                                // ReadController consumes this element. The continue skips the
                                // Read and rechecks EOF.
                                AddReadSourceFiles(null, ReadController(reader, sourceFile, fileId, plugInId, source));
                                continue;
                            case "source_rui_file":
                                sourceFile = ReadRuiFile(reader, plugInId, source);
                                AddReadSourceFiles(sourceFile, null);
                                continue;
                        }
                    }
                    reader.Read();
                }
                while (!reader.EOF);
                return;
            }
            catch (System.Exception ex)
            {
                TabPanelUtilities.DumpException(ex);
            }
            return;
        }

        /// <summary>
        /// Adds whichever of the two arguments is not null, creating each list on first use. Both
        /// lists stay null when the file had no referenced RUI content.
        /// </summary>
        private void AddReadSourceFiles(RuiFile sourceFile, ToolBarFileController toolBarFileController)
        {
            if (sourceFile != null)
                (this.SourceFilesRead ?? (this.SourceFilesRead = new List<RuiFile>())).Add(sourceFile);
            if (toolBarFileController != null)
                (this.FileControllersRead ?? (this.FileControllersRead = new List<ToolBarFileController>())).Add(toolBarFileController);
        }

        /// <summary>
        /// Null until a source_rui_file element parses into a RuiFile.
        /// </summary>
        public List<RuiFile> SourceFilesRead { get; private set; }

        /// <summary>
        /// Null until a modifications element yields a controller.
        /// </summary>
        public List<ToolBarFileController> FileControllersRead { get; private set; }

        /// <summary>
        /// Builds a controller from the first RhinoUI element under modifications and returns
        /// immediately after it. The reader is left wherever ToolBarFileController.FromReader
        /// stops. The id is the parsed source file's id when there is one, and the rui_file guid
        /// attribute otherwise. Returns null when no RhinoUI child appears before the section ends,
        /// or when an exception is logged.
        /// </summary>
        private ToolBarFileController ReadController(XmlReader reader, RuiFile file, Guid fileId, Guid plugInId, string source)
        {
            try
            {
                var d = reader.Depth;
                reader.Read();
                ToolBarFileController fileController = null;
                do
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Depth <= d)
                        {
                            return fileController;
                        }
                        if (reader.Name == "RhinoUI")
                        {
                            fileController = ToolBarFileController.FromReader(reader, file, file?.Id ?? fileId);
                            return fileController;
                        }
                        else
                        {
                            reader.Read();
                        }
                    }
                    else
                    {
                        reader.Read();
                    }
                }
                while (!reader.EOF);
                return fileController;
            }
            catch (System.Exception ex)
            {
                TabPanelUtilities.DumpException(ex);
            }
            return null;
        }

        /// <summary>
        /// Parses the RhinoUI element under source_rui_file as a File-sourced RuiFile, tagged with
        /// the entry's plug-in id and source path. Unlike ReadController, it keeps scanning to the
        /// section's end, so a later RhinoUI child replaces the earlier result. Returns null on an
        /// exception or when no RhinoUI child exists.
        /// </summary>
        private RuiFile ReadRuiFile(XmlReader reader, Guid plugInId, string source)
        {
            try
            {
                var d = reader.Depth;
                reader.Read();
                RuiFile rui = null;
                do
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Depth <= d)
                        {
                            return rui;
                        }
                        else if (reader.Name == "RhinoUI")
                        {
                            RuiDeserializer.TryGetFromXmlReader(reader, RuiFileSource.File, plugInId, source, null, out rui);
                        }
                        else
                        {
                            reader.Read();
                        }
                    }
                    else
                    {
                        reader.Read();
                    }
                }
                while (!reader.EOF);
                return rui;
            }
            catch (System.Exception ex)
            {
                TabPanelUtilities.DumpException(ex);
            }
            return null;
        }

        /// <summary>
        /// Combines the roaming profile folder with the fixed name containers.xml.
        /// createIfNotExists is passed to the folder lookup, and only WriteFile passes true.
        /// </summary>
        internal static string GetFileName(bool createIfNotExists)
        {
            var folder = TabPanelUtilities.GetRoamingProfileFolder(true, createIfNotExists);
            return Path.Combine(folder, "containers.xml");
        }

        #region fileio

        /// <summary>
        /// Reads each file_name child of a files or plug_in_files section. plugInFiles chooses the
        /// target queue and the default source. Other children are skipped. It always returns true,
        /// and leaves the reader on the first element at or above the section's depth.
        /// </summary>
        private bool ReadFiles(XmlReader reader, bool plugInFiles)
        {
            var d = reader.Depth;
            reader.Read();
            do
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Depth <= d)
                    {
                        return true;
                    }
                    if (reader.Name == "file_name")
                    {
                        this.ReadFileName(reader, plugInFiles);
                    }
                    else
                    {
                        reader.Read();
                    }
                }
                else
                {
                    reader.Read();
                }
            }
            while (!reader.EOF);
            return true;
        }

        /// <summary>
        /// Reads one file_name entry. Its attributes give the ids and the source, and its first
        /// text node gives the RUI file name. For plug-in entries, guid and plug_in_guid fill each
        /// other when only one is present. Example: guid="X" alone gives file id X and plug-in id
        /// X, while guid="X" with plug_in_guid="Y" gives (X, Y) in either attribute order. A source
        /// attribute replaces the default, and the current value is handed to ValueToEnum.
        /// </summary>
        private bool ReadFileName(XmlReader reader, bool plugInFiles)
        {
            var d = reader.Depth;
            var fileId = Guid.Empty;
            var newId = Guid.Empty;
            var plugInId = Guid.Empty;
            var source = plugInFiles ? RuiFileSource.PlugIn : RuiFileSource.File;
            bool hasSource = false;
            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name)
                {
                    case "guid":
                        fileId = reader.ValueToGuid();
                        if (plugInFiles && plugInId.IsEmpty())
                            plugInId = fileId;
                        break;
                    case "new_guid":
                        newId = reader.ValueToGuid();
                        break;
                    case "plug_in_guid":
                        plugInId = reader.ValueToGuid();
                        if (plugInFiles && fileId.IsEmpty())
                            fileId = plugInId;
                        break;
                    case "source":
                        source = reader.ValueToEnum(source);
                        hasSource = true;
                        break;
                }
            }
            reader.Read();
            // An entry with no guid but with a source attribute is skipped before its text is
            // read. An entry with neither is still read, and is queued under Guid.Empty.
            if (fileId == Guid.Empty && hasSource)
                return true; // we are writing a new empty container.xml file
            do
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // A child element at or above the entry's depth means the entry had no
                        // text, so nothing is queued.
                        if (reader.Depth <= d)
                        {
                            return true;
                        }
                        else
                        {
                            reader.Read();
                        }
                        break;
                    // Only the first text node counts. It is consumed even when blank, blank names
                    // are not queued, and the method returns right after. The enclosing ReadFiles
                    // loop then moves past the end tag.
                    case XmlNodeType.Text:
                        string rui = reader.GetTextValue();
                        reader.Read();
                        if (!string.IsNullOrWhiteSpace(rui))
                        {
                            (plugInFiles ? PlugInRuiFiles : RuiFiles).Enqueue(new Tuple<Guid, RuiFileInfo>(fileId, new RuiFileInfo(newId, plugInId, source, rui)));
                        }
                        return true;
                    default:
                        reader.Read();
                        break;
                }
            }
            while (!reader.EOF);
            return true;
        }

        #endregion

        #region dock bars

        /// <summary>
        /// Reads command prompt attributes from dock_bars, then each dock_bar child. Attributes
        /// apply in document order. Example: command_mode="history" followed by
        /// command_style="&lt;style&gt;" leaves location Commandline and overrides the Popout
        /// style. command_mode values are compared in lower case, and unknown values change
        /// nothing. command_style and command_location parse case-insensitively. Values that do not
        /// parse are skipped by the continue, which moves on to the next attribute.
        /// </summary>
        bool ReadDockBars(XmlReader reader)
        {
            var d = reader.Depth;
            while (reader.MoveToNextAttribute())
            {
                var attributeName = reader.Name;
                switch (attributeName)
                {
                    case "command_mode":
                        switch (reader.Value.ToLowerInvariant())
                        {
                            case "search":
                                CommandLocation = CommandPromptLocation.Sidebar;
                                CommandStyle = CommandPromptStyle.Popout;
                                break;
                            case "history":
                                CommandLocation = CommandPromptLocation.Commandline;
                                CommandStyle = CommandPromptStyle.Popout;
                                break;
                            case "sidebar":
                                CommandLocation = CommandPromptLocation.Sidebar;
                                CommandStyle = CommandPromptStyle.Popout;
                                break;
                        }
                        break;
                    case "command_style":
                        if (!Enum.TryParse(reader.Value, true, out CommandPromptStyle style))
                            continue;
                        CommandStyle = style;
                        break;
                    case "command_location":
                        if (!Enum.TryParse(reader.Value, true, out CommandPromptLocation location))
                            continue;
                        CommandLocation = location;
                        break;
                }
            }
            reader.Read();
            do
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Depth <= d)
                    {
                        return true;
                    }
                    if (reader.Name == "dock_bar")
                    {
                        // Bars that ReadDockBar rejects as invalid are dropped. The queue key is
                        // the bar's id after all replacements.
                        var dockBar = this.ReadDockBar(this, reader);
                        if (dockBar != null)
                            this.DockBars.Enqueue(new Tuple<Guid, WindowLayoutFileDockBar>(dockBar.Id, dockBar));
                    }
                    else
                    {
                        reader.Read();
                    }
                }
                else
                {
                    reader.Read();
                }
            }
            while (!reader.EOF);
            return true;
        }

        /// <summary>
        /// Converts between the sidebar and the macOS command prompt dock bar so a saved layout
        /// fits the command UI in use. With the Eto command UI, the Mac command prompt bar becomes
        /// the sidebar. Without it, on macOS, the sidebar becomes the Mac command prompt bar. Every
        /// other id comes back unchanged.
        /// </summary>
        internal static Guid ReplaceDockBar(Guid original)
        {
            if (CommandPanels.UseEtoCommandUI)
            {
                if (original == PanelIds.MacCommandPrompt)
                    return PanelIds.Sidebar;
            }
            else
            {
                if (HostUtils.RunningOnOSX && original == PanelIds.Sidebar)
                    return PanelIds.MacCommandPrompt;
            }
            return original;
        }

        /// <summary>
        /// Builds one dock bar from its attributes, then its placement and tabs children. It
        /// applies the macOS history panel rewrite and returns null when the result is not valid.
        /// The sidebar is never unmanaged, whatever the attribute order. With guid first, the
        /// unmanaged test already sees the sidebar id. With unmanaged="true" first, the &amp;= on
        /// guid clears it again.
        /// </summary>
        private WindowLayoutFileDockBar ReadDockBar(WindowLayoutFile file, XmlReader reader)
        {
            var d = reader.Depth;
            var bar = new WindowLayoutFileDockBar(file);
            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name)
                {
                    case "guid":
                        bar.Id = ReplaceDockBar(reader.ValueToGuid());
                        bar.Unmanaged &= bar.Id != PanelIds.Sidebar;
                        break;
                    case "unmanaged":
                        bar.Unmanaged = bar.Id != PanelIds.Sidebar && reader.ValueToBool(bar.Unmanaged);
                        break;
                    case "source_group_file":
                        bar.SourceGroupFileId = reader.ValueToGuid();
                        break;
                    case "source_group":
                        bar.SourceGroupId = reader.ValueToGuid();
                        break;
                }
            }
            reader.Read();
            var finished = false;
            do
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Using a flag instead of returning lets the code after the loop run for every
                    // bar, including one whose element is followed straight away by a sibling.
                    if (reader.Depth <= d)
                    {
                        finished = true;
                    }
                    else
                    {
                        switch (reader.Name)
                        {
                            case "placement":
                                // ReadPlacement and ReadTabCollection must move the reader past
                                // their elements, because this loop does not Read after them.
                                bar.ReadPlacement(reader);
                                break;
                            case "tabs":
                                bar.ReadTabCollection(reader);
                                break;
                            default:
                                reader.Read();
                                break;
                        }
                    }
                }
                else
                {
                    reader.Read();
                }
            }
            while (!finished && !reader.EOF);

            // Runs after the tabs are read, because the history panel rewrite inspects and changes
            // the tab collection.
            UpdateDockBars(bar);

            if (!bar.Isvalid)
                return null;

            return bar;
        }

        /// <summary>
        /// Reads each item child of last_collection_panel_was_in. It always returns true, and
        /// leaves the reader on the first element at or above the section's depth.
        /// </summary>
        private bool ReadLastCollectionList(XmlReader reader)
        {
            var d = reader.Depth;
            reader.Read();
            do
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Depth <= d)
                    {
                        return true;
                    }
                    if (reader.Name == "item")
                    {
                        this.ReadLastCollectionListItem(reader);
                    }
                    else
                    {
                        reader.Read();
                    }
                }
                else
                {
                    reader.Read();
                }
            }
            while (!reader.EOF);
            return true;
        }

        /// <summary>
        /// Reads one item's panel guid and dock_bar guid. The pair is kept only when both ids are
        /// set and the dock bar id matches a bar already read. Because bars are keyed after
        /// replacement, an item that names a replaced bar's original id is dropped. A kept pair is
        /// also pushed to TabPanelCollection right away, not only queued here.
        /// </summary>
        private void ReadLastCollectionListItem(XmlReader reader)
        {
            var uiId = Guid.Empty;
            var dbId = Guid.Empty;
            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name)
                {
                    case "guid":
                        uiId = reader.ValueToGuid();
                        break;
                    case "dock_bar":
                        dbId = reader.ValueToGuid();
                        break;
                }
            }
            if (uiId != Guid.Empty && dbId != Guid.Empty && DockBars.FirstOrDefault(i => i.Item1 == dbId) != null)
            {
                TabPanelCollection.SetLastCollectionPanelWasIn(uiId, dbId);
                LastCollectionList.Enqueue(new Tuple<Guid, Guid>(uiId, dbId));
            }

            // Steps off the item, whether the reader is on the element or on its last attribute.
            reader.Read();
        }

        /// <summary>
        /// Reads each dock_site child. Only sites whose Read returns true are stored, keyed by
        /// location. Once the section is done, band entries that point at rewritten dock bars are
        /// updated.
        /// </summary>
        private bool ReadDockSites(XmlReader reader)
        {
            var d = reader.Depth;
            reader.Read();
            var finished = false;
            do
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Depth <= d)
                    {
                        finished = true;
                    }
                    else if (reader.Name == "dock_site")
                    {
                        var sitex = new WindowLayoutFileDockSite();
                        if (sitex.Read(reader))
                            this.DockSites[sitex.DockLocation] = sitex;
                    }
                    else
                    {
                        reader.Read();
                    }
                }
                else
                {
                    reader.Read();
                }
            }
            while (!finished && !reader.EOF);

            // Runs once after all sites are read, using the mappings that dock_bars recorded into
            // _replacedDockBarIds.
            this.UpdateBands();

            return true;
        }

        /// <summary>
        /// On macOS, switches the command history between its own unmanaged bar and a tab inside
        /// the Mac history panel, to suit the command UI in use. With the Eto UI, a Mac history
        /// panel holding exactly one tab, the command history, becomes an unmanaged CommandHistory
        /// bar with no tabs. Without it, a CommandHistory bar becomes a managed Mac history panel
        /// with a CommandHistory tab. Each rewrite records the old id and the new id for
        /// UpdateBands. On Windows the bar is left untouched.
        /// </summary>
        private void UpdateDockBars(WindowLayoutFileDockBar bar)
        {
            if (HostUtils.RunningOnOSX)
            {
                if (CommandPanels.UseEtoCommandUI)
                {
                    if (bar.Id == PanelIds.MacHistoryPanel)
                    {
                        var items = bar.TabCollection?.Items;
                        if (items?.Count == 1)
                        {
                            var id = items.FirstOrDefault()?.Id;
                            if (id != null && id == PanelIds.CommandHistory)
                            {
                                _replacedDockBarIds = _replacedDockBarIds ?? new Dictionary<Guid, Guid>();
                                _replacedDockBarIds.Add(bar.Id, PanelIds.CommandHistory);
                                bar.Id = PanelIds.CommandHistory;
                                bar.Unmanaged = true;
                                bar.ClearTabCollection();
                            }
                        }
                    }
                }
                else
                {
                    if (bar.Id == PanelIds.CommandHistory)
                    {
                        _replacedDockBarIds = _replacedDockBarIds ?? new Dictionary<Guid, Guid>();
                        _replacedDockBarIds.Add(bar.Id, PanelIds.MacHistoryPanel);
                        bar.Id = PanelIds.MacHistoryPanel;
                        bar.Unmanaged = false;
                        bar.AddTabItem(PanelIds.CommandHistory);
                    }
                }
            }
        }

        /// <summary>
        /// With the Eto command UI, rewrites band entries of every dock site whose dock bar id was
        /// replaced, keeping each entry's float value. Only mappings recorded in this instance
        /// apply. Mappings recorded when the Eto UI is off are not applied to bands here.
        /// </summary>
        private void UpdateBands()
        {
            if (CommandPanels.UseEtoCommandUI)
            {
                foreach (var site in this.DockSites.Values)
                {
                    foreach (var band in site.Bands)
                    {
                        for (var i = 0; i < band.Items.Count; i++)
                        {
                            var item = band.Items[i];
                            if (_replacedDockBarIds != null && _replacedDockBarIds.TryGetValue(item.Item1, out var newId))
                            {
                                band.Items[i] = new Tuple<Guid, float>(newId, item.Item2);
                                break; // only one panel per band
                            }
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// False when either id is empty. Otherwise true when any dock bar read from the file has
        /// both this source group file id and this group id.
        /// </summary>
        public bool ContainsGroupCollection(Guid fileId, Guid groupId)
        {
            if (fileId.IsEmpty() || groupId.IsEmpty())
                return false;
            return this.DockBars.FirstOrDefault(i => i.Item2.SourceGroupFileId == fileId && i.Item2.SourceGroupId == groupId) != null;
        }

        /// <summary>
        /// An empty id gives false and a null value without scanning. Otherwise this returns the
        /// first bar queued under the id, and the id must be the one after replacement.
        /// </summary>
        public bool DockBarsTryGetValue(Guid id, out WindowLayoutFileDockBar value)
        {
            value = id == Guid.Empty ? null : this.DockBars.FirstOrDefault(i => i.Item1 == id)?.Item2;
            return value != null;
        }

        /// <summary>
        /// Checks that the first content node is a RhinoUI start element and reads its attributes.
        /// IsStartElement skips the XML declaration, whitespace and comments. Returns true only
        /// when the major version is above 0 and the minor version is 0 or more. Example:
        /// major_ver="1" with no minor_ver leaves minor at -1, and the file is rejected. The
        /// versions are not compared against MajorFileVersion or MinorFileVersion here. On return
        /// the reader may be on the last attribute, which Read then steps off.
        /// </summary>
        private static bool ReadRootElement(XmlReader reader, out int majorVersion, out int minorVersion, out string workspaceName, out RuiSupportedPlatform? platform)
        {
            minorVersion = majorVersion = -1;
            workspaceName = null;
            platform = null;
            if (!reader.IsStartElement())
                return false; // File contains no root element.
            if (!reader.NameEquals("RhinoUI"))
                return false; // File contains unexpected root element <%s>.
            while (reader.MoveToNextAttribute())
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
                        {
                            // Enum.TryParse here is case-sensitive and also accepts numeric
                            // strings and comma-separated names. A value that includes the Mac
                            // bits, alone or combined with others, reads as Mac.
                            if (Enum.TryParse(reader.Value, out RuiSupportedPlatform formLocationFlags))
                            {
                                platform = (formLocationFlags & RuiSupportedPlatform.Mac) == RuiSupportedPlatform.Mac ? RuiSupportedPlatform.Mac : RuiSupportedPlatform.Windows;
                            }
                        }
                        break;
                }
            }

            return majorVersion > 0 && minorVersion >= 0;
        }

        /// <summary>
        /// A small value type for one file_name entry: replacement id, plug-in id, source and file
        /// name. Equality compares all four fields, with the file name compared ordinally.
        /// </summary>
        internal struct RuiFileInfo : IEquatable<RuiFileInfo>
        {
            private Guid m_new_id;
            private Guid m_plugInId;
            private RuiFileSource m_source;
            private string m_fileName;

            public RuiFileInfo(Guid NewId, Guid PlugInId, RuiFileSource Source, string FileName)
            {
                this.m_new_id = NewId;
                this.m_plugInId = PlugInId;
                this.m_source = Source;
                this.m_fileName = FileName;
            }

            public Guid NewId { readonly get => m_new_id; set => m_new_id = value; }
            public Guid PlugInId { readonly get => m_plugInId; set => m_plugInId = value; }
            public RuiFileSource Source { readonly get => m_source; set => m_source = value; }
            public string FileName { readonly get => m_fileName; set => m_fileName = value; }

            public override readonly string ToString()
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                builder.Append("RuiFileInfo");
                builder.Append(" { ");
                // PrintMembers always returns true, so the output reads "RuiFileInfo { NewId = …,
                // PlugInId = …, Source = …, FileName = … }".
                if (this.PrintMembers(builder))
                {
                    builder.Append(' ');
                }
                builder.Append('}');
                return builder.ToString();
            }

            /// <summary>
            /// A null FileName adds nothing after "FileName = ".
            /// </summary>
            readonly bool PrintMembers(System.Text.StringBuilder builder)
            {
                builder.Append("NewId = ");
                builder.Append(this.NewId.ToString());
                builder.Append(", PlugInId = ");
                builder.Append(this.PlugInId.ToString());
                builder.Append(", Source = ");
                builder.Append(this.Source.ToString());
                builder.Append(", FileName = ");
                builder.Append(this.FileName);
                return true;
            }
            /// <summary>
            /// Both operators delegate to Equals(RuiFileInfo), so they agree with value equality.
            /// </summary>
            public static bool operator !=(RuiFileInfo left, RuiFileInfo right) => !(left == right);

            public static bool operator ==(RuiFileInfo left, RuiFileInfo right) => left.Equals(right);
            /// <summary>
            /// Folds the four fields together with a fixed multiplier. In the default unchecked
            /// context the arithmetic wraps around instead of throwing. A null file name
            /// contributes 0, so values that are Equals always give the same hash.
            /// </summary>
            public override readonly int GetHashCode()
            {
                int hashCode = EqualityComparer<Guid>.Default.GetHashCode(this.m_new_id);
                hashCode = (hashCode * -1521134295) + EqualityComparer<Guid>.Default.GetHashCode(this.m_plugInId);
                hashCode = (hashCode * -1521134295) + EqualityComparer<RuiFileSource>.Default.GetHashCode(this.m_source);
                hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(this.m_fileName);
                return hashCode;
            }

            /// <summary>
            /// Boxed values compare by value. An object of any other type, or null, gives false.
            /// </summary>
            public override readonly bool Equals(object obj)
            {
                return obj is RuiFileInfo info && this.Equals(info);
            }

            public readonly bool Equals(RuiFileInfo other)
            {
                return EqualityComparer<Guid>.Default.Equals(this.m_new_id, other.m_new_id) &&
                       EqualityComparer<Guid>.Default.Equals(this.m_plugInId, other.m_plugInId) &&
                       EqualityComparer<RuiFileSource>.Default.Equals(this.m_source, other.m_source) &&
                       EqualityComparer<string>.Default.Equals(this.m_fileName, other.m_fileName);
            }

            /// <summary>
            /// Lets callers write var (newId, plugInId, source, fileName) = info.
            /// </summary>
            public readonly void Deconstruct(out Guid NewId, out Guid PlugInId, out RuiFileSource Source, out string FileName)
            {
                NewId = this.NewId;
                PlugInId = this.PlugInId;
                Source = this.Source;
                FileName = this.FileName;
            }
        }
    }
}
