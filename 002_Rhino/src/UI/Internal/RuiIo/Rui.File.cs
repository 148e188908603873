using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Eto.Drawing;
using Rhino.PlugIns;
using Rhino.UI.Internal.RuiIo;
using RuiIo = Rhino.UI.Internal.RuiIo;
namespace Rhino.UI.Internal.RuiIo
{
  /// <summary>
  /// A class for managing access to RUI files.
  /// </summary>
  internal sealed class RuiFile
  {
    /// <summary>
    /// Version stamped on files built in memory by CreateMacCustom and CreateFile, and reported by
    /// CurrentMajorVersion.
    /// </summary>
    private const int CURRENT_RUI_VERSION = 5;
    private const int CURRENT_RUI_MINOR_VERSION = 0;

    private string _alias;

    #region index jump
    /// <summary>
    /// A static collection of all of the known RUI file collections by full path name.
    /// </summary>
    public static Dictionary<string, RuiFile> FileNames { get; } = new Dictionary<string, RuiFile>();
    /// <summary>
    /// Keyed by the loading assembly. Each entry holds every RUI file that assembly supplied.
    /// </summary>
    public static Dictionary<Assembly, RuiFile[]> Assemblies { get; } = new Dictionary<Assembly, RuiFile[]>();
    /// <summary>
    /// Holds the files built by CreateMacCustom, keyed by their parsed id. They are never added to
    /// FileNames, so UnlinkFile(Guid) does not reach them.
    /// </summary>
    public static Dictionary<Guid, RuiFile> CustomMac { get; } = new Dictionary<Guid, RuiFile>();
    /// <summary>
    /// A static collection of RUI files by guid.
    /// </summary>
    public static Dictionary<Guid, RuiFile> OpenFiles { get; } = new Dictionary<Guid, RuiFile>();

    /// <summary>
    /// Outer key is the plug-in id. Inner key is the resolved RUI path exactly as given, with no
    /// case folding, unlike FileNames.
    /// </summary>
    public static Dictionary<Guid, Dictionary<string, RuiFile>> PlugInFiles { get; } = new Dictionary<Guid, Dictionary<string, RuiFile>>();

    /// <summary>
    /// Safely checks whether a RuiFile instance is already in the in memory catalog.
    /// </summary>
    /// <param name="fullPathToFile">The file to look for.</param>
    /// <returns>True if the file was found in memory, false otherwise.</returns>
    internal static bool IsFileOpen(string fullPathToFile)
    {
      // Uses the same lower-cased FileNames lookup as TryGetOpenFile. A file that is only in
      // OpenFiles does not count as open here.
      return TryGetOpenFile(fullPathToFile, out var _);
    }

    /// <summary>
    /// Gets any file that happens to have a source of this path name.
    /// </summary>
    /// <param name="fullPathToFile">The full path of the file to look for.</param>
    /// <param name="ruiFile">The open file, if found.</param>
    /// <returns>True if an open file was found, false otherwise.</returns>
    internal static bool TryGetOpenFile(string fullPathToFile, out RuiFile ruiFile)
    {
      if (string.IsNullOrWhiteSpace(fullPathToFile))
      {
        ruiFile = null;
        return false;
      }

      // Make sure to look everything up and hash keys in all lower case since windows file paths
      // are considered equal when the only difference is their capitalization.
      if (!FileNames.TryGetValue(fullPathToFile.ToLower(), out ruiFile))
      {
        // Clears the out value so a failed lookup never returns a stale reference.
        ruiFile = null;
        return false;
      }
      // A key that maps to a null value counts as not open.
      return ruiFile != null;
    }
    #endregion
    #region RuiFile Construction

