/*
 * Keeps loaded toolbar data in memory. RUI files are keyed by path, workspaces by a lower-cased
 * name, and panel items by factory id in a static table shared across instances. Workspace files
 * are read through RuiSerialization and then registered with TryAddWorkspaceFile. One workspace
 * can be made current, which raises CurrentWorkspaceChanged. Every Try method reports rejection by
 * returning false instead of throwing. Duplicate keys are refused rather than overwritten. The
 * small record-struct ids wrap Guids and strings so that the dictionaries cannot be given the
 * wrong kind of key.
 */
using Eto.Forms;
using Rhino.Toolbars.IO.Structures;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Rhino.Toolbars.IO
{
    class RuiCache
    {
        /// <summary>
        /// The FileName key compares paths ordinally and case-sensitively, so two spellings of one
        /// path count as different files.
        /// </summary>
        readonly Dictionary<FileName, RuiFile> m_files = new Dictionary<FileName, RuiFile>();
        public IReadOnlyCollection<RuiFile> Files => m_files.Values;

        readonly Dictionary<PlugInId, HashSet<FileName>> m_pluginFiles = new Dictionary<PlugInId, HashSet<FileName>>();
        readonly Dictionary<SvgGuid, string> m_svgs = new Dictionary<SvgGuid, string>();

        /// <summary>
        /// Because this table is static, panels registered through any cache instance are visible
        /// to all of them for the life of the process.
        /// </summary>
        readonly static Dictionary<FactoryId, PanelItem> m_panels = new Dictionary<FactoryId, PanelItem>();
        static IReadOnlyDictionary<FactoryId, PanelItem> Panels => m_panels;


        public static bool TryGetPanel(Guid factoryId, out PanelItem? item)
        {
            // Also returns false for a stored null item, although TryAddPanel never stores one.
            return m_panels.TryGetValue(new(factoryId), out item) && item != null;
        }

        public static bool TryAddPanel(PanelItem item)
        {
            if (item == null)
                return false;

            // An empty factory id is refused, so Guid.Empty never becomes a key.
            if (item.FactoryId == Guid.Empty)
                return false;

            var guid = new FactoryId(item.FactoryId);
            if (m_panels.ContainsKey(guid))
                return false;

            m_panels.Add(guid, item);
            return true;
        }

        /// <summary>
        /// The UniqueName key lower-cases the name, so "Default" and "default" collide.
        /// </summary>
        readonly Dictionary<UniqueName, WorkspaceData> m_workspaceData = new Dictionary<UniqueName, WorkspaceData>();
        public IReadOnlyCollection<WorkspaceData> Workspaces => m_workspaceData.Values;

        /// <summary>
        /// Set by TrySetCurrentWorkspaceFile, which raises CurrentWorkspaceChanged, and reassigned
        /// by TryRemoveWorkspace when the current workspace is removed.
        /// </summary>
        public WorkspaceData? CurrentWorkspace { get; private set; } = null;
        public event EventHandler<WorkspaceData?>? CurrentWorkspaceChanged;

        #region -|  File I/O  |-
        public bool TryLoadRuiFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return false;

            if (!System.IO.File.Exists(filePath))
                return false;
            return false;
        }

        public bool TryAddRuiFile(RuiFile ruiFile)
        {
            // Files with an empty Id are refused. TryGetRuiFile finds files by this Id.
            if (ruiFile.Id == Guid.Empty)
                return false;

            var fileName = new FileName(ruiFile.FilePath);
            if (m_files.ContainsKey(fileName))
                return false;

            m_files.Add(fileName, ruiFile);
            return true;
        }

        public bool TryLoadWorkspaceFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return false;

            if (!System.IO.File.Exists(filePath))
                return false;

            // The WorkspaceData overload is chosen because of the out variable's type. Any open or
            // parse exception inside it is caught by that path overload and comes back as false.
            if (RuiSerialization.TryDeserialize(this, filePath, out WorkspaceData workspaceData))
            {
                return TryAddWorkspaceFile(workspaceData);
            }
            return false;
        }

        public bool TryAddWorkspaceFile(WorkspaceData data)
        {
            if (data.Id == Guid.Empty)
                return false;

            // The key is the name's English_US text, or an empty string when there is none,
            // lower-cased. So only one workspace without an English_US name can be registered.
            var name = new UniqueName(data.Name.GetText());
            if (m_workspaceData.ContainsKey(name))
                return false;

            m_workspaceData.Add(name, data);
            return true;
        }

        public bool TrySetCurrentWorkspaceFile(string workspaceName)
        {
            if (string.IsNullOrEmpty(workspaceName))
                return false;

            // The lookup is case-insensitive because the argument goes through the same UniqueName
            // lower-casing used when adding.
            if (!m_workspaceData.TryGetValue(new UniqueName(workspaceName), out WorkspaceData workspace))
                return false;

            return TrySetCurrentWorkspaceFile(workspace);
        }

        /// <summary>
        /// Accepts any non-null data, whether or not it is registered here. Listeners receive the
        /// new workspace as the event argument.
        /// </summary>
        public bool TrySetCurrentWorkspaceFile(WorkspaceData? data)
        {
            if (data == null)
                return false;

            CurrentWorkspace = data;
            CurrentWorkspaceChanged?.Invoke(this, data);
            return true;
        }

        public bool TryRemoveWorkspace(string workspaceName)
        {
            if (string.IsNullOrEmpty(workspaceName))
                return false;

            var guid = new UniqueName(workspaceName);
            if (!m_workspaceData.TryGetValue(guid, out WorkspaceData? workspaceData) || workspaceData == null)
                return false;

            m_workspaceData.Remove(guid);

            // When the removed workspace was current, the first remaining workspace in dictionary
            // order takes its place, or null if none remain.
            if (CurrentWorkspace != null && CurrentWorkspace.Equals(workspaceData))
            {
                CurrentWorkspace = m_workspaceData.Values.FirstOrDefault();
            }
            return true;
        }
        #endregion

        #region -|  Svg  |-
        public bool TryLoadSvgs(Assembly? assembly)
        {
            if (assembly is null)
                return false;

            string[] resourceNames = assembly.GetManifestResourceNames();
            foreach (string resourceName in resourceNames)
            {
                if (!resourceName.EndsWith(".svg"))
                    continue;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Scans every file in turn because m_files is keyed by path, not Id, and returns the first
        /// match.
        /// </summary>
        public bool TryGetRuiFile(Guid id, [NotNullWhen(true)] out RuiFile? @file)
        {
            foreach (var ruiFile in m_files.Values)
            {
                if (ruiFile.Id != id)
                    continue;

                file = ruiFile;
                return true;
            }
            file = default;
            return false;
        }

        #region -|  IDs  |-

        record struct PlugInId(Guid Id);
        record struct SvgGuid(Guid Id);
        record struct FactoryId(Guid Id);
        record struct FileName(string Path);

        /// <summary>
        /// A null name becomes the empty string, so null and "" map to the same key.
        /// </summary>
        readonly record struct UniqueName
        {
            public string Name { get; }
            public UniqueName(string name)
            {
                Name = name?.ToLowerInvariant() ?? string.Empty;
            }
        }

        #endregion
    }
}
