/*
 * Tracks RUI files in a dictionary keyed by where each file comes from: an embedded assembly
 * resource, a file in a plug-in folder, or a plain file path. Adding a file derives its key, gives
 * the file an alias that is unique within the cache, and raises a RuiFile event unless events are
 * paused. Each cache takes the next value of a static serial counter. ReturnCopy builds a copy
 * that PushNewCache can install as GlobalInstance, announcing the swap with a RuiCache event.
 * UpdateSettings persists only the plain-path entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Rhino.Runtime;
using Rhino.UI.Internal.Queues;

namespace Rhino.UI.Internal.TabPanels.IO
{
    internal class RuiCache
    {
        #region Internal Record Classes

        private interface IRuiId { }
        /// <summary>
        /// The Path property is lowercased so keys match whatever the path casing; a null path
        /// stays null.
        /// </summary>
        private record struct RuiPlugInId(Guid Id, string Path) : IRuiId
        {
            public string Path { get; } = Path?.ToLowerInvariant();
        }
        /// <summary>
        /// The path is lowercased so two casings of one path collapse to one key; GetKey builds
        /// this key only from a non-empty path.
        /// </summary>
        private readonly record struct RuiFileName(string Path) : IRuiId
        {
            public string Path { get; } = Path.ToLowerInvariant();
        }
        /// <summary>
        /// The resource name is kept as given, so it is compared with its case intact.
        /// </summary>
        private record struct RuiAssembly(Assembly Assembly, string ResourceName) : IRuiId;

        #endregion

        /// <summary>
        /// Pre-increments the static counter, so the first cache built gets 1, the next gets 2, and
        /// so on.
        /// </summary>
        private static uint NextUndoSerialNumber()
        {
            var value = CurrentSerialNumber + 1;
            CurrentSerialNumber = value;
            return value;
        }
        public uint SerialNumber { get; }
        /// <summary>
        /// Null is ignored. Otherwise GlobalInstance is replaced before the event fires, so
        /// listeners that read it see the new cache.
        /// </summary>
        public static void PushNewCache(RuiCache newCache)
        {
            if (newCache is null)
                return;

            GlobalInstance = newCache;

            // Tell everyone!
            EventQueue.GlobalInstance.Invoke(nameof(RuiCache));
        }
        private static uint CurrentSerialNumber { get; set; }
        public static RuiCache GlobalInstance { get; private set; } = new();
        public IReadOnlyCollection<RuiFile> Files => InternalFiles.Values;
        private bool AllowEvents { get; set; } = true;

        private Dictionary<IRuiId, RuiFile> InternalFiles { get; } = new();
        public RuiCache()
        {
            SerialNumber = NextUndoSerialNumber();
        }

        public bool TryAddRuiFile(RuiFile ruiFile)
        {
            if (ruiFile is null) return false;
            if (ruiFile.Id == Guid.Empty) return false;

            var key = GetKey(ruiFile);
            if (key is null)
                return false;

            return TryAddRuiFile(key, ruiFile);
        }

        /// <summary>
        /// The order of checks decides the key kind. An assembly wins over any path, and the
        /// plug-in check runs before the plain-path check, so a file inside a plug-in folder never
        /// gets a RuiFileName key. The result is null when there is no assembly and the path is
        /// empty.
        /// </summary>
        private static IRuiId GetKey(RuiFile file)
        {
            // Embedded rui file
            if (file.Assembly is not null)
            {
                return new RuiAssembly(file.Assembly, file.Name.GetText());
            }

            // A rui file that lives in a PlugIn folder belongs to a PlugIn
            if (FileLivesInPlugIn(file.FilePath))
            {
                return new RuiPlugInId(file.Id, file.FilePath);
            }

            // If we got this far we have a non-null file path
            // and we're not a PlugIn
            if (!string.IsNullOrEmpty(file.FilePath))
            {
                return new RuiFileName(file.FilePath);
            }

            return null;
        }

        /// <summary>
        /// Strips the install folder (the parent of the data folder) and its separator from the
        /// path, then parses the first three characters as a version. For example, a remainder of
        /// "7.1\Foo.rui" parses as 7.1, and its major 7 is compared with the running major. An
        /// empty path, a parse failure, or an exception all yield true.
        /// </summary>
        public static bool FileIsInCurrentRhinoVersion(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) return true;
            try
            {
                var settingsFilePath = ApplicationSettings.FileSettings.GetDataFolder(true);
                var installFilePath = Path.GetDirectoryName(settingsFilePath);
                _ = Version.TryParse(filePath.Replace(installFilePath + Path.DirectorySeparatorChar, "")[..3], out var version);
                if (version is not null)
                    return RhinoApp.Version.Major == version.Major;
            }
            catch
            {
                // ignored
            }

            return true;
        }
        public static bool FileLivesInPlugIn(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) return false;
            var plugInPath = Path.Combine(ApplicationSettings.FileSettings.GetDataFolder(true), "Plug-ins");
            // This check uses the default culture-sensitive comparison, while the auto-install
            // folder check below ignores case ordinally.
            if (filePath.StartsWith(plugInPath)) return true;

            var plugInFolder = HostUtils.AutoInstallPlugInFolder(true);
            return filePath.StartsWith(plugInFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Compares by derived key, not by the file object, so a different file from the same
        /// source counts as already present.
        /// </summary>
        public bool AlreadyInCache(RuiFile ruiFile)
        {
            if (ruiFile is null) return false;

            var key = GetKey(ruiFile);
            return key is not null && InternalFiles.ContainsKey(key);
        }

        /// <summary>
        /// A non-empty pluginId forces a RuiPlugInId key built from that Guid rather than the
        /// file's Id, whatever the file's location. Guid.Empty falls back to normal key derivation.
        /// </summary>
        public bool TryAddRuiFile(RuiFile ruiFile, Guid pluginId)
        {
            if (ruiFile is null) return false;
            if (pluginId == Guid.Empty)
                return TryAddRuiFile(ruiFile);

            var key = new RuiPlugInId(pluginId, ruiFile.FilePath);

            return TryAddRuiFile(key, ruiFile);
        }

        /// <summary>
        /// Every add ends up here. Duplicate keys are rejected without replacing the entry. The
        /// alias is computed before storing, so the file's own alias is not yet among the aliases
        /// in use.
        /// </summary>
        private bool TryAddRuiFile(IRuiId key, RuiFile ruiFile)
        {
            if (key is null) return false;
            if (ruiFile is null) return false;
            if (ruiFile.Id == Guid.Empty) return false;

            if (InternalFiles.ContainsKey(key)) return false;

            ruiFile.Alias = ComputeAlias(ruiFile);

            InternalFiles.Add(key, ruiFile);
            // AllowEvents is false only while ReturnCopy is copying entries.
            if (AllowEvents)
                EventQueue.GlobalInstance.Invoke(nameof(RuiFile));
            return true;
        }

        /// <summary>
        /// Tells if the provided file is defined in a resource assembly so cannot be removed
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public bool CanBeRemoved(RuiFile file)
        {
            // A file with no derivable key also reports as removable.
            var key = GetKey(file);
            return key is not RuiAssembly;
        }

        /// <summary>
        /// With safe set, only plain-path entries can be removed, and never the two default RUI
        /// Ids. With safe cleared, any keyed entry can be removed.
        /// </summary>
        public bool TryRemoveRuiFile(RuiFile file, bool safe = true)
        {
            var key = GetKey(file);
            if (key is null)
                return false;

            // If we want safety we don't allow to remove the default rui definitions
            if (safe)
            {
                if (key is RuiFileName)
                {
                    // We allow this file name to be removed in safe mode
                }
                else
                {
                    // Otherwise safety first
                    return false;
                }
            }

            // If we want safety we don't allow to remove the default rui definitions and that's it
            if (safe && file.Id == RuiFile.DefaultRuiId)
            {
                return false;
            }

            if (safe && file.Id == RuiFile.DefaultMacRuiId)
            {
                return false;
            }

            var value = InternalFiles.Remove(key);
            // The event fires even when Remove found nothing, and it ignores AllowEvents.
            EventQueue.GlobalInstance.Invoke(nameof(RuiFile));
            return value;
        }

        public bool TryGetRuiFileFromAlias(string alias, out RuiFile file)
        {
            foreach (var k in InternalFiles.Values)
            {
                // Matches ignoring case and returns the first hit in dictionary enumeration order.
                if (string.Equals(k.Alias, alias, StringComparison.OrdinalIgnoreCase))
                {
                    file = k;
                    return true;
                }
            }

            file = null;
            return false;
        }

        public bool TryGetDefaultRuiFile(out RuiFile file)
        {
            // Try file path first as it's faster.
            var key = new RuiFileName(RuiFile.DefaultRuiPath);
            // The key constructor lowercases the default path, so this lookup matches however the
            // stored path was cased.
            if (InternalFiles.TryGetValue(key, out file) && file is not null)
                return true;

            // Fall back to the default Id
            return TryGetRuiFile(RuiFile.DefaultRuiId, out file);
        }

        /// <summary>
        /// Linear scan that returns the first file with this Id.
        /// </summary>
        public bool TryGetRuiFile(Guid id, out RuiFile file)
        {
            foreach (var k in InternalFiles.Values)
            {
                if (k.Id != id) continue;
                file = k;
                return true;
            }

            file = null;
            return false;
        }

        public bool TryGetRuiFile(string filePath, out RuiFile file)
        {
            foreach (var k in InternalFiles.Values)
            {
                if (string.Equals(k.FilePath, filePath, StringComparison.OrdinalIgnoreCase))
                {
                    file = k;
                    return true;
                }
            }

            file = null;
            return false;
        }

        internal void Clear()
        {
            // Raises no event, unlike the add and remove paths.
            InternalFiles.Clear();
        }

        private string ComputeAlias(RuiFile file)
        {
            var key = GetKey(file);
            if (key is null) return string.Empty;

            var d = string.Empty;
            (string prefixes, string rightMostToken) = key switch
            {
                RuiAssembly assembly => AliasFromAssembly(assembly),
                RuiPlugInId => AliasFromPath(file.FilePath),
                RuiFileName => AliasFromPath(file.FilePath),
                _ => (string.Empty, string.Empty)
            };

            d = rightMostToken;

            // An empty token, for example from a missing path, yields an empty alias.
            if (string.IsNullOrEmpty(d)) return string.Empty;

            var inUse = Files.Select(f => f.Alias).ToHashSet();
            if (!inUse.Contains(d)) return d;

            // Now we HAVE to use the prefixes
            var prefixList = new List<string>(prefixes.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries));
            // Prefixes are prepended from the innermost outward. For example, with
            // "C:\A\B\Foo.rui" and "Foo" taken, the candidates are "B.Foo", then "A.B.Foo", then
            // "C.A.B.Foo". If all of them are taken, the alias is empty.
            for (var i = prefixList.Count - 1; i >= 0; i--)
            {
                d = prefixList[i] + "." + d;
                if (!inUse.Contains(d)) return d;
            }

            return string.Empty;
        }

        private static (string dots, string text) AliasFromPath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) return (string.Empty, string.Empty);

            // Both slash styles and the drive colon become dots, so "C:\A\B" becomes "C..A.B". The
            // empty part this creates is dropped when ComputeAlias splits on dots.
            var directory = Path.GetDirectoryName(filePath)?
                .Replace('\\', '.')
                .Replace('/', '.')
                .Replace(':', '.');
            directory ??= string.Empty;
            var file = Path.GetFileNameWithoutExtension(filePath);
            return (directory, file);
        }

        private static (string dots, string text) AliasFromAssembly(RuiAssembly assembly)
        {
            var name = assembly.ResourceName;
            // For example, "My.Pkg.Tools.rui" gives ("My.Pkg", "Tools"). A name whose only dot is
            // at position 0, or that has no dot, gets no prefixes.
            if (name.EndsWith(".rui", StringComparison.InvariantCultureIgnoreCase))
                name = name[..^".rui".Length];
            var j = name.LastIndexOf('.');
            if (j > 0)
            {
                var dots = name[..j];
                var text = name[(j + 1)..];
                return (dots, text);
            }

            var text2 = name;
            return (string.Empty, text2);
        }

        /// <summary>
        /// Events are paused on both caches, so filling the copy raises nothing. Each entry keeps
        /// its original key and is re-added through the private overload, so aliases are recomputed
        /// against the copy's own entries. The copy takes a new serial number.
        /// </summary>
        public RuiCache ReturnCopy(bool maintainIds = true)
        {
            // Create a new Undo container
            var undo = new RuiCache();
            // Deactivate events on the new cache and this one
            undo.AllowEvents = false;
            AllowEvents = false;
            foreach (var entry in InternalFiles)
            {
                var file = (RuiFile)entry.Value.ReturnCopy(true, maintainIds);
                undo.TryAddRuiFile(entry.Key, file);
            }

            // Reactivate events on teh new cache and this one
            AllowEvents = true;
            undo.AllowEvents = true;
            return undo;
        }

        /// <summary>
        /// Only RuiFileName-keyed entries with a non-empty path are written. Plug-in and embedded
        /// files are left out of the startup list.
        /// </summary>
        public static void UpdateSettings(RuiCache cache)
        {
            var toStore = new List<string>();
            foreach (var entry in cache.InternalFiles)
            {
                if (entry.Key is RuiFileName)
                {
                    var path = entry.Value.FilePath;
                    if (string.IsNullOrEmpty(path)) continue;
                    toStore.Add(path);
                }
            }

            PersistentSettings.RhinoAppSettings.SetStringList("Toolbars.StartupSettings.RuiFiles", toStore.ToArray());
        }
    }
}
