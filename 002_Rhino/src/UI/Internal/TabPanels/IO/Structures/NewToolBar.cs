/*
 * A toolbar node in the tab-panel tree that owns an ordered list of ToolbarItem children plus
 * metadata: name, plug-in id, platforms, display style, sidebar ids and icon. Items enter through
 * TryAdd or TryInsertAt, which reject empty ids and pass through HandleReparenting so that each
 * stored child's Parent is this toolbar. In the recently-used toolbar the stored child is a deep
 * copy, so the caller's item keeps its own parent. TryRemove matches by id and detaches the child
 * by giving it a NonExistantNode parent. TryGetMRU looks up the recently-used toolbar in a RuiFile
 * and creates and registers it when it is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.IO.Collections;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using static Rhino.UI.Localization;

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

internal sealed class NewToolBar :
    IToolbarNode,
    IPluginDerivedNode,
    IEquatable<NewToolBar>,
    IEquatable<IToolbarNode>,
    IToolbarOrPanel
{
    /// <summary>
    /// Gives the toolbar a freshly generated id.
    /// </summary>
    public NewToolBar() : this(Guid.NewGuid()) { }

    private Guid? PrivateCachedFileId { get; set; }

    /// <summary>
    /// Looks up the containing RuiFile on the first call only and stores its id, or Guid.Empty when
    /// there is no RuiFile ancestor. The stored value, including Guid.Empty, is returned on later
    /// calls even if the toolbar is moved afterwards.
    /// </summary>
    private Guid GetCachedFileId()
    {
        if (!PrivateCachedFileId.HasValue)
        {
            this.TryGetParent<RuiFile>(out RuiFile? parentFile);
            PrivateCachedFileId = parentFile?.Id ?? Guid.Empty;
        }

        return PrivateCachedFileId.Value;
    }

    /// <summary>
    /// Fixed id that marks the recently-used toolbar. TryGetMRU finds it by this id, and
    /// HandleReparenting switches to copying when this toolbar has it.
    /// </summary>
    public static Guid MostRecentlyUsedId { get; } = new Guid("00211289-60a5-460b-88dc-cc667b234dbd");

    // Default is "actually not a valid id"
    public Guid PlugInId { get; private set; } = Guid.Empty;

    public bool PlugInLoaded { get; private set; } = false;

    public FilePlatform Platforms { get; set; } = FilePlatform.All;

    public LocaleText Name { get; set; } = LocaleText.Default;

    private ListDictionary<ToolbarItem> InternalChildren { get; } = new ListDictionary<ToolbarItem>();

    public Guid Id { get; }

    private IToolbarNode? PrivateParent { get; set; }

    /// <summary>
    /// Reading Parent never yields null: the getter creates a NonExistantNode on first read, and
    /// the setter stores one in place of null.
    /// </summary>
    public IToolbarNode Parent
    {
        get => PrivateParent ??= new NonExistantNode();

        set
        {
            IToolbarNode? parent = value;
            if (value is null)
            {
                parent = new NonExistantNode();
                value = parent;
            }

            PrivateParent = parent;
        }
    }

    /// <summary>
    /// Children and Items expose the same underlying list, typed differently for the tree interface
    /// and for item access.
    /// </summary>
    public IReadOnlyList<IToolbarNode> Children => InternalChildren.ValuesAsList;
    public IReadOnlyList<ToolbarItem> Items => InternalChildren.ValuesAsList;

    public ButtonDisplayMode ItemDisplayStyle { get; set; } = ButtonDisplayMode.Bitmap;

    public Guid SideBarItemId { get; set; } = Guid.Empty;

    public Guid SideBarFileId { get; set; } = Guid.Empty;

    public ToolbarIcon? Icon { get; set; }

    public Size LastTornOffSize { get; set; } = new Size(-1, -1);

    public static Guid DefaultSidebarId { get; } = new Guid("7491ffac-ebf2-4214-bf42-d3d1e4e0f0e1");

    /// <summary>
    /// Each toolbar gets its own icon object with a new id, so Icon is set as soon as the
    /// constructor finishes.
    /// </summary>
    public NewToolBar(Guid id)
    {
        Id = id;
        Icon = new ToolbarIcon(Guid.NewGuid());
    }

    /// <summary>
    /// The new toolbar is only named against the file's toolbars; it is not added to the file. It
    /// starts with one placeholder item that has a new id.
    /// </summary>
    public static NewToolBar CreateNewKit(RuiFile file)
    {
        NewToolBar newKit = new NewToolBar(Guid.NewGuid())
        {
            Name = GetUniqueNewName(file),
        };

        newKit.TryAdd(new ToolbarItem(id: Guid.NewGuid())
        {
            Name = (LocaleText)LocalizeString("Toolbar item", 2198),
        });

        return newKit;
    }

    private static LocaleText GetUniqueNewName(RuiFile file)
    {
        string baseName = LocalizeString("New!", 4927);

        // The default string comparer is used, so matching is ordinal and case-sensitive.
        HashSet<string> names = [.. from t in file.Toolbars select t.Name.GetText()];

        // Give the new toolbar a unique, possibly-localized name:
        // For a new file, users need to be able to add two or more new toolbars
        // without them both being named "New 1".
        if (!names.Contains(baseName))
        {
            return (LocaleText)baseName;
        }

        // Appends " (1)", " (2)" and so on until a free name is found. Example: if the base name
        // and "base (1)" are both taken, " (1)" is tried and rejected, then "base (2)" is
        // returned.
        int i = 1;
        string testName;
        do
        {
            testName = $"{baseName} ({i})";
            i++;
        } while (names.Contains(testName));

        return (LocaleText)testName;
    }

    /// <summary>
    /// Falls back first to the first item's icon, then to a new empty size-by-size 32-bit RGBA
    /// bitmap at scale 1.0. A caller therefore gets an icon even when the toolbar and its items
    /// have none.
    /// </summary>
    public Icon GetIconOrChildIcon(int size, bool darkMode)
    {
        Icon? icon = Icon.GetIcon(size, darkMode);
        if (icon is null && Items.Count > 0 && icon is null)
        {
            icon = Items[0].Icon.GetIcon(size, darkMode);
        }

        icon ??= new Icon(1.0f, new Bitmap(size, size, PixelFormat.Format32bppRgba));

        return icon;
    }

    #region Items and toolbarItems

    /// <summary>
    /// Checks if the node is valid and adds it to the internal list.
    /// Returns false when the item is not added (because it is invalid
    /// or already exists).
    /// </summary>
    public bool TryAdd(ToolbarItem item)
    {
        if (item is null)
        {
            return false;
        }

        // Don't add children with invalid ids
        if (item.Id == Guid.Empty)
        {
            return false;
        }

        // Store old parent for safety measure
        IToolbarNode? oldParent = item.Parent;

        // Parent is set before insertion because the stored node must point back here. If the list
        // rejects the node, the item's earlier parent is put back.
        ToolbarItem reparentedItem = HandleReparenting(item);

        if (!InternalChildren.TryAdd(reparentedItem))
        {
            // Should we set the parent back? Or just error hard? Don't want to destabilize.
            item.Parent = oldParent;

            return false;
        }

        return true;
    }

    /// <summary>
    /// Only ToolbarItem nodes can be children; any other node type is rejected.
    /// </summary>
    public bool TryAdd(IToolbarNode node)
    {
        if (node is not ToolbarItem item)
        {
            return false;
        }

        return TryAdd(item);
    }

    /// <summary>
    /// Inserts a toolbar-item node at an index.
    /// Index can range from 0 (for adding to the front) to the number of children
    /// (adding to the end).
    /// </summary>
    public bool TryInsertAt(IToolbarNode node, int index)
    {
        // Example: with three children, indexes 0 through 3 are accepted, and 3 appends; -1 and 4
        // are rejected before the node is examined.
        if (index < 0)
        {
            return false;
        }

        if (index > InternalChildren.Count)
        {
            return false;
        }

        if (node is not ToolbarItem item)
        {
            return false;
        }

        // Don't add children with invalid ids
        if (item.Id == Guid.Empty)
        {
            return false;
        }

        // Store old parent for safety measure
        IToolbarNode? oldParent = item.Parent;

        ToolbarItem reparentedItem = HandleReparenting(item);

        if (!InternalChildren.TryInsertAt(index, reparentedItem))
        {
            // Should we set the parent back? Or just error hard? Don't want to destabilize.
            item.Parent = oldParent;

            return false;
        }

        return true;
    }

    /// <summary>
    /// Out-of-range indexes return false and leave item null.
    /// </summary>
    public bool TryGetItemAt(int index, out ToolbarItem item)
    {
        item = null;

        if (index < 0)
        {
            return false;
        }

        if (index >= Items.Count)
        {
            return false;
        }

        item = InternalChildren[index];
        return item is not null;
    }

    #endregion

    /// <summary>
    /// When this is the recently-used toolbar, the node is first deep-copied with its ids kept. The
    /// copy is then reparented and stored, and the caller's node keeps its own parent. Callers must
    /// use the returned node, because it may not be the one passed in.
    /// </summary>
    private TNode HandleReparenting<TNode>(TNode node)
        where TNode : IToolbarNode
    {
        if (Id == MostRecentlyUsedId)
        {
            node = (TNode)node.ReturnCopy(recursive: true);
        }

        node.Parent = this;

        return node;
    }

    #region Managing Children

    /// <summary>
    /// Removes the child that has the same id as the given node.
    /// </summary>
    /// <returns>false if the child is not found...</returns>
    public bool TryRemove(IToolbarNode node)
    {
        if (node is null)
        {
            return false;
        }

        // Compares ids, not references, so a different object with the same id removes the stored
        // child. Only the first match is removed.
        for (int i = 0; i < InternalChildren.Count; i++)
        {
            ToolbarItem child = InternalChildren[i];
            if (child.Id == node.Id)
            {
                InternalChildren.RemoveAt(i);

                // The removed child is detached so that it no longer reports this toolbar as its
                // parent.
                child.Parent = new NonExistantNode();

                return true;
            }
        }

        return false;
    }

    public override string ToString()
        => string.Format(LocalizeString("Toolbar {0}", 2199), Name);

    #endregion

    /// <summary>
    /// The copy has no parent. A non-recursive copy has no children and keeps the fresh icon its
    /// constructor made. A recursive copy copies each child and this toolbar's icon. Children go
    /// through TryAdd, so they are reparented to the copy, and a copy that keeps the recently-used
    /// id copies them once more. Children that TryAdd rejects, such as ones with an empty id, are
    /// left out.
    /// </summary>
    public IToolbarNode ReturnCopy(bool recursive, bool maintainIds = true)
    {
        var copiedToolbar = new NewToolBar(
            id: maintainIds ? Id : Guid.NewGuid())
        {
            PlugInId = PlugInId,
            PlugInLoaded = PlugInLoaded,
            Name = Name.ReturnCopy(),
            Platforms = Platforms,
            ItemDisplayStyle = ItemDisplayStyle,
            SideBarItemId = SideBarItemId,
            SideBarFileId = SideBarFileId,
            LastTornOffSize = LastTornOffSize,
        };

        if (recursive)
        {
            foreach (ToolbarItem item in InternalChildren)
            {
                var copiedItem = (ToolbarItem)item.ReturnCopy(recursive, maintainIds);
                copiedToolbar.TryAdd(copiedItem);
            }

            copiedToolbar.Icon = Icon.ReturnCopy(recursive, maintainIds);
        }

        return copiedToolbar;
    }

    public bool Equals(NewToolBar? toolbar)
        => Equals(toolbar, ToolbarEquality.Deep);

    public bool Equals(IToolbarNode? node, ToolbarEquality equality)
        => node is NewToolBar toolbar && Equals(toolbar, equality);

    /// <summary>
    /// Id is not compared directly here; structural comparison of children and related data is left
    /// to the IsEqualTo helper with the requested equality flags.
    /// </summary>
    public bool Equals(NewToolBar? toolbar, ToolbarEquality equality)
    {
        if (ReferenceEquals(this, toolbar))
        {
            return true;
        }

        if (toolbar is null)
        {
            return false;
        }

        if (!PlugInId.Equals(toolbar.PlugInId))
        {
            return false;
        }

        if (!PlugInLoaded.Equals(toolbar.PlugInLoaded))
        {
            return false;
        }

        if (!Name.Equals(toolbar.Name))
        {
            return false;
        }

        if (!Platforms.Equals(toolbar.Platforms))
        {
            return false;
        }

        if (!ItemDisplayStyle.Equals(toolbar.ItemDisplayStyle))
        {
            return false;
        }

        if (!SideBarItemId.Equals(toolbar.SideBarItemId))
        {
            return false;
        }

        // An empty SideBarFileId stands for the file the toolbar lives in. Example: a toolbar with
        // SideBarFileId F equals one with an empty SideBarFileId whose containing RuiFile has id
        // F.
        Guid thisFileId = SideBarFileId == Guid.Empty ? GetCachedFileId() : SideBarFileId,
             theirFileId = toolbar.SideBarFileId == Guid.Empty ? toolbar.GetCachedFileId() : toolbar.SideBarFileId;
        if (!thisFileId.Equals(theirFileId))
        {
            return false;
        }

        if (!LastTornOffSize.Equals(toolbar.LastTornOffSize))
        {
            return false;
        }

        // Icons are matched with RoughlyEquals rather than exact equality.
        if (!Icon.RoughlyEquals(toolbar.Icon))
        {
            return false;
        }

        if (!this.IsEqualTo(toolbar, equality, StringComparison.Ordinal))
        {
            return false;
        }

        return true;
    }

    public override bool Equals(object? other)
        => other is NewToolBar toolbar && Equals(toolbar);

    public bool Equals(IToolbarNode? other)
        => other is NewToolBar toolbar && Equals(toolbar);

    /// <summary>
    /// The hash comes from the GetIdHashCode helper.
    /// </summary>
    public override int GetHashCode()
        => this.GetIdHashCode();

    #region MRU methods

    /// <summary>
    /// Looks in the default RuiFile of the global cache; it returns false when there is no default
    /// file.
    /// </summary>
    internal static bool TryGetMRU(out NewToolBar? mru)
    {
        mru = null;
        return RuiCache.GlobalInstance.TryGetDefaultRuiFile(out RuiFile? file) && TryGetMRU(file, out mru);
    }

    /// <summary>
    /// Returns the existing recently-used toolbar when the file has one. Otherwise it builds one
    /// with the same id as MostRecentlyUsedId so later lookups find it, gives it a light and dark
    /// SVG resource icon, and adds it to the file. In that case the result is whatever the file's
    /// TryAdd reports, and mru is set even if that add fails.
    /// </summary>
    internal static bool TryGetMRU(RuiFile file, out NewToolBar? mru)
    {
        mru = null;
        if (!file.TryGet(MostRecentlyUsedId, out mru))
        {
            mru = new NewToolBar(new Guid("00211289-60a5-460b-88dc-cc667b234dbd"));
            var svgId = new Guid("76c12ac8-ed40-4545-b63f-aae2d3208ee0");
            mru.Icon = new ToolbarIcon(svgId)
            {
                OriginalResourceId = svgId,
                Light = new SvgResourceIcon(svgId, false),
                Dark = new SvgResourceIcon(svgId, true),
            };
            // Seeds the display name for each listed locale.
            mru.Name.UpdateText(Locale.English_US, "Recently Used");
            mru.Name.UpdateText(Locale.Spanish, @"Recientes");
            mru.Name.UpdateText(Locale.Chinese_Taiwan, "最近使用的");
            mru.Name.UpdateText(Locale.Czech, @"Nedávno použité");
            mru.Name.UpdateText(Locale.German, "Zuletzt verwendet");
            mru.Name.UpdateText(Locale.French, @"Derniers utilisés");
            mru.Name.UpdateText(Locale.Italian, @"Usati di recente");
            mru.Name.UpdateText(Locale.Japanese, @"最近使用");
            mru.Name.UpdateText(Locale.Korean, "최근에 사용");
            mru.Name.UpdateText(Locale.Polish, @"Ostatnio używane");
            mru.Name.UpdateText(Locale.Russian, @"Последние использованные");
            mru.Name.UpdateText(Locale.Chinese, "最近使用");
            mru.Name.UpdateText(Locale.Turkish, @"Son Kullanılanlar");
            mru.Name.UpdateText(Locale.Portugese_Portugal, @"Usados Recentemente");
            return file.TryAdd(mru);
        }

        return mru is not null;
    }

    #endregion
}
