/*
 * Root of a workspace layout. It builds four edge dock sites at construction and keeps floating
 * dock sites keyed by id. Children lists left, top, right and bottom, then the floating sites, and
 * ReturnCopy rebuilds that tree before making the clone the parent of every child. Equality checks
 * the data version and file path, then defers to IsEqualTo at the requested level.
 */
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
    internal sealed class WorkspaceData : IToolbarNode, IToolbarEquatable<IToolbarNode>, IEquatable<WorkspaceData>
    {
        public Guid SourceId { get; set; }

        public Guid Id { get; } = Guid.NewGuid();

        /// <summary>
        /// Set only when the parent becomes a RuiFile or by copying; alias "Default" and name
        /// "Main" give "Default.Main". Renaming later does not update it.
        /// </summary>
        public string UniqueName { get; private set; } = string.Empty;

        public LocaleText Name { get; set; } = LocaleText.Default;

        public Version Version { get; } = new Version(6, 0, 0); // This is a version of workspace data

        private IToolbarNode PrivateParent { get; set; } = new NonExistantNode();

        public string FilePath { get; set; } = string.Empty;

        public IToolbarNode Parent
        {
            // Unlike toolbar items and macros, this getter returns whatever was set, with no
            // NonExistantNode substitute for null.
            get => PrivateParent;
            set
            {
                PrivateParent = value;
                if (PrivateParent is RuiFile file)
                    UniqueName = file.Alias + "." + Name.GetText();
            }
        }

        public OrientatedDockSite Left { get; private set; }

        public OrientatedDockSite Right { get; private set; }

        public OrientatedDockSite Top { get; private set; }

        public OrientatedDockSite Bottom { get; private set; }

        private Dictionary<Guid, FloatingDockSite> FloatingData { get; } =
            new Dictionary<Guid, FloatingDockSite>();

        public IReadOnlyDictionary<Guid, FloatingDockSite> Floating => FloatingData;


        public WorkspaceData(Guid id)
        {
            Id = id;
            Left = OrientatedDockSite.CreateLeft(this);
            Top = OrientatedDockSite.CreateTop(this);
            Right = OrientatedDockSite.CreateRight(this);
            Bottom = OrientatedDockSite.CreateBottom(this);
        }

        /// <summary>
        /// A duplicate id is refused and the first site kept, and the parent is set only on
        /// success.
        /// </summary>
        public bool TryAddFloatingContainer(FloatingDockSite containerData)
        {
            if (FloatingData.ContainsKey(containerData.Id))
                return false;

            FloatingData.Add(containerData.Id, containerData);
            containerData.Parent = this;
            return true;
        }

        public bool TryAdd(IToolbarNode node)
        {
            // This happens in the toolbar class
            return false;
        }

        public bool TryInsertAt(IToolbarNode node, int index)
        {
            // This happens in the toolbar class
            return false;
        }

        /// <summary>
        /// Only floating sites can be removed by id; an edge site's id is never a key in
        /// FloatingData, so removing one returns false.
        /// </summary>
        public bool TryRemove(IToolbarNode data)
        {
            if (!FloatingData.ContainsKey(data.Id))
                return false;

            FloatingData.Remove(data.Id);
            return true;
        }

        /// <summary>
        /// A non-recursive clone gets fresh, empty edge sites and no floating sites. A recursive
        /// one copies the edges through ReturnCopy(recursive) and the floating sites through
        /// Copier.CopyMany with maintainIds.
        /// </summary>
        public IToolbarNode ReturnCopy(bool recursive, bool maintainIds = true)
        {
            WorkspaceData clone = new WorkspaceData(maintainIds ? Id : Guid.NewGuid()) { SourceId = SourceId, Name = Name.ReturnCopy(), FilePath = FilePath, UniqueName = UniqueName };
            clone.Left = recursive ? (OrientatedDockSite)Left.ReturnCopy(recursive) : OrientatedDockSite.CreateLeft(clone);
            clone.Top = recursive ? (OrientatedDockSite)Top.ReturnCopy(recursive) : OrientatedDockSite.CreateTop(clone);
            clone.Right = recursive ? (OrientatedDockSite)Right.ReturnCopy(recursive) : OrientatedDockSite.CreateRight(clone);
            clone.Bottom = recursive ? (OrientatedDockSite)Bottom.ReturnCopy(recursive) : OrientatedDockSite.CreateBottom(clone);

            if (recursive)
            {
                foreach (var copy in Copier.CopyMany(FloatingData.Values, recursive, maintainIds))
                    clone.FloatingData.Add(copy.Id, copy);
            }

            // Sets the clone as parent of every edge and floating site it now holds.
            foreach (var child in clone.Children)
                child.Parent = clone;

            return clone;
        }

        /// <summary>
        /// Builds a new list on each read, so the count is always four plus the number of floating
        /// sites.
        /// </summary>
        public IReadOnlyList<IToolbarNode> Children
        {
            get
            {
                var list = new System.Collections.Generic.List<IToolbarNode>() { Left, Top, Right, Bottom };
                list.AddRange(Floating.Values);
                return list;
            }
        }

        public override string ToString()
        {
            return string.Format(Localization.LocalizeString("Workspace {0} : {1}", 2215), Name, Children.Count);
        }
        
        public bool Equals(WorkspaceData data)
        {
            return Equals(data, ToolbarEquality.Deep);
        }

        public bool Equals(IToolbarNode node, ToolbarEquality equality)
        {
            return node is WorkspaceData data && Equals(data, equality);
        }

        /// <summary>
        /// The data version is fixed at 6.0.0 on every instance, so in practice only the file path
        /// and IsEqualTo decide the result here.
        /// </summary>
        public bool Equals(WorkspaceData data, ToolbarEquality equality)
        {
            if (ReferenceEquals(this, data))
                return true;

            if (!Version.Equals(data.Version))
                return false;
            if (!string.Equals(FilePath, data.FilePath))
                return false;

            if (!this.IsEqualTo(data, equality, StringComparison.Ordinal))
                return false;

            return true;
        }

        public override bool Equals(object other)
        {
            return other is WorkspaceData data && Equals(data);
        }

        public bool Equals(IToolbarNode other)
        {
            return other is WorkspaceData data && Equals(data);
        }

        public override int GetHashCode()
        {
            return this.GetIdHashCode();
        }
    }
}
