/*
 * Resizable 800×600 tabbed dialog that shows the contents of the global RuiCache and
 * WorkspaceCache. Each flat tab is a three-column GridView built by AddPage from a query over the
 * caches, and each row is an object array holding a name, an id as text, and either a file path or
 * a plug-in id. The queries are passed to the grids unevaluated as their DataStore. A final tab
 * shows the first workspace as a recursive tree.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanelDialogs;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Control = Eto.Forms.Control;

namespace Rhino.UI.Internal.TabPanelForms;

internal sealed class UISystemDialog : ToolbarDialog
{

    public UISystemDialog(UIInstance instance) : base(instance)
    {
        Width = 800;
        Height = 600;
        Resizable = true;

        InitLayout();
        InitBindings();
    }

    private void InitLayout()
    {
        var tabs = new TabControl();
        // One row per loaded file, showing the file's own path.
        AddPage(tabs, "Ruis", RuiCache.GlobalInstance.Files.Select(w => new object[] { w.Name.GetText(), w.Id.ToString(), w.FilePath }));
        // One row per direct child of each file, showing the path of the parent file.
        AddPage(tabs, "Toolbars", RuiCache.GlobalInstance.Files.SelectMany(f => f.Children.Select(t => new object[] { t.Name.GetText(), t.Id.ToString(), f.FilePath })));
        AddPage(tabs, "Containers", RuiCache.GlobalInstance.Files.SelectMany(f => f.Children.Select(t => new object[] { t.Name.GetText(), t.Id.ToString(), f.FilePath })));
        // Goes two levels down and keeps only NewToolBar nodes, so the third column holds the
        // plug-in id instead of a path.
        AddPage(tabs, "Toolbars", RuiCache.GlobalInstance.Files.SelectMany(f => f.Children
            .SelectMany(t => t.Children.OfType<NewToolBar>().Select(c => new object[] { c.Name.GetText(), c.Id.ToString(), c.PlugInId.ToString() }))));
        AddPage(tabs, "Panels", RuiCache.GlobalInstance.Files.SelectMany(f => f.Children
            .SelectMany(t => t.Children.OfType<PanelItem>().Select(c => new object[] { c.Name.GetText(), c.Id.ToString(), c.PlugInId.ToString() }))));
        AddPage(tabs, "Workspace", WorkspaceCache.GlobalInstance.Workspaces.Select(w => new object[] { w.Name.GetText(), w.Id.ToString(), w.FilePath }));
        // This page is added without any content.
        tabs.Pages.Add(new() { Text = "PlugIns" });
        InitResolvedTree(tabs);
        Content = tabs;
    }

    /// <summary>
    /// The single column shows Values[0], so the Id stored at index 1 is kept but not displayed.
    /// </summary>
    private void InitResolvedTree(TabControl tabs)
    {
        var tree = new TreeGridView()
        {
            Columns = { new GridColumn() { HeaderText = "Name", DataCell = new TextBoxCell(0) } },
            DataStore = GetTree()
        };
        var tp = new TabPage(tree) { Text = "Workspace Tree" };
        tabs.Pages.Add(tp);
    }

    /// <summary>
    /// Only the first workspace is used; when there is none, the returned collection is empty.
    /// </summary>
    private ITreeGridStore<ITreeGridItem> GetTree()
    {
        TreeGridItemCollection items = [];
        var workspace = WorkspaceCache.GlobalInstance.Workspaces.FirstOrDefault();

        if (workspace != null)
        {
            TreeGridItem item = new TreeGridItem()
            {
                Values = [workspace.Name.GetText(), workspace.Id]
            };
            FillTree(item, workspace);
            items.Add(item);
        }

        return items;
    }

    /// <summary>
    /// Depth-first: each child's subtree is filled before the child is attached to its parent.
    /// </summary>
    private void FillTree(TreeGridItem parent, IToolbarNode dataParent)
    {
        foreach (var child in dataParent.Children)
        {
            string name = child.Name.GetText();
            // Nodes with an empty name are labelled with their runtime type name instead.
            if (string.IsNullOrEmpty(name)) name = child.GetType().Name;

            var item = new TreeGridItem()
            {
                Values = [name, child.Id]
            };
            FillTree(item, child);
            parent.Children.Add(item);
        }
    }

    /// <summary>
    /// TextBoxCell(i) reads index i of each row array, so every row needs at least three entries.
    /// </summary>
    private void AddPage(TabControl tabs, string name, IEnumerable<object[]> dataStore)
    {
        var gv = new GridView
        {
            Columns = { new GridColumn() { DataCell = new TextBoxCell(0) }, new GridColumn() { DataCell = new TextBoxCell(1) }, new GridColumn() { DataCell = new TextBoxCell(2) } },
            DataStore = dataStore
        };
        var tp = new TabPage(gv) { Text = name };
        tabs.Pages.Add(tp);
    }

    private void InitBindings()
    {
    }
}
