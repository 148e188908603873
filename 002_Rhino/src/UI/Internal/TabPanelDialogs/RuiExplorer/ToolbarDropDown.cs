/*
 * A drop-down bound to an explorer model's Current node that lists a RUI file's toolbar groups and
 * toolbars as possible link targets. Each time Current changes, the binding rebuilds the item list
 * from the file that owns the node. The items are sorted by text, with a "nothing selected"
 * placeholder kept first. In item mode the selected key is the ToolbarItem's link id, and
 * otherwise it is the toolbar's SideBarItemId. Guids travel through their string form because keys
 * are strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.UI.Internal.Extensions;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

internal sealed class ToolbarDropDown : DropDown
{
    public IExplorerModel Model => DataContext as IExplorerModel;
    public bool IncludeToolBars { get; set; } = true;
    public bool IncludeToolBarGroups { get; set; } = true;

    public ToolbarDropDown(string nothingSelectedName, bool isItem)
    {
        IsItem = isItem;
        // The placeholder's id is Guid.Empty, so an empty link selects it, and choosing it writes
        // Guid.Empty back.
        NoItem = IsItem ? new(new ToolbarItem(Guid.Empty) { Name = nothingSelectedName }) : new(new NewToolBar(Guid.Empty) { Name = nothingSelectedName });
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        var ItemBinding = Binding.Property((IExplorerModel vm) => vm.Current);
        this.BindDataContext(c => c.DataStore, ItemBinding.Convert(GetItems).Cast<object>());

        if (IsItem)
            this.BindDataContext(c => c.SelectedKey, ItemBinding.AsItem().Convert(GetLink, SetLink).Convert(GuidToString, StringToGuid));
        else
            this.BindDataContext(c => c.SelectedKey, ItemBinding.AsToolbar().Child((i) => i.SideBarItemId).Convert(GuidToString, StringToGuid));

        SelectedValueChanged += RefreshIcons;
    }

    /// <summary>
    /// A string that fails to parse yields Guid.Empty, because TryParse sets the out value to
    /// default on failure.
    /// </summary>
    private Guid StringToGuid(string str) { Guid.TryParse(str, out var id); return id; }
    private string GuidToString(Guid id) => id.ToString();
    private void RefreshIcons(object _a, EventArgs _) => OldCodeExtensions.RefreshIcons();
    private Guid GetLink(ToolbarItem item) => item.Link.Id;
    private ToolbarItem SetLink(Guid guid)
    {
        // When Current is not a ToolbarItem, a fresh item with an empty id comes back instead of a
        // changed one.
        if (Model.Current is not ToolbarItem node)
            return new ToolbarItem(Guid.Empty);

        var link = node.Link;
        link.Id = guid;
        node.Link = link;
        return node;
    }


    private NodeItem NoItem { get; }
    public bool IsItem { get; }

    private List<NodeItem> GetItems(IToolbarNode node)
    {
        if (!node.TryGetParent<RuiFile>(out var file))
            return new();

        // This id is the node's current target, which becomes the selected key below.
        Guid id = node switch { NewToolBar i => i.SideBarItemId, ToolbarItem i => i.Link.Id, _ => Guid.Empty };

        var nodes = new List<NodeItem>();
        if (IncludeToolBarGroups)
            nodes.AddRange(file.Groups.Select(i => new NodeItem(i)));

        if (IncludeToolBars)
            foreach (var bar in file.Toolbars)
            {
                // The node's own toolbar is skipped so it cannot be picked as its own target.
                if (node.Id == bar.Id) continue;
                nodes.Add(new(bar));
            }

        SelectedKey = id.ToString();
        nodes = nodes.OrderBy(i => i.Text).ToList();
        // Inserted after sorting so the placeholder stays first whatever its name.
        nodes.Insert(0, NoItem);
        return nodes;
    }

    private record NodeItem : IImageListItem
    {
        public IToolbarNode Node { get; }

        public Eto.Drawing.Image Image => Node switch
        {
            ToolbarItem i => i.Icon.GetIcon(16, HostUtils.RunningInDarkMode),
            NewToolBar i => i.GetIconOrChildIcon(16, HostUtils.RunningInDarkMode),
            _ => null
        };

        public string Text { get; set; }
        public string Key { get; }

        public NodeItem(IToolbarNode node)
        {
            Node = node;
            // The key uses the same Guid string form as GuidToString, so SelectedKey values match
            // the item keys.
            Key = Node.Id.ToString();
            Text = Node.Name?.GetText() ?? string.Empty;
        }
    }
}
