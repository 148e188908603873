/*
 * Keeps one UI session per Rhino document, keyed by document runtime serial number, and builds the
 * controls each session owns: four dock edges, a sidebar, floating containers, a tooltip and
 * menus. TryGetNewOrExistingInstance looks up, re-keys or creates sessions in the static registry.
 * Setting a workspace rebuilds the docked children and reopens floating windows from it.
 * FlexiContainers are tracked through weak references, so hit-testing and lookup by node walk the
 * live, visible ones newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Eto.Forms;

using Rhino.Runtime;
using Rhino.UI.Internal.TabPanelForms;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels
{
    /// <summary>Represents a session, which are transient and lost when Rhino closes. Primarily concerned with instantiating controls and children objects.</summary>
    internal class UIInstance
    {
        public ToolbarCommandsInstance Commands { get; }

        private WorkspaceData InternalCurrentWorkspace { get; set; }
        public WorkspaceData CurrentWorkspace
        {
            get => InternalCurrentWorkspace;
            private set
            {
                // A null assignment is ignored. Any non-null value, even the current one, re-runs
                // ResolveNewWorkspace.
                if (value == null)
                    return;
                InternalCurrentWorkspace = value;
                ResolveNewWorkspace(InternalCurrentWorkspace);
            }
        }

        public bool TrySetCurrentWorkspaceFile(WorkspaceData data)
        {
            // Only workspace data with a file path is accepted. The setter has just received a
            // non-null value, so the result is true whenever this check passes.
            if (string.IsNullOrEmpty(data?.FilePath))
                return false;
            CurrentWorkspace = data;
            return CurrentWorkspace != null;
        }

        public bool TrySetCurrentWorkspaceFile(string uniqueName)
        {
            if (string.IsNullOrEmpty(uniqueName))
                return false;
            // Linear search over every workspace of every cached RUI file. The first whose unique
            // name matches wins, compared ordinally and case-sensitively.
            foreach (var file in RuiCache.GlobalInstance.Files)
                foreach (var workspace in file.Workspaces)
                    if (string.Equals(workspace.UniqueName, uniqueName))
                    {
                        CurrentWorkspace = workspace;
                        return true;
                    }
            return false;
        }

        /// <summary>
        /// Containers opened for the current workspace's floating sites. Their windows are closed
        /// and the list is emptied on each workspace change.
        /// </summary>
        public List<FlexiContainer> Floating { get; } = new List<FlexiContainer>();

        public FlexiContainer Left { get; }
        public FlexiContainer Right { get; }
        public FlexiContainer Top { get; }
        public FlexiContainer Bottom { get; }
        /// <summary>Contains the sidebar </summary>
        public FlexiContainer SideBar { get; }

        public ToolTipForm ToolTip { get; }
        public ToolMenu Menu { get; }
        public MoveMenu MoveTips { get; }
        public DropZoneOverlay DropZone { get; }

        #region Instance registry

        /// <returns><see langword="true"/> if new or existing instance is still alive, <see langword="false"/> if id is invalid or instance is dead.</returns>
        public static bool TryGetNewOrExistingInstance(uint documentSerialNumber, out UIInstance instance)
        {
            instance = null;
            if (documentSerialNumber < 0)
                return false;

            // On Windows a lone session is shared by every document and re-keyed to the requested
            // serial number. A lookup for document 7 while only document 3 is registered returns
            // that same object, now stored under 7.
            if (Current.OS == OS.Windows && Instances.Count == 1)
            {
                var existing = Instances.First().Value;
                existing.DocumentSerialNumber = documentSerialNumber;
                Instances.Clear();
                Instances[documentSerialNumber] = existing;
                instance = existing;
                return true;
            }

            // An entry whose value is null is removed, and the search goes on.
            if (Instances.TryGetValue(documentSerialNumber, out var live))
            {
                if (live != null)
                {
                    instance = live;
                    return true;
                }
                Instances.Remove(documentSerialNumber);
            }

            // A session stored under serial 0 is taken over by the first nonzero serial that asks,
            // and it moves to the new key.
            if (documentSerialNumber > 0 && Instances.TryGetValue(0, out var zero) && zero != null)
            {
                instance = zero;
                Instances[documentSerialNumber] = zero;
                zero.DocumentSerialNumber = documentSerialNumber;
                Instances.Remove(0);
                return true;
            }

            // Otherwise a fresh session is created and registered. Reaching this point always
            // returns true.
            var newInstance = new UIInstance();
            newInstance.DocumentSerialNumber = documentSerialNumber;
            Instances.Add(documentSerialNumber, newInstance);
            instance = newInstance;

            return true;
        }

        /// <returns>Not really sure what it means to fail to remove, but it returns false if <paramref name="documentSerialNumber"/> is an invalid id.</returns>
        public static bool TryRemoveInstance(uint documentSerialNumber)
        {
            if (documentSerialNumber < 0)
                return false;
            // Removing an absent key is not an error, so any serial reaching this line reports
            // success.
            Instances.Remove(documentSerialNumber);
            return true;
        }

        internal static Dictionary<uint, UIInstance> Instances { get; } = new Dictionary<uint, UIInstance>();

        private UIInstance()
        {
            // Each container and popup gets a reference back to this session. UIState wraps the
            // static DataState that every session shares.
            Commands = new ToolbarCommandsInstance(this);
            UIState = new UIState(State, this);
            Left = new FlexiContainer(this) { ID = "Left" };
            Right = new FlexiContainer(this) { ID = "Right" };
            Top = new FlexiContainer(this) { ID = "Top" };
            Bottom = new FlexiContainer(this) { ID = "Bottom" };
            SideBar = new FlexiContainer(this) { ID = "sidebar" };
            DropZone = new DropZoneOverlay(this);
            ToolTip = new ToolTipForm(this) { Visible = false };
            Menu = new ToolMenu { Visible = false };
            MoveTips = new MoveMenu { Visible = false };
        }
        #endregion



        #region FlexiContainers
        /// <summary>
        /// Weak references keep the registry from holding containers alive. Dead or disposed
        /// entries are pruned before each search or removal.
        /// </summary>
        public List<WeakReference<FlexiContainer>> FlexiRegistry { get; } = new List<WeakReference<FlexiContainer>>();
        /// <summary>Drops registry entries whose FlexiContainer has been collected or disposed.</summary>
        private void PruneDeadFlexis()
        {
            FlexiRegistry.RemoveAll((weak) => !weak.TryGetTarget(out var target) || target.IsDisposed);
        }

        /// <returns><see langword="false"/> if no live container matching <paramref name="flexi"/> was found.</returns>
        public bool TryRemoveFlexi(FlexiContainer flexi)
        {
            PruneDeadFlexis();
            // Removes every entry that points at this container, and returns true if at least one
            // existed.
            return FlexiRegistry.RemoveAll(weak => weak.TryGetTarget(out var target) && target == flexi) > 0;
        }

        private List<FlexiContainer> LiveFlexisNewestFirstSnapshot()
        {
            PruneDeadFlexis();
            var list = new List<FlexiContainer>(FlexiRegistry.Count);
            // Walking from the end yields later-added entries first. The copy lets callers keep
            // enumerating while the registry changes.
            for (int i = FlexiRegistry.Count - 1; i >= 0; i--)
            {
                if (FlexiRegistry[i].TryGetTarget(out var flexi))
                    list.Add(flexi);
            }
            return list;
        }

        public IEnumerable<FlexiContainer> VisibleFlexisNewestFirst()
        {
            foreach (var flexi in LiveFlexisNewestFirstSnapshot())
            {
                // Checked again because enumeration is lazy, and a container may be disposed after
                // the snapshot was taken.
                if (flexi.IsDisposed)
                    continue;
                // Only containers that are shown, enabled, loaded and placed in a parent are
                // candidates for hit-testing and lookup.
                if (!flexi.Visible || !flexi.Enabled || !flexi.Loaded || flexi.Parent == null)
                    continue;
                yield return flexi;
            }
        }

        /// <param name="point">Screen coordinates in Eto's Y-top-down screen space.</param>
        public bool TryGetFlexiAtPoint(ScreenPointF point, out FlexiContainer flexi)
        {
            // Because the order is newest first, the most recently registered container wins where
            // several overlap the point.
            return TryGetFlexiWithCriteria((fx) => point.IsInside(fx), out flexi);
        }

        public bool TryGetFlexiWithData(IToolbarNode node, out FlexiContainer flexi)
        {
            if (node == null)
            {
                flexi = null;
                return false;
            }
            // Matches the container whose Data is this exact node.
            return TryGetFlexiWithCriteria((fx) => fx.Data == node, out flexi);
        }

        private bool TryGetFlexiWithCriteria(Func<FlexiContainer, bool> criteria, out FlexiContainer flexi)
        {
            foreach (var candidate in VisibleFlexisNewestFirst())
            {
                if (criteria(candidate))
                {
                    flexi = candidate;
                    return true;
                }
            }
            flexi = null;
            return false;
        }
        #endregion



        public UIState UIState { get; }
        public uint DocumentSerialNumber { get; private set; }
        /// <summary>
        /// Falls back to the active document when the serial number no longer resolves.
        /// </summary>
        public RhinoDoc Doc => RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber) ?? RhinoDoc.ActiveDoc;

        public static DataState State { get; } = new DataState();

        /// <summary>Not to be confused with the workspace node that contains <see cref="Floating"/>.</summary>
        private void ResolveNewWorkspace(WorkspaceData data)
        {
            // The docked edges keep their containers and only receive the new child data.
            Top.SetChild(data.Top);
            Bottom.SetChild(data.Bottom);
            Left.SetChild(data.Left);
            Right.SetChild(data.Right);

            // Windows from the previous workspace are closed before the new floating sites are
            // created, so none of them remain open.
            foreach (var container in Floating)
                container?.ParentWindow?.Close();
            Floating.Clear();

            // Uses the floating data, disjunct from everything else. This data contains 1-2+ toolbars at different positions.
            foreach (var key in data.Floating.Values)
            {
                // Empty floating sites are logged and get no window.
                if (key.Children.Count == 0)
                {
                    HostUtils.LogDebugEvent($"Window layout: floating dock site {key.Id} is empty. Skipped.");
                    continue;
                }
                var container = FloatingContainer.Create(this, key);
                // Only containers that produced a child are tracked and shown.
                if (container.Child != null)
                {
                    Floating.Add(container.Child);
                    container.Show();
                }
            }
        }
    }
}
