/*
 * Loads, compares and upgrades Rhino UI files: .rui toolbar files from folders, plug-ins and
 * streams, workspace files, and .rhc container files that bundle RUIs with docked container
 * layouts. Every path-based loader funnels into the stream-based .rui reader, which parses the
 * legacy schema and translates it into RuiFile, and loaded files go into the shared
 * RuiCache.GlobalInstance. Container import translates the legacy RUIs, writes them back to disk,
 * swaps them into the cache, and then builds ContainerData from the legacy dock bars. Modification
 * checks re-read the file from disk and compare contents, and saving a file below major version 5
 * first needs the user's consent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Legacy;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels;

internal static class AssembledSerialization
{
    /// <summary>
    /// Runs before the class is first used and registers IsModified as the RuiFileCallback hook, so
    /// callers of that hook can ask whether a cached file differs from its copy on disk.
    /// </summary>
    static AssembledSerialization()
    {
      RuiFileCallback.IsModified = IsModified;
    }
    public static void LoadFromFolder(string folderPath)
    {
      if (!Directory.Exists(folderPath)) return;
      
        // The filter gets every file and the extension is tested below, ignoring case, so
        // "Toolbars.RUI" is accepted too.
        var paths = Directory.GetFiles(folderPath, "*.*");
      foreach (var filePath in paths)
      {
        if (!filePath.EndsWith(".rui", StringComparison.OrdinalIgnoreCase)) continue;
        // A path already in the cache is skipped, compared without case, so calling this twice on
        // one folder loads each file once.
        if (RuiCache.GlobalInstance.Files.Any(f => string.Equals(f.FilePath, filePath, StringComparison.OrdinalIgnoreCase))) continue;
        var r = TryDeserialize(filePath,out RuiFile ruiFile);
        // Unreadable or OS-specific files are skipped without a report, and the rest of the folder
        // still loads.
        if (r.IsFailure) continue;
        RuiCache.GlobalInstance.TryAddRuiFile(ruiFile);
      }
    }
    public static bool LoadFromPlugIn(Guid pluginId, string pluginRuiPath)
    {
      // The plug-in id doubles as the RUI file id, so a cached file with that id means this
      // plug-in's UI is already loaded.
      if (RuiCache.GlobalInstance.Files.Any(f => f.Id == pluginId)) return false;
      
      if(!TryGetRuiFileNameFromPlugIn(pluginRuiPath, out string ruiFile)) 
        return false;
        
      var r = TryDeserialize(ruiFile,out RuiFile ruiRui);
      if (r.IsFailure) return false;
      // A file with no id, or whose id differs from the plug-in's, is rejected so it cannot
      // register under another plug-in.
      if(ruiRui.Id == Guid.Empty) return false;
      if (ruiRui.Id != pluginId) return false;
      return RuiCache.GlobalInstance.TryAddRuiFile(ruiRui, pluginId);
    }

    public static bool TryGetRuiFileNameFromPlugIn(string plugInFileName, out string ruiFile)
    {
      ruiFile = string.Empty;
      if (string.IsNullOrEmpty(plugInFileName)) return false;
      // Only the base name is kept, so "Foo.rhp" looks for "Foo.rui".
      var ruiFileName = Path.GetFileNameWithoutExtension(plugInFileName) + ".rui";
      // When the given path is itself a folder, that folder and its subfolders are searched and no
      // fallback is tried.
      if (Directory.Exists(plugInFileName))
        return TryFindRuiFile(plugInFileName, ruiFileName, 0, out ruiFile);

      var plugInFolder = Path.GetDirectoryName(plugInFileName);
      if (TryFindRuiFile(plugInFolder, ruiFileName, 0, out ruiFile) && !string.IsNullOrEmpty(ruiFile))
        return true;

      // Fallback: the folder one level above the plug-in's folder is checked directly, with no
      // recursion, e.g. "pkg/bin/Foo.rhp" ends up testing "pkg/Foo.rui".
      var parentFolder = Path.GetDirectoryName(plugInFolder);
      if (string.IsNullOrEmpty(parentFolder)) return false;
      ruiFile = Path.Combine(parentFolder, ruiFileName);
      return File.Exists(ruiFile);
    }

    /// <summary>
    /// Depth-first search. The start folder is level 0 and recursion stops after level 4, so files
    /// at most four folders below the start are found, and the first match in GetDirectories order
    /// wins.
    /// </summary>
    private static bool TryFindRuiFile(string directory, string ruiFileName, int level, out string ruiFilePath)
    {
      ruiFilePath = string.Empty;
      if (string.IsNullOrEmpty(directory)) return false;
      ruiFilePath = Path.Combine(directory, ruiFileName);
      if (File.Exists(ruiFilePath)) return true;
      if (level < 4)
      {
        var subDirectories = Directory.GetDirectories(directory);
        if (subDirectories is null) return false;
        foreach (var subDirectory in subDirectories)
        {
          if (TryFindRuiFile(subDirectory, ruiFileName, level + 1, out ruiFilePath))
            return !string.IsNullOrEmpty(ruiFilePath);
        }
      }
      return File.Exists(ruiFilePath);
    }

    public static bool IgnoreRui(string path)
    {
        // Matched by case-sensitive suffix, so "toolbars_win.rui" is ignored on macOS and Linux,
        // and a name without one of these suffixes is loaded on every OS.
        if (path.EndsWith("mac.rui")) return Current.OS != OS.OSX;
        if (path.EndsWith("win.rui")) return Current.OS != OS.Windows;
        if (path.EndsWith("linux.rui")) return Current.OS != OS.Linux;
        return false;
    }
    public static SerializerResult TryDeserialize(string filePath, out RuiFile ruiFile)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            ruiFile = null;
            return SerializerResult.Failure(string.Format(Localization.LocalizeString("{0} is empty", 2216), nameof(filePath)));
        }

        if (IgnoreRui(filePath))
        {
            ruiFile = null;
            return SerializerResult.Failure(Localization.LocalizeString("RUI is not relevant on this OS", 2217));
        }
        try
        {
            using var cts = new CancellationTokenSource();
            // The read is cancelled if it takes longer than 1500 milliseconds.
            cts.CancelAfter(1500);
            
            RuiFile fileOut = null;
            SerializerResult result = SerializerResult.Failure("rui file was not read");
            // The lambda runs inside the read and stores its outcome in result and fileOut, which
            // are checked once Read returns.
            var r = ReadWriteStream.Read(filePath, stream =>
            {
                result = TryDeserialize(stream, filePath, out fileOut);
                if(result.IsFailure)
                {
                    fileOut = null;
                    return;
                }

                if (fileOut is null)
                {
                    fileOut = null;
                    return;
                }

                fileOut.FilePath = filePath;

                // A file without a name gets its file name, e.g. "default.rui".
                if (fileOut.Name.IsEmpty()) fileOut.Name = (LocaleText)Path.GetFileName(filePath);
            },cts.Token) as Err<WriteStamp, IReadError>;
            if(r is not null)
            {
                ruiFile = null;
                return SerializerResult.Failure($"{r.Error}");
            }
            if(result.IsFailure)
            {
                ruiFile = null;
                return result;
            }
            ruiFile = fileOut;
            return result;
        }
        catch (Exception ex)
        {
            ruiFile = null;
            return new SerializerResult(ex);
        }
    }
    
    public static SerializerResult TryDeserialize(string filePath, out WorkspaceData workspace)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            workspace = null;
            return SerializerResult.Failure(string.Format(Localization.LocalizeString("{0} is null", 2218), nameof(filePath)));
        }

        try
        {
            // The file is opened read-only and closed when the method returns; FilePath is set
            // only on success, because a failed parse leaves workspace unset.
            using var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            var result = TryDeserialize(fileStream, out workspace);
            if(result.IsSuccess)
            workspace.FilePath = filePath;
            return result;
        }
        catch (Exception ex)
        {
            workspace = null;
            return new SerializerResult(ex);
        }
    }
    /// <summary>
    /// A <.rhc> file and positions the RUIs according to the instructions of the <.rhc>,
    /// </summary>
    /// <param name="documentRuntimeSerialNumber">the doc whose ui to update</param>
    /// <param name="filePath"><.rhc> file path to .rhc file</param>
    /// <returns>True on success</returns>
    public static bool ResolveContainerFiles(uint documentRuntimeSerialNumber, string filePath)
    {
      try
      {
        if (ToolbarSettings.UseNewToolbars)
        {
          // Open RUIs of this document's UI instance are saved first, since the import below
          // replaces cache entries that may refer to the same files.
          if (UIInstance.TryGetNewOrExistingInstance(documentRuntimeSerialNumber, out var instance))
            instance.Commands.SaveAllRuis(false, false, null);
          
          // Load the RUI files in the document RUI file list
          var resolved = ResolveContainerFiles(filePath, out var containers);
          // The import stops only when the result fails at Severity.Crit tolerance; otherwise the
          // toolbars are synced, the containers torn off and the icons refreshed.
          if (resolved.IsFailureWithTolerance(Severity.Crit)) return false;
          OldCodeExtensions.SyncToolbars(documentRuntimeSerialNumber);

          // Tear off the containers from the document
          foreach (var c in containers) OldCodeExtensions.TearOff(documentRuntimeSerialNumber, c);

          // Refresh icons
          OldCodeExtensions.RefreshIcons();
        }
        else
        {
          // Without the new toolbar system the older importer handles the file, using the active
          // document when the serial number has no matching document.
          return TabPanelCollections.Import(RhinoDoc.FromRuntimeSerialNumber(documentRuntimeSerialNumber) ?? RhinoDoc.ActiveDoc, filePath);
        }
        return true;
      }
      catch (Exception e)
      {
        TabPanelUtilities.DumpException(e);
        return false;
      }
    }
    /// <summary>
    /// Deserialize a <.rhc> file into RUIs and containers
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="containers"></param>
    /// <returns></returns>
    public static SerializerResult ResolveContainerFiles(string filePath, out List<ContainerData> containers)
    {
      var final = TryDeserialize(filePath, out var ruiFiles, out containers);
      foreach (var file in ruiFiles)
      {
        // Paths that no longer exist are moved to the imported folder before writing, so each RUI
        // from the container gets a file on disk.
        file.FilePath = GetRealPath(file.FilePath);
        var s = new RuiFileSerializer(file);
        // A failed write is logged as an error but does not stop the loop, so the other files are
        // still written and cached.
        if(!s.TrySerialize()) final.Log($"File {file.FilePath} failed to serialize", Severity.Err);
        // Removing before adding lets the freshly translated copy replace a cached entry for the
        // same file.
        RuiCache.GlobalInstance.TryRemoveRuiFile(file, false);
        RuiCache.GlobalInstance.TryAddRuiFile(file);
      }

      return final;
    }
    /// <summary>
    /// <.rhc>s may have older or not code style paths. On Windows / Linux the path is absolute, 
    /// but on mac files are often moved into application packages. As such, resolving the right
    /// path requires some "creativity"
    /// </summary>
    /// <param name="filePath">The suggested file path</param>
    /// <returns>The real file path</returns>
    private static string GetRealPath(string filePath)
    {
      if (File.Exists(filePath)) return filePath;
      
      // Move imported files to imported rui folder
      var importedRuiFileFolder = Path.Combine(ApplicationSettings.FileSettings.GetSchemeFolder(), "imported_rui_files");
      // Creating a folder that already exists does nothing, so this is safe to call on each
      // import.
      Directory.CreateDirectory(importedRuiFileFolder);

      var fileName = Path.GetFileName(filePath);
      // Only the file name is kept, e.g. a missing "old/path/Foo.rui" becomes "Foo.rui" in the
      // imported folder, so files with equal names from different folders map to the same place.
      return Path.Combine(importedRuiFileFolder, fileName);
    }

    /// <summary>
    /// Deserializes a <.rhc> into <see cref="RuiFile"/>s AND <see cref="ContainerData"/>
    /// 
    /// Here you will notice we deserialize the <.rhc> file into Legacy Schema, then translate.
    /// For the record, <see cref="LoadFromFolder"/>, <see cref="TryDeserialize(string,out RuiFile)"/> and
    /// <see cref="TryDeserialize(System.IO.Stream,string,out RuiFile)"/>
    /// are all methods which can deserialize the current <.rui> schema.
    /// </summary>
    /// <param name="filePath">.rhc File</param>
    /// <param name="ruiFiles">Any rui files found within</param>
    /// <param name="containers">Any container files found within</param>
    /// <returns>A list of warnings, does not indicate success</returns>
    public static SerializerResult TryDeserialize(string filePath, out List<RuiFile> ruiFiles, out List<ContainerData> containers)
    {
      // Both lists are created before any check, so callers can loop over them even when the
      // method fails early.
      ruiFiles = new List<RuiFile>();
      containers = new List<ContainerData>();
      if (string.IsNullOrEmpty(filePath)) 
        return SerializerResult.Failure("filePath is empty");
      if (!filePath.EndsWith(".rhc", StringComparison.OrdinalIgnoreCase))
        return SerializerResult.Failure("filePath is not a .rhc");
      var d = new XmlDocument();
      d.Load(filePath);
     
      var s2 = new LegacyContainerSerializer();
      // The translation warnings collect in r, so the returned result holds every message from
      // parsing, translation and container building.
      var r = s2.TryDeserialize(filePath, out List<LegacyRuiFile> legacyRuiFiles, out List<LegacyDockBar> legacyDockBars);
      
      foreach (var legacyFile in legacyRuiFiles)
      {
        var t = new RuiTranslation(legacyFile);
        var r2 = t.Translate(out var ruiFile);
        r.Push(r2);
        ruiFiles.Add(ruiFile);
      }
      var fileDictionary = ruiFiles.ToDictionary(f => f.Id, f => f);
      foreach (var ruiFile in RuiCache.GlobalInstance.Files)
      {
        fileDictionary[ruiFile.Id] = ruiFile;
      }
      foreach (var legacyDockBar in legacyDockBars)
      {
        var container = new ContainerData(legacyDockBar.Id)
        {
          Name = legacyDockBar.Tabs.Name.FromLegacy(),

        };
        // Float size, float point and dock location are cast straight from the legacy placement,
        // so the dock location values must line up between the two enums.
        container.Placement.FloatSize = (SizeF)legacyDockBar.Placement.FloatSize;
        container.Placement.FloatPoint = (PointF)legacyDockBar.Placement.FloatPoint;
        container.Placement.DockLocation = (ContainerDockLocation)legacyDockBar.Placement.DockLocation;
        
        foreach (var enumerable in legacyDockBar.Tabs.ToolbarsAndPanels)
        {
          // Toolbars are referenced by toolbar id plus the id of the RUI file that owns them,
          // panels by id, plug-in id and name; any other kind is logged as critical and left out
          // of the container.
          if (enumerable is LegacyToolbarReference ltr)
            container.TryAdd(new ReferencedToolbar(ltr.Id, ltr.File.Id));
          else if (enumerable is LegacyPanelReference lpr)
            container.TryAdd(new ReferencedPanel(lpr.Id, lpr.PlugInId, lpr.Name));
          else r.Log($"No idea what {enumerable} | {enumerable.Id} is.", Severity.Crit);
        }
        
        containers.Add(container);
      }

      return r;
    }


  
    /// <summary>
    /// Deserializes a .rui file into a RuiFile file.
    /// </summary>
    /// <param name="stream">stream to .rui</param>
    /// <param name="path">file path to .rui</param>
    /// <param name="ruiFile">ruiFile output</param>
    /// <returns>True, if success</returns>
    public static SerializerResult TryDeserialize(Stream stream, string path, out RuiFile ruiFile)
    {
      ruiFile = null;
      try
      {
        // The legacy reader also reports the file's version, which is used only for the message
        // below.
        var first = LegacyRuiFileSerializer.TryDeserializeLegacy(stream, path, out var legacyFile, out var version);
        if (first.IsFailure) return first;
        var translation = new RuiTranslation(legacyFile);
        
        var second =translation.Translate(out ruiFile);
        first.Push(second);
        if(first.IsFailure) return first;
        // A major version above 5 is still loaded; it adds only an informational message.
        if (version.Major > 5)
          first.Log($"RUI Version is higher than expected {version.Major}", Severity.Info);
        return first;
      }
      catch (Exception e)
      {
        ruiFile = null;
        return new SerializerResult(e);
      }
    }

    private const string VersionNodeName = "RhinoUI";
    public static SerializerResult TryDeserialize(Stream stream, out WorkspaceData workspace)
    {
      workspace = null;
      try
      {
        // TryGetVersion rewinds the stream, so the parser chosen below reads from the start.
        var r1 = TryGetVersion(stream, out Version version);
        if (r1.IsFailure) return r1;
        if (version.Major <= 0) return SerializerResult.Failure("Version is less than 0");
        // Major versions above 5 use the current workspace format; versions 1 to 5 take the legacy
        // path of parsing, resolving references and translating, and each step returns at its
        // first failure.
        if(version.Major > 5)
        {
          return RuiSerialization.TryDeserialize(stream, out workspace);
        }

        // Old format
        var serializer = new LegacyWorkspaceFileSerializer();
        var r2 = serializer.TryDeserialize(stream, out var parsed);
        if (r2.IsFailure) return r2;
        var r3 = serializer.TryResolveReferences();
        if (r3.IsFailure) return r3;
        var translation = new WorkspaceTranslation(parsed);
        var r4 = translation.Translate(out workspace);
        if (r4.IsFailure) return r4;
        return SerializerResult.Success();
      }
      catch (Exception e)
      {
        workspace = null;
        return new SerializerResult(e);
      }
    }

    /// <summary>
    /// The stream must support seeking, because it is rewound for the caller whether or not a
    /// version is found.
    /// </summary>
    private static SerializerResult TryGetVersion(Stream stream, out Version version)
    {
      version = new Version(0, 0, 0, 0);
      try
      {
        var settings = new XmlReaderSettings
        {
          IgnoreWhitespace = true,
          IgnoreComments = true,
          DtdProcessing = DtdProcessing.Ignore
        };
        
        // The reader leaves the stream open when it is disposed, so the caller can read it again
        // after the rewind.
        using var reader = XmlReader.Create(stream, settings);
        while (reader.Read())
        {
          if (reader.NodeType == XmlNodeType.Element && reader.Name == VersionNodeName)
          {
            var major = reader.GetAttribute("major_ver");
            var minor = reader.GetAttribute("minor_ver");
            var result = Version.TryParse(major + "." + minor + ".0.0", out version);
            stream.Seek(0, SeekOrigin.Begin);
            stream.Position = 0;
            if (!result) return SerializerResult.IfNotNull("Version is null");
            return SerializerResult.Success();
          }
        }
        stream.Seek(0, SeekOrigin.Begin);
        stream.Position = 0;
        return SerializerResult.Failure("Could not find Version");
      }
      catch (Exception ex)
      {
        return SerializerResult.Failure(ex.Message);
      }
    }

    /// <summary>
    /// Somewhat classical equality comparison. It Deserializes a <.rui> and compare with the <paramref name="file"/>
    /// </summary>
    /// <param name="file">File to compare</param>
    /// <returns>True is equal</returns>
    public static bool IsUnModified(this RuiFile file) => !IsModified(file);
    public static bool IsModified(this RuiFile file)
    {
      // A missing file counts as modified, and so does a file that no longer deserializes, so such
      // files are treated as needing a save.
      if (!File.Exists(file.FilePath)) return true;
      var result = TryDeserialize(file.FilePath, out RuiFile other);
      if(result.IsFailure) return true;
      // Only content is compared, through ToolbarEquality.Content, against a fresh copy read from
      // disk.
      return !other.Equals(file, ToolbarEquality.Content);
    }
    public static bool VersionWillChangeOnSave(this RuiFile file) 
      => file.Version.Major < 5;
    private static string TaglineMessage(int count)
      => count <= 1
        ? Localization.LocalizeString("Upgrade RUI file?", 5326)
        : Localization.LocalizeString("Upgrade RUI files?", 5325);
    /// <summary>
    /// Chooses the singular or plural text by file count; zero files give an empty string.
    /// </summary>
    private static string PermissionMessage(params RuiFile[] files) =>
      files.Length switch
      {
        > 1 => string.Format(Localization.LocalizeString("{0} were created by older versions of Rhino. If you modify or save them, you will no longer be able to open them in Rhino 7 and earlier. Continue?", 5327)
          , PadItemsWithCommasAndSpacing(files.Select(f => f.Alias))),
        1 => string.Format(Localization.LocalizeString("{0} was created by an older version of Rhino. If you modify or save it, you will no longer be able to open it in Rhino 7 and earlier. Continue?", 5328)
          , PadItemsWithCommasAndSpacing(files.Select(f => f.Alias))),
        _ => string.Empty
      };
    
    
    private static string PadItemsWithCommasAndSpacing(IEnumerable<string> files)
    {
      
      // The last ", " becomes " & ", e.g. "A, B, C" turns into "A, B & C"; a single item has no
      // comma, so LastIndexOf returns -1 and the text stays as it is.
      var result = string.Join(", ", files);
      var lastCommaIndex = result.LastIndexOf(", ");
      if(lastCommaIndex > 0)
      {
        result = result.Remove(lastCommaIndex, 2);
        result = result.Insert(lastCommaIndex, " & ");
      }
      
      return result;
    }
    public static bool ObtainUserPermissionToEdit(Eto.Forms.Control parent, params RuiFile[] files)
    {
      var legacyFiles = files.Where(f=> VersionWillChangeOnSave(f)).ToArray();
      // When no file needs an upgrade, permission is granted without asking.
      if (legacyFiles.Length < 1) return true;
      // Without a parent no dialog can be shown, so permission is refused rather than assumed.
      if (parent is null) return false;
      // The default button is No, so the user has to choose the upgrade on purpose.
      var hasPermission = Eto.Forms.MessageBox.Show(parent,PermissionMessage(legacyFiles),
        TaglineMessage(legacyFiles.Length),
        Eto.Forms.MessageBoxButtons.YesNo,
        Eto.Forms.MessageBoxType.Question,
        Eto.Forms.MessageBoxDefaultButton.No);
      
      if (hasPermission != Eto.Forms.DialogResult.Yes) return false;
      foreach (var file in legacyFiles)
      {
        file.HasUserPermissionToModify = true;
        // Setting the version to 5.0 makes VersionWillChangeOnSave false for these files, so the
        // user is not asked about them again.
        file.Version = new Version(5,0);
      }
      return true;
    }
}
