/*
 * Turns one RuiFile into display text for the explorer's overview list, computing everything once
 * in the constructor. The name falls back to the file name, and long names and paths are shortened
 * from the left at a path separator. The source label is chosen in order: built-in assembly,
 * default data folder, plug-in, any path, unknown. Toolbar and group counts are read live from the
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Rhino.ApplicationSettings;
using Rhino.UI.Internal.TabPanels.IO;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
    internal record RuiDataContext
    {
        public string Name
        {
            get;
            private set;
        } = string.Empty;

        public string Source => source;

        public string ShortPath => shortPath;

        public string Guid => guid;

        public string Version => version;

        public string IsDefault => isDefault;

        public HashSet<Locale> Locales => locales;

        public int ToolbarCount => File?.Toolbars.Count ?? 0;

        public int GroupCount => File?.Groups.Count ?? 0;

        public string AutoSavePath => autoSavePath;

        public RuiFile File => ruiFile;

        private readonly string autoSavePath;

        private readonly RuiFile ruiFile;

        private readonly string source = string.Empty;

        private readonly string shortPath = string.Empty;

        private readonly string guid = string.Empty;

        private readonly string version = string.Empty;

        private readonly string isDefault = string.Empty;

        private readonly HashSet<Locale> locales = new HashSet<Locale>();

        public RuiDataContext(RuiFile file)
        {
            ruiFile = file;
            Name = file.Name.GetText();

            // An empty RUI name falls back to the file name; if GetFileName throws, the name stays
            // empty.
            if (string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(file.FilePath))
            {
                try
                {
                    Name = Path.GetFileName(file.FilePath);
                }
                catch
                {
                    // Whatever, this wasn't important.
                }
            }

            // GetPath keeps a tail of at most 62 characters. It adds a three-character "..\" or
            // "../" prefix when it finds a separator, so the result stays within 65 characters.
            if (Name.Length > 65)
                Name = GetPath(Name, 62);

            // A file without a path uses its assembly location instead; with neither, shortPath
            // stays empty.
            shortPath = GetPath(file.FilePath ?? file.Assembly?.Location);

            // The read-only suffix is added after shortening, so the final name can run past 65
            // characters.
            if (file.IsReadOnly)
                Name += Localization.LocalizeString(" (ReadOnly)", 4789);

            // The first matching case wins, so a file embedded in the same assembly as
            // OverviewEditor is labelled Rhino before any path test runs.
            if (file.Assembly == typeof(OverviewEditor).Assembly)
                source = Localization.LocalizeString("Rhino", 4790);
            else if (FileIsDefaultRhino(file.FilePath))
                source = Localization.LocalizeString("Rhino", 4791);
            else if (RuiCache.FileLivesInPlugIn(file.FilePath))
                source = Localization.LocalizeString("Plug-in", 4792);
            else if (!string.IsNullOrEmpty(ShortPath))
                source = Localization.LocalizeString("File", 4793);
            else
                source = Localization.LocalizeString("Unknown", 4794);

            // The localized "Source : " prefix goes in front of whichever label was chosen above.
            source = Source.Insert(0, Localization.LocalizeString("Source : ", 4795));

            locales = file.LocalesInFile;

            guid = file.Id.ToString();

            version = $"v{file.Version.Major}.{file.Version.Minor}";

            isDefault = file.DefaultRui ? Localization.LocalizeString("Default", 4796) : Localization.LocalizeString("Custom", 4797);

            autoSavePath = RuiFileSerializer.FindNewerAutosave(file.Id, file.FilePath);
        }

        private static bool FileIsDefaultRhino(string filePath)
        {
            if (System.IO.File.Exists(filePath))
                return false;

            if (string.IsNullOrEmpty(filePath))
                return false;

            var defaultRhinoPath = FileSettings.GetDataFolder(true);
            var subpath = Path.Combine(defaultRhinoPath);

            // Only paths with no existing file reach this test; it matches when the path begins
            // with the data folder, ignoring case.
            return filePath.StartsWith(subpath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Keeps the right end of a path. The scan starts at the first index that leaves len
        /// characters and cuts after the first separator it meets. Example: len 10 and
        /// "C:\a\bcdef\gh.rui" (17 characters) start the scan at index 7 and hit the backslash at
        /// 10, giving "..\gh.rui". With no separator in that range, the last len characters are
        /// returned.
        /// </summary>
        private string GetPath(string path, int len = 65)
        {
            if (string.IsNullOrEmpty(path))
                return string.Empty;

            if (path.Length <= len)
                return path;

            for (var i = path.Length - len; i < path.Length; i++)
            {
                if (path[i] == '\\')
                    return $"..\\{path.Substring(i + 1, path.Length - i - 1)}";

                if (path[i] == '/')
                    return $"../{path.Substring(i + 1, path.Length - i - 1)}";
            }

            return path.Substring(path.Length - len);
        }
    }
}
