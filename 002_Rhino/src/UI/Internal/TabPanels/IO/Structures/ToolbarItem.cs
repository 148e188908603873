/*
 * Models one toolbar button: its left and right click macros, its icon, its name, and a link that
 * can point at another toolbar. The item itself never takes child nodes; its children are just the
 * non-empty macros. How it is drawn comes from its own display style or, when that is Inherit,
 * from its parent toolbar and whether it has an icon or text. Copies keep every setting, and the
 * icon is copied only when the copy is recursive.
 */
using Eto.Drawing;
using Newtonsoft.Json;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
    internal sealed class ToolbarItem : IToolbarNode, IToolbarEquatable<IToolbarNode>, IEquatable<ToolbarItem>
    {
        public Guid PlugInId { get; set; }

        public bool PlugInLoaded { get; set; }

        public Guid Id { get; set; }

        public Guid ImportedFromFileGuid { get; set; }

        public Guid ImportedFromItemGuid { get; set; }

        public bool IsLinkDead { get; set; }

        /// <summary>
        /// The parent is never null; a null set or an unset value reads back as a NonExistantNode.
        /// </summary>
        private IToolbarNode PrivateParent { get; set; } = new NonExistantNode();
        
        public IToolbarNode Parent
        {
            get => PrivateParent ?? (PrivateParent = new NonExistantNode());
            set
            {
                if (value == null)
                    value = new NonExistantNode();
                PrivateParent = value;
            }
        }

        public bool Visible { get; set; }

        public IReadOnlyList<IToolbarNode> Children => Macros;

        /// <summary>
        /// Builds a new list on each read and leaves out empty macros. Reading Left and Right here
        /// creates any missing macro, so this getter can allocate both.
        /// </summary>
        public IReadOnlyList<ToolbarMacro> Macros
        {
            get
            {
                var list = new List<ToolbarMacro>();
                if (!Left.IsEmpty())
                    list.Add(Left);
                if (!Right.IsEmpty())
                    list.Add(Right);

                return list;
            }
        }

        public ToolbarIcon Icon { get; set; } 

        public bool HasAnIcon()
        {
            return !(GetIIcon(HostUtils.RunningInDarkMode).icon is EmptyIcon);
        }

        /// <summary>
        /// With no icon of its own, an item whose link resolves borrows the first non-empty icon
        /// among the linked toolbar's items, chosen for the host's current theme rather than for
        /// darkMode.
        /// </summary>
        public (IIcon icon, bool isDark) GetIIcon(bool darkMode)
        {
            if (Icon is null)
                return (new EmptyIcon(), darkMode);

            if (Icon.IsEmpty() && Link.TryGetToolbar(out var tb))
            {
                foreach (var item in tb.Items)
                {
                    if (!item.Icon.IsEmpty())
                        return item.Icon.GetIIcon(HostUtils.RunningInDarkMode);
                }
            }
            
            return Icon.GetIIcon(darkMode);
        }

        public ButtonStyle Style { get; set; }

        public ButtonDisplayMode DisplayStyle { get; set; } = ButtonDisplayMode.Inherit;

        public bool DisplayStyleFromParent => DisplayStyle == ButtonDisplayMode.Inherit;

        /// <summary>
        /// For Inherit under a NewToolBar, an item with an icon takes the toolbar's
        /// ItemDisplayStyle. One with no icon and no text gets None, and one with no icon but a
        /// name such as "Save" gets Text. Under any other parent it falls back to Bitmap.
        /// </summary>
        public ButtonDisplayMode ActualDisplayStyle
        {
            get
            {
                if (DisplayStyleFromParent)
                    return Parent is NewToolBar toolBar
                        ? HasAnIcon()
                            ? toolBar.ItemDisplayStyle
                            : string.IsNullOrEmpty(GetButtonText())
                                ? ButtonDisplayMode.None
                                : ButtonDisplayMode.Text
                        : ButtonDisplayMode.Bitmap;

                return DisplayStyle;
            }
        }

        private ToolbarMacro PrivateLeft { get; set; }

        public ToolbarMacro Left
        {
            // Created on first read with a fresh id and this item as parent; the setter reparents
            // any assigned macro onto this item.
            get => PrivateLeft ?? (PrivateLeft = new ToolbarMacro(this, Guid.NewGuid()));
            set
            {
                PrivateLeft = value;
                if (PrivateLeft != null)
                    PrivateLeft.Parent = this;
            }
        }

        private ToolbarMacro PrivateRight { get; set; }

        public ToolbarMacro Right
        {
            get => PrivateRight ?? (PrivateRight = new ToolbarMacro(this, Guid.NewGuid()));
            set
            {
                PrivateRight = value;
                if (PrivateRight != null)
                    PrivateRight.Parent = this;
            }
        }

        /// <summary>
        /// A new link has an empty Id, so TryGetToolbar on it returns false until one is set.
        /// </summary>
        public ToolBarLink Link { get; set; } = new ToolBarLink();

        public LocaleText Name { get; set; } = LocaleText.Default;
        
        public FilePlatform Platforms { get; set; } = FilePlatform.All;

        public ToolbarItem(Guid id)
        {
            Id = id;
            // The icon gets its own fresh id, separate from the item id.
            Icon = new ToolbarIcon(Guid.NewGuid());
        }

        public static ToolbarItem CreateSeparator() => new ToolbarItem(Guid.NewGuid()) { Style = ButtonStyle.Separator };

        /// <summary>
        /// Structural edits are refused because an item's only children are its fixed left and
        /// right macros.
        /// </summary>
        public bool TryRemove(IToolbarNode node)
        {
            return false;
        }

        public bool TryAdd(IToolbarNode node)
        {
            return false;
        }

        public bool TryInsertAt(IToolbarNode node, int index)
        {
            return false;
        }

        /// <summary>
        /// The macro copies are assigned through the Left and Right setters, which reparent them to
        /// the copy. When recursive is false, the copy keeps the fresh, empty icon its constructor
        /// made instead of this item's icon.
        /// </summary>
        public IToolbarNode ReturnCopy(bool recursive, bool maintainIds = true)
        {
            var copy = new ToolbarItem(maintainIds ? Id : Guid.NewGuid())
            {
                PlugInId = PlugInId,
                PlugInLoaded = PlugInLoaded,
                Platforms = Platforms,
                Name = Name.ReturnCopy(),
                Link = Link.ReturnCopy(),
                DisplayStyle = DisplayStyle,
                Visible = Visible,
                Style = Style,
                Left = (ToolbarMacro)(Left?.ReturnCopy(recursive, maintainIds) ?? new ToolbarMacro(this, Guid.NewGuid())),
                Right = (ToolbarMacro)(Right?.ReturnCopy(recursive, maintainIds) ?? new ToolbarMacro(this, Guid.NewGuid())),
                ImportedFromFileGuid = ImportedFromFileGuid,
                ImportedFromItemGuid = ImportedFromItemGuid,
                IsLinkDead = IsLinkDead,
            };
            if (recursive)
                copy.Icon = Icon.ReturnCopy(recursive, maintainIds);
            return copy;
        }

        /// <summary>
        /// Checks the left macro's script when left is true and the right macro's script otherwise;
        /// a left macro with a script returns false.
        /// </summary>
        public bool HasNoDefinedScript(bool left)
        {
            if (left)
            {
                if (string.IsNullOrEmpty(Left?.Script))
                    return true;
            }
            if (!left & string.IsNullOrEmpty(Right?.Script))
                return true;
            return false;
        }

        public override string ToString()
        {
            return Style == ButtonStyle.Separator
                ? Localization.LocalizeString("Spacer ", 2210)
                : string.Format(Localization.LocalizeString("Toolbar item {0}", 5504), Name);
        }

        public bool Equals(ToolbarItem file)
        {
            return Equals(file, ToolbarEquality.Deep);
        }

        public bool Equals(IToolbarNode node, ToolbarEquality equality)
        {
            return node is ToolbarItem i && Equals(i, equality);
        }

        /// <summary>
        /// Compares the flat settings first, then the link's id, source and style, then the icons
        /// by image ids only, and finally IsEqualTo at the requested equality level.
        /// </summary>
        public bool Equals(ToolbarItem item, ToolbarEquality equality)
        {
            if (ReferenceEquals(this, item))
                return true;

            if (!PlugInId.Equals(item.PlugInId))
                return false;
            if (!PlugInLoaded.Equals(item.PlugInLoaded))
                return false;
            if (!Link.Equals(item.Link))
                return false;
            if (!Visible.Equals(item.Visible))
                return false;
            if (!Style.Equals(item.Style))
                return false;
            if (!DisplayStyle.Equals(item.DisplayStyle))
                return false;
            if (!Platforms.Equals(item.Platforms))
                return false;
            if (!DisplayStyleFromParent.Equals(item.DisplayStyleFromParent))
                return false;
            if (!Icon.RoughlyEquals(item.Icon))
                return false;
            if (!this.IsEqualTo(item, equality))
                return false;

            return true;
        }

        public string GetButtonText()
        {
            return Name.GetText();
        }

        public override bool Equals(object other)
        {
            return other is ToolbarItem i && this.Equals(i);
        }
        
        public bool Equals(IToolbarNode other)
        {
            return other is ToolbarItem i && this.Equals(i);
        }

        public override int GetHashCode()
        {
            return this.GetIdHashCode();
        }

        [ExcludeFromCodeCoverage]
        internal bool IsSeparator()
        {
            return Style == ButtonStyle.Separator;
        }
    }
}