    /// <summary>
    /// Constructs a new RuiFile from a full path name.  If the file is already loaded, the known instance is returned.
    /// </summary>
    /// <param name="remappedId">The new id to assign the RuiFile instance if not Guid.Empty</param>
    /// <param name="plugInId">The PlugIn associated with the Rui file.</param>
    /// <param name="fullPathToFile">The full path to the RUI file.</param>
    /// <returns>The RuiFile instance.</returns>
    internal static RuiFile FromFileName(Guid remappedId, Guid plugInId, string fullPathToFile)
    {
      try
      {
        // This is where ids are re-mapped in the case of a clone/paste operation.
        // If the file is already open, return it
        if (TryGetOpenFile(fullPathToFile, out var ruiFile))
        {
          return ruiFile;
        }

        // This is to make sure we can translate the RUI file properly for plug-ins. First check if a rui exists in
        // the folder the binary is located in or in a descendant directory. The RUI file could be in a descendant
        // if loaded from a library, which puts the binary in Library/bin and the doc in Library/Docs.
        // We first check the ancestral directory because that is the most common scenario, plugin.dll and plugin.rui
        // are side by side. Right now the behavior is if you load either your dll or rhp the rui paths will go through
        // here with your rhp as the plugInId, which is what allows the association. If you import your rui manually,
        // it won't contain a PluginId and its UI won't be available until your plugin is loaded (but not necessarily
        // until the next RUI reload). If you load the rhp before loading the rui, you wont have to restart Rhino, but
        // you will have to profile to the default rui state and hit Reload RUI in the Profile Dialog. To actually
        // attempt to set the RUI path, we get it from PlugIn.PathFromId.
        if (plugInId == Guid.Empty)
        {
          var isPlugIn = true;
          if (File.Exists(fullPathToFile))
          {
            var folder = Path.GetDirectoryName(fullPathToFile);
            var name = Path.GetFileNameWithoutExtension(fullPathToFile);

            if (File.Exists(Path.Combine(folder, name + ".rhp")))
            {
              isPlugIn = true;
            }
            else
            {
              var folders = Directory.GetDirectories(folder);
              foreach (var plugInFolder in folders)
              {
                if (File.Exists(Path.Combine(plugInFolder, name + ".rhp")))
                {
                  isPlugIn = true;
                  break;
                }
              }
            }
          }

          if (isPlugIn)
          {
            // The plug-in is looked up by the RUI file's own name with ".rhp" in place of ".rui".
            // For example, "Foo.rui" is looked up as "Foo.rhp".
            plugInId = PlugIn.IdFromFileName(Path.GetFileNameWithoutExtension(fullPathToFile) + ".rhp");
          }
        }

        if (plugInId != Guid.Empty)
        {
          // From here on the plug-in's binary location decides which RUI is loaded, and it can
          // replace the path the caller asked for.
          var path = PlugIn.PathFromId(plugInId);

          if (!string.IsNullOrWhiteSpace(path) && File.Exists(path))
          {
            var dir = Path.GetDirectoryName(path);
            var name = Path.GetFileNameWithoutExtension(path);
            // The RUI next to the binary wins. For example, "C:\Lib\bin\Foo.rhp" tries
            // "C:\Lib\bin\Foo.rui" first.
            var newPath = Path.Combine(dir, name + ".rui");

            if (File.Exists(newPath))
            {
              fullPathToFile = newPath;
            }
            else
            {
              var parent = new DirectoryInfo(dir);
              // Fallback is the binary's parent folder. In the same example that is
              // "C:\Lib\Foo.rui".
              newPath = Path.Combine(parent.Parent.FullName, name + ".rui");
              if (File.Exists(newPath))
                fullPathToFile = newPath;
            }

            // Recheck in case the resolved path is already open.
            if (TryGetOpenFile(fullPathToFile, out ruiFile))
            {
              return ruiFile;
            }
          }
        }

        // Check to make sure the file exists before we return an exception.
        if (!File.Exists(fullPathToFile))
        {
          // A missing file gives null rather than throwing, so callers must check the result.
          return null;
        }

        // Open the actual file and begin deserialization.
        using (var stream = new FileStream(fullPathToFile, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
          // The source kind also decides how the alias is computed in the constructor.
          var fileSource = (plugInId == Guid.Empty) ? RuiFileSource.File : RuiFileSource.PlugIn;
          if (RuiDeserializer.TryGetFromStream(fileSource, plugInId, stream, fullPathToFile, null, out ruiFile))
          {
            // This Guid starts out as empty for existing files. If remapping the Guid, we set this for cloning purposes.
            if (remappedId != Guid.Empty)
            {
              // Both ids are set so a clone keeps the caller's id and a later save keeps it too.
              ruiFile.NewId = ruiFile.Id = remappedId;
            }

            // Make sure the id is always set to a valid guid.
            if (ruiFile.Id == Guid.Empty || OpenFiles.ContainsKey(ruiFile.Id))
            {
              // Create new guid for this file as a unique identifier going forward.
              ruiFile.NewId = ruiFile.Id = Guid.NewGuid();
            }

            // Store the file in the names array.
            FileNames[fullPathToFile.ToLower()] = ruiFile;

            // Add it to the open files collection as well.
            AppendOpenFiles(ruiFile);
          }

          // This can be null when deserialization fails. Nothing is then registered in FileNames
          // or OpenFiles.
          return ruiFile;
        }
      }
      catch (Exception ex)
      {
        ExceptionHandler(ex);
        // Every failure, including I/O errors, ends here. Only LastExceptionCaught records the
        // cause.
        return null;
      }
    }

    /// <summary>
    /// Returns the number of open files
    /// </summary>
    internal static int OpenFileCount => OpenFiles.Count;

    /// <summary>
    /// Safely returns a known ruiFile from the alias
    /// </summary>
    /// <param name="alias">The alias of the RUI file.</param>
    /// <returns>A RUI file with a matching alias, if loaded, null otherwise.</returns>
    internal static RuiFile FromAlias(string alias)
    {
      if (string.IsNullOrWhiteSpace(alias))
      {
        return null;
      }

      // Matching ignores case. If several open files share an alias, the first one in dictionary
      // enumeration order is returned.
      return OpenFiles.FirstOrDefault(f => string.Equals(alias, f.Value.Alias, StringComparison.InvariantCultureIgnoreCase)).Value;
    }

    /// <summary>
    /// Safely returns a known ruiFile from the source
    /// </summary>
    /// <param name="source">The source string of the RUI file.</param>
    /// <returns>A known RUI file source.</returns>
    internal static RuiFile FromSourceString(string source)
    {
      if (string.IsNullOrWhiteSpace(source))
      {
        return null;
      }

      // Compared case-insensitively against the stored Source, which may be a path or an arbitrary
      // string.
      return OpenFiles.FirstOrDefault(f => string.Equals(source, f.Value.Source, StringComparison.InvariantCultureIgnoreCase)).Value;
    }

    /// <summary>
    /// Compute the human readable file name by combining folder names and finally the filename.
    /// </summary>
    /// <param name="source">The full path to the RUI file.</param>
    /// <param name="fileSource">Where the RUI file was loaded from.</param>
    /// <returns>A unique alias for the RUI file.</returns>
    private static string ComputeAliasNew(string source, RuiFileSource fileSource)
    {
      if (string.IsNullOrWhiteSpace(source))
      {
        return null;
      }

      var folders = string.Empty;
      var name = string.Empty;

      // Mac custom sources look like "Prefix.{id}.{name}". Everything after the second dot is
      // kept, so "Prefix.{id}.Tools" becomes "MacCustom.Tools". With a single dot, everything
      // after that dot is kept.
      if (fileSource == RuiFileSource.MacCustom)
      {
        name = source;
        var index = source.IndexOf('.');
        if (index >= 0)
        {
          var index2 = source.IndexOf('.', index + 1);
          if (index2 < 0)
            index2 = index;
          name = @"MacCustom." + source.Substring(index2 + 1);
        }
      }
      else
      {
        folders = Path.GetDirectoryName(source);
        name = Path.GetFileNameWithoutExtension(source);
      }

      // Do we have a unique match.
      if (FileNames.FirstOrDefault(f => string.Equals(f.Value.Alias, name, StringComparison.InvariantCultureIgnoreCase)).Value == null)
      {
        return name;
      }

      // Need to append folder names, from inner-most to outer-most, until we get a unique alias.
      var paths = new List<string>(folders.Split(Path.DirectorySeparatorChar));

      for (var i = paths.Count - 1; i >= 0; i--)
      {
        var folder = paths[i];
        // Skips the empty segments produced by doubled or leading separators.
        if (!string.IsNullOrEmpty(folder))
        {
          name = folder + "." + name;

          // Unique match?
          if (FileNames.FirstOrDefault(f => string.Equals(f.Value.Alias, name, StringComparison.InvariantCultureIgnoreCase)).Value == null)
          {
            return name;
          }
        }
      }

      // Didn't find a unique name.  No alias is available.
      return null;
    }

    /// <summary>
    /// Compute the human readable file name by combining folder names and finally the filename.
    /// </summary>
    /// <param name="source">The full path to the RUI file.</param>
    /// <param name="fileSource">Where the RUI file was loaded from.</param>
    /// <returns>A unique alias for the RUI file.</returns>
    private static string ComputeAlias(string source, RuiFileSource fileSource)
    {
      if (string.IsNullOrWhiteSpace(source))
      {
        return null;
      }

      var folders = string.Empty;
      var name = string.Empty;

      // The computed alias depends on what FileNames holds at construction time. Loading the same
      // files in a different order can give different aliases.
      switch (fileSource)
      {
        case RuiFileSource.File:
        case RuiFileSource.PlugIn:
          var tempFolders = Path.GetDirectoryName(source);
          if (tempFolders != null)
          {
            // Some UI file names have ":" in them due to their URL
            // We just want to replace the "\" and "/" characters for the alias purposes however
            folders = tempFolders.Replace('\\', '.').Replace('/', '.').Replace(':', '.');

          }
          name = Path.GetFileNameWithoutExtension(source);
          break;
        case RuiFileSource.MacCustom:
          name = source;
          var index = source.IndexOf('.');
          if (index >= 0)
          {
            var index2 = source.IndexOf('.', index + 1);
            if (index2 < 0)
              index2 = index;
            // Same rule as ComputeAliasNew: the text after the second dot, or after the only dot,
            // is prefixed with "MacCustom.".
            name = @"MacCustom." + source.Substring(index2 + 1);
          }
          break;
        default:
          if (source.EndsWith(".rui", StringComparison.InvariantCultureIgnoreCase))
          {
            // Other sources are treated as dotted names. "X.Y.Tools.rui" gives folders "X.Y" and
            // name "Tools".
            source = source.Substring(0, source.Length - (".rui".Length));
          }

          var lastDot = source.LastIndexOf('.');
          // A dot at position 0 is not treated as a separator, so ".Tools" stays whole as the
          // name.
          if (lastDot > 0)
          {
            folders = source.Substring(0, lastDot);
            name = source.Substring(lastDot + 1);
          }
          else
          {
            name = source;
          }

          break;
      }

      // Do we have a unique match.
      if (FileNames.FirstOrDefault(f => string.Equals(f.Value.Alias, name, StringComparison.InvariantCultureIgnoreCase)).Value == null)
      {
        return name;
      }

      // Need to append folder names, from inner-most to outer-most, until we get a unique alias.
      var paths = new List<string>(folders.Split('.'));

      for (var i = paths.Count - 1; i >= 0; i--)
      {
        var folder = paths[i];
        if (string.IsNullOrEmpty(folder)) continue;
        name = folder + "." + name;

        // Unique match?
        if (FileNames.FirstOrDefault(f => string.Equals(f.Value.Alias, name, StringComparison.InvariantCultureIgnoreCase)).Value == null)
        {
          return name;
        }
      }

      // Didn't find a unique name.  No alias is available.
      return null;
    }

    /// <summary>
    /// The arrays are read in parallel by the index of identifiers. Each must be at least as long
    /// as identifiers, or the exception handler swallows the failure and null is returned.
    /// </summary>
    internal static RuiFile CreateMacCustom(string name, string idString, string[] identifiers, string[] bitmapIDs, string[] scripts, string[] text, string[] buttonText, string[] menuText, string[] helpText, string[] toolTips)
    {
      try
      {
        // An unparseable or empty id gives null. The id is the CustomMac key, so it must be a real
        // guid.
        if (!Guid.TryParse(idString, out var id) || id == Guid.Empty)
          return null;

        // A second call with the same id returns the cached file and ignores all the other
        // arguments.
        if (CustomMac.TryGetValue(id, out var ruiFile) && ruiFile != null)
          return ruiFile;

        // This source string has the "Prefix.{id}.{name}" shape that alias computation expects for
        // MacCustom, so the alias becomes "MacCustom.{name}".
        ruiFile = new RuiFile(RuiFileSource.MacCustom, Guid.Empty, $"MRToolPaletteCollectionManager.{id}.{name}", null, false)
        {
          Id = id,
          MajorVersion = CURRENT_RUI_VERSION,
          MinorVersion = CURRENT_RUI_MINOR_VERSION,
        };

        for (var i = 0; i < identifiers.Length; ++i)
        {
          // Entries whose identifier does not parse are skipped silently.
          if (Guid.TryParse(identifiers[i], out var identifier))
          {
            // The return value is ignored on purpose: an unparseable bitmap id leaves Guid.Empty.
            Guid.TryParse(bitmapIDs[i], out var bitmapId);
            ruiFile.Macros.AddItem(identifier, new RuiMacro(identifier, ruiFile, text[i], bitmapId, toolTips[i], helpText[i], buttonText[i], menuText[i], scripts[i]));
          }
        }

        CustomMac[id] = ruiFile;
        // Listed in OpenFiles but not in FileNames, so FilesFromDisk leaves it out.
        AppendOpenFiles(ruiFile);

        return ruiFile;
      }
      catch (Exception ex)
      {
        ExceptionHandler(ex);
        return null;
      }
    }

    /// <summary>
    /// Constructs a new RuiFile from a full path name.  If the file is already loaded, the known instance is returned.
    /// </summary>
    /// <param name="isPlugInRui">True if the RUI is being loaded from a PlugIn, false if loaded from disk.</param>
    /// <param name="plugInId">The plug-in associated with the RUI file.</param>
    /// <param name="fullPathToFile">The full path to the RUI file.</param>
    /// <returns>The RuiFile instance.</returns>
    internal static RuiFile CreateFile(bool isPlugInRui, Guid plugInId, string fullPathToFile)
    {
      try
      {
        // If the file is already open, return it
        if (TryGetOpenFile(fullPathToFile, out var ruiFile))
        {
          // Nothing is reread from disk when the path is already known. This uses the same
          // lower-case lookup as FromFileName.
          return ruiFile;
        }

        // Construct a new rui file from a proper full path name.
        ruiFile = new RuiFile(isPlugInRui ? RuiFileSource.PlugIn : RuiFileSource.File, plugInId, fullPathToFile, null, false)
        {
          Id = Guid.NewGuid(),
          MajorVersion = CURRENT_RUI_VERSION,
          MinorVersion = CURRENT_RUI_MINOR_VERSION
        };

        // Save off the path in the names dictionary.
        FileNames[fullPathToFile.ToLower()] = ruiFile;

        // Store the guid as an open file.
        AppendOpenFiles(ruiFile);

        return ruiFile;
      }
      catch (Exception ex)
      {
        ExceptionHandler(ex);
        return null;
      }
    }

    /// <summary>
    /// Properly handles an exception in a RUI file.
    /// </summary>
    /// <param name="exception">The raised exception.</param>
    internal static void ExceptionHandler(Exception exception)
    {
      // Store the last exception caught for UI debugging purposes.
      LastExceptionCaught = exception;

      // Walks the inner exception chain without doing anything with it. Only the outermost
      // exception is stored.
      for (Exception inner = exception; inner != null; inner = inner.InnerException)
      {
      }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets the file source for this RUI file- Local File, Plug In or Default (private).
    /// </summary>
    public RuiFileSource FileSource { get; } = RuiFileSource.File;

    /// <summary>
    /// Gets or sets the Id of this RUI file.
    /// </summary>
    public Guid Id { get; set; } = Guid.Empty;

    /// <summary>
    /// Gets or sets the new Id of this RUI file, used for cloning file instances.
    /// </summary>
    public Guid NewId { get; set; } = Guid.Empty;

    /// <summary>
    /// Gets or sets the id of the sidebar when loaded in the UI automation system.
    /// </summary>
    public Guid SideBar { get; set; } = Guid.Empty;

    /// <summary>
    /// Gets or sets the id of the plug-in that the file is associated with.
    /// </summary>
    public Guid PlugInId { get; set; } = Guid.Empty;

    /// <summary>
    /// The PlugIn id of the plugin that is loading this rpi
    /// </summary>
    private Guid FromPlugIn { get; set; } = Guid.Empty;
    #endregion

    #region Methods

    /// <summary>
    /// Constructs a RUI file based on the supplied parameters.
    /// </summary>
    /// <param name="fileSource">From where the RUI file originated</param>
    /// <param name="plugInId">The id of the plugin the RUI file is associated with, if any.</param>
    /// <param name="source">
    /// The path to the RUI File - The actual path to the file, the name of the file resource, the name of the plug in file, or an arbitrary string.
    /// </param>
    /// <param name="assembly">
    /// The assembly of the RUI file/
    /// </param>
    /// <param name="cloning">True when constructing a clone; the alias is then not computed.</param>
    public RuiFile(RuiFileSource fileSource, Guid plugInId, string source, Assembly assembly, bool cloning)
    {
      // The source and kind are assigned before the alias, because alias computation reads both.
      FileSource = fileSource;

      PlugInId = plugInId;
      Source = source;
      if (!cloning)
      {
        // RUI-R013 - new format toolbars don't follow the old rules for alias
        Alias = Rhino.UI.Internal.TabPanels.ToolbarSettings.UseNewToolbars ? ComputeAliasNew(source, fileSource) : ComputeAlias(source, fileSource);
      }

      Assembly = assembly;
      // Each collection is given this file as its owner, so items they hold can reach back to it.
      Macros = new RuiMacroCollection(this);
      ToolBars = new RuiToolBarCollection(this);
      ToolBarGroups = new RuiToolBarGroupCollection(this);
      Menus = new RuiMenuCollection(this, false);
      ExtendMenus = new RuiMenuCollection(this, true);
      Bitmaps = new RuiBitmapCollections(this);
      Icons = new RuiVectorImageCollection(this);
    }

    #endregion

    #region Static Properties
    /// <summary>
    /// Gets the current version of the RUI file this assembly supports.
    /// </summary>
    public static int CurrentMajorVersion => CURRENT_RUI_VERSION;

    /// <summary>
    /// Gets the current minor version of the RUI file this assembly supports.
    /// </summary>
    public static int CurrentMinorVersion => CURRENT_RUI_MINOR_VERSION;
    #endregion

    #region Bitmap Serialization Support

    /// <summary>
    /// Stores the alternate bitmap dictionary.  Used to convert bitmap items to Guids for RUI files.
    /// </summary>
    internal RuiBitmapCollections AlternateBitmapTableToWrite { get; set; }
    #endregion

    #region Menu Serialzation Support
    /// <summary>
    /// Stores the alternate extend menu dictionary.  Used to convert menu items to Guids for RUI files.
    /// </summary>
    internal RuiMenuCollection AlternateExtendMenuTableToWrite { get; set; }

    /// <summary>
    /// Stores the alternate menu dictionary.  Used to convert menu items to Guids for RUI files.
    /// </summary>
    internal RuiMenuCollection AlternateMenuTableToWrite { get; set; }
    #endregion

    #region Index Search

    /// <summary>
    /// Returns the RuiFile instance based on the guid fileId.
    /// </summary>
    /// <param name="fileId">File Id</param>
    /// <returns>RuiFile reference if found, null otherwise.</returns>
    internal static RuiFile GetOpenFile(Guid fileId)
    {
      RuiFile ruiFile;
      // Unknown or empty ids leave ruiFile null.
      OpenFiles.TryGetValue(fileId, out ruiFile);
      return ruiFile;
    }

    /// <summary>
    /// Searches depth-first, at most four levels below the starting directory. The first match
    /// wins, in the order GetDirectories returns folders.
    /// </summary>
    private static string FindRuiFile(string directory, string ruiFileName, int level)
    {
      var fullName = Path.Combine(directory, ruiFileName);
      if (File.Exists(fullName))
        return fullName;
      // This check comes after the file test, so the deepest allowed level is still searched for
      // the file.
      if (level >= 4)
        return null;
      var dirs = Directory.GetDirectories(directory);
      if (dirs != null)
      {
        foreach (var dir in dirs)
        {
          fullName = FindRuiFile(dir, ruiFileName, level + 1);
          if (!string.IsNullOrEmpty(fullName))
            return fullName;
        }
      }
      return null;
    }

    private static string RuiFileNameFromPlugIn(string plugInFileName)
    {
      if (string.IsNullOrEmpty(plugInFileName))
        return null;
      var stubName = Path.GetFileNameWithoutExtension(plugInFileName) + ".rui";
      // A plug-in given as a directory is searched only inside itself. A file is searched from its
      // folder down, then in the parent folder.
      var isDirMode = Directory.Exists(plugInFileName);
      if (isDirMode)
      {
        var fullName = FindRuiFile(plugInFileName, stubName, 0);
        if (!string.IsNullOrEmpty(fullName))
          return fullName;
      }
      else
      {
        var folder = Path.GetDirectoryName(plugInFileName);
        var fullName = FindRuiFile(folder, stubName, 0);
        if (!string.IsNullOrEmpty(fullName))
          return fullName;
        // This mirrors the "bin" layout that FromFileName also handles, with the RUI one level
        // above the binary.
        fullName = Path.Combine(Path.GetDirectoryName(folder), stubName);
        if (!File.Exists(fullName))
          return null;
        return fullName;
      }
      return null;
    }

    internal static RuiFile AddPlugInFile(Guid plugInId, string plugInFileName)
    {
      var fullFileName = RuiFileNameFromPlugIn(plugInFileName);
      if (!string.IsNullOrEmpty(fullFileName))
      {
        PlugInFiles.TryGetValue(plugInId, out var dict);
        // The same path is registered only once per plug-in. A repeat call returns null rather
        // than the existing file.
        if (dict == null || !dict.ContainsKey(fullFileName))
        {
          // FromFileName can return a file that is already open under the same path, so several
          // plug-ins may share one instance.
          var ruiFile = FromFileName(Guid.Empty, plugInId, fullFileName);
          if (ruiFile != null)
          {
            if (dict == null)
              PlugInFiles[plugInId] = dict = new Dictionary<string, RuiFile>();

            dict[fullFileName] = ruiFile;

            // Store the plug-in of the rui file so we can correlate the main menu id back to the plug-in.
            ruiFile.FromPlugIn = plugInId;

            // Although we load the RUI as is, we must set the plugin as the first association to the rui when a plugin
            // is associated. If some other rhp loads the same rui, it is associated with the first rhp that loaded it
            // and is not unloaded until the settings are saved out.
            // I don't reload the ruifile after appending it to the dictionaries, so we set id the first time here.
            AppendOpenFiles(ruiFile);

            // The new toolbar system gets a separately deserialized copy; this one is kept as
            // well.
            if(Rhino.UI.Internal.TabPanels.ToolbarSettings.UseNewToolbars &&
              Rhino.UI.Internal.TabPanels.AssembledSerialization.TryDeserialize(fullFileName, out Rhino.UI.Internal.TabPanels.IO.RuiFile file).IsSuccess)
              Rhino.UI.Internal.TabPanels.IO.RuiCache.GlobalInstance.TryAddRuiFile(file);

            return ruiFile;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Appends a given RUI file to the list of RUI files which are loaded in memory.  This method does nothing if a null
    /// reference is supplied or the file already exists in memory.
    /// </summary>
    /// <param name="file">A given RUI file to append to the list of in memory files.</param>
    public static void AppendOpenFiles(RuiFile file)
    {
      // Make sure we received an actual file to work with.
      if (file == null || file.Id == Guid.Empty)
      {
        // Files with an empty id are never listed, because Guid.Empty is reserved as "no id".
        return;
      }

      // Make sure it does not already exist, then add it.
      if (!OpenFiles.ContainsKey(file.Id))
      {
        OpenFiles[file.Id] = file;
      }
    }

    /// <summary>
    /// Saves off a given RUI file for retrieval by file name or a specific id.  The file is first added to the
    /// open files collection, and if it is present there it is also stored under its lower-cased source in the file names.
    /// </summary>
    /// <param name="file">The RUI file to link to the RUI manager.</param>
    public static void LinkFile(RuiFile file)
    {
      AppendOpenFiles(file);
      // This guards against a null or empty id, which AppendOpenFiles rejects.
      if (!OpenFiles.ContainsKey(file.Id)) return;
      // Save off the path in the names dictionary.
      FileNames[file.Source.ToLower()] = file;
    }

    internal static IEnumerable<RuiFile> GetOpenFileList()
    {
      var includeWindowsFiles = Rhino.Runtime.HostUtils.RunningOnWindows;
      var files = new List<RuiFile>();
      foreach(var ruiFileKeyPair in OpenFiles)
      {
        // Elsewhere than Windows, files ending "win.rui" are excluded. On Windows, files ending
        // "mac.rui" are excluded instead.
        if(includeWindowsFiles || !ruiFileKeyPair.Value.Source.EndsWith("win.rui", StringComparison.OrdinalIgnoreCase))
        {
          if (includeWindowsFiles && ruiFileKeyPair.Value.Source.EndsWith("mac.rui", StringComparison.OrdinalIgnoreCase))
            continue;
          files.Add(ruiFileKeyPair.Value);
        }
      }
      return files;
    }

    /// <summary>
    /// Gets an array of all of RUI files loaded from disk or a PlugIn. This array will not include files built in to Rhino.
    /// </summary>
    public static RuiFile[] FilesFromDisk
    {
      get
      {
        var list = new List<RuiFile>();
        // Returns a snapshot, so later changes to FileNames do not affect the array.
        foreach (var file in FileNames)
        {
          list.Add(file.Value);
        }
        return list.ToArray();
      }
    }

    /// <summary>
    /// Unlinks a RUI file from the RUI Manager.  This will discard the file from the memory cache.  Next time the file
    /// is requested, it will be rehydrated from disk, plug-in resource or plug-in file.
    /// </summary>
    /// <param name="fileToUnlink">The id of the file to unlink.</param>
    public static void UnlinkFile(Guid fileToUnlink)
    {
      if (fileToUnlink == Guid.Empty)
        return;

      // Only files registered in FileNames can be unlinked this way. CustomMac and OpenFiles-only
      // entries stay.
      var entry = FileNames.FirstOrDefault(f => f.Value.Id == fileToUnlink);
      if (entry.Value != null)
      {
        FileNames.Remove(entry.Key);
        OpenFiles.Remove(entry.Value.Id);
      }
    }

    /// <summary>
    /// Unlinks a RUI file from the RUI Manager.  This will discard the file from the memory cache.
    /// </summary>
    /// <param name="file">File to unlink.</param>
    public static void UnlinkFile(RuiFile file)
    {
      if (file == null || file.Id == Guid.Empty)
        return;

      // Remove the path from the names dictionary.
      FileNames.Remove(file.Source.ToLower());
      OpenFiles.Remove(file.Id);
    }

    /// <summary>
    /// Makes a clone of the root of the given RuiFile.  The cloned file is not associated with the RUI file manager.
    /// Its alias, versions, sidebar and id are copied; its macro, bitmap, icon, menu and toolbar collections start empty.
    /// </summary>
    /// <returns>
    /// A cloned instance of the RUI file.
    /// </returns>
    internal RuiFile CloneRoot()
    {
      // The cloning flag skips alias computation. Copying _alias directly keeps the source's alias
      // even if it would no longer be unique.
      return new RuiFile(FileSource, PlugInId, Source, Assembly, true)
      {
        _alias = Alias,
        MajorVersion = MajorVersion,
        MinorVersion = MinorVersion,
        SideBar = SideBar,
        Id = Id
      };
    }

    #endregion

    #region OpenFileList Support
    internal static IEnumerable<Guid> OpenFileIdList
    {
      get
      {
        var idList = new List<Guid>();

        // Returns a snapshot copy of the ids rather than a live view.
        foreach (var rui in OpenFiles)
        {
          idList.Add(rui.Key);
        }

        return idList;
      }
    }
    #endregion Open File List Support

    public static class Key
    {
      /// <summary>
      /// Root key used for RUI file recording.
      /// </summary>
      public const string Root = "RhinoUI";

      /// <summary>
      /// PlugInId key.
      /// </summary>
      public const string PlugInId = "plug_in_guid";

      /// <summary>
      /// ArrayGroup dictionary key.
      /// </summary>
      public const string ToolBarGroups = "tool_bar_groups";

      /// <summary>
      /// Menus dictionary key.
      /// </summary>
      public const string Menus = "menus";

      /// <summary>
      /// Extend Rhino Main Menus dictionary key.
      /// </summary>
      public const string ExtendRhinoMenus = "extend_rhino_menus";
    }

    #region Properties

    /// <summary>
    /// Gets the path or alias name of the RUI file.
    /// </summary>
    public string Source { get; internal set; }

    /// <summary>
    /// Gets the alias name of the RUI file.
    /// </summary>
    /// <remarks>
    /// If the RUI is loaded from a file, usually the Alias will be built from the file name,
    /// prefixed with folder names separated by '.' characters when needed to make it unique.
    /// </remarks>
    public string Alias
    {
      get => _alias;
      private set => _alias = value;
    }

    public Assembly Assembly { get; }

    public bool IsFromPlugIn => FromPlugIn != Guid.Empty;

    public int MajorVersion { get; set; }

    public int MinorVersion { get; set; }

    public RuiToolBarCollection ToolBars { get; }

    public RuiToolBarGroupCollection ToolBarGroups { get; }

    public RuiMacroCollection Macros { get; }

    public RuiMenuCollection Menus { get; }

    public RuiMenuCollection ExtendMenus { get; }

    public RuiBitmapCollections Bitmaps { get; }
    public RuiVectorImageCollection Icons { get; }

    internal static Exception LastExceptionCaught { get; private set; }
    #endregion Properties


    #region Menu Retrieval Support

    /// <summary>
    /// Searches depth-first through nested menus. Only RuiMenu children are followed.
    /// </summary>
    private RuiMenu FindMenu(RuiMenu source, Guid id)
    {
      if (source == null)
      {
        return null;
      }

      if (source.Id == id)
      {
        // We found it, return it.
        return source;
      }

      // Iterate through the menu items to find additional menus.
      foreach (var keyToMenu in source.Collection)
      {
        // Plain menu items and other entries are skipped, and only submenus are searched.
        if (keyToMenu.Value is not RuiMenu menu) continue;

        // Found a match, return the menu.
        if (menu.Id == id)
        {
          return menu;
        }

        // Iterate through the contents of this menu.
        var indirect = FindMenu(menu, id);

        if (indirect != null)
        {
          return indirect;
        }
      }
      return null;
    }

    /// <summary>
    /// Looks up a menu by its unique indentifier guid.
    /// </summary>
    /// <param name="id">The menu guid to look for. </param>
    /// <returns>The menu is found, null otherwise.</returns>
    public RuiMenu FindMenu(Guid id)
    {
      RuiMenu menu = null;

      // Look for the menu in the extend menu collection first.
      ExtendMenus?.Iterate((menuId, item) =>
      {
        menu = FindMenu(item, id);
        // Returning false stops the iteration once a match is found.
        return menu == null;
      });

      // If not found, search the normal menu collection.
      if (menu == null)
      {
        Menus.Iterate((menuId, item) =>
        {
          menu = FindMenu(item, id);
          return menu == null;
        });
      }

      return menu;
    }

    /// <summary>
    /// Gets a menu item from the identifiers provided.  If the RUI file parameter is not provided (Guid.Empty),
    /// all open files are searched for a menu with a matching guid.
    /// </summary>
    /// <param name="idFile">Id of the RUI file.</param>
    /// <param name="idMenu">Id of the menu.</param>
    /// <param name="idMenuItem">Id of the menu item.</param>
    /// <returns>The menu item, if found; null otherwise.</returns>
    public static RuiMenuItem MenuItemFromId(Guid idFile, Guid idMenu, Guid idMenuItem)
    {
      var menu = MenuFromId(idFile, idMenu);
      if (menu == null) return null;
      // Only direct children of the menu are checked. Items in nested submenus are not found, and
      // a non-item entry gives null.
      return menu.Collection.TryGetValue(idMenuItem, out var result) ? result as RuiMenuItem : null;
    }

    public static RuiMenu MenuFromId(Guid idFile, Guid idMenu)
    {
      // Guid.Empty means "any file". The first file in OpenFiles enumeration order that contains
      // the menu wins.
      if (idFile == Guid.Empty)
      {
        foreach (var af in OpenFiles)
        {
          if (af.Value.FindMenu(idMenu) is { } aMenu)
          {
            return aMenu;
          }
        }
        return null;
      }

      var file = GetOpenFile(idFile);
      return file?.FindMenu(idMenu);
    }
    #endregion
  }
}
