/*
 * Shows the contents of a RuiCache in a resizable tabbed dialog for inspection. Most tabs are
 * three-column grids built by AddPage from sequences of three-value rows, each drawn from the
 * cache's files, their nested toolbars and panels, or its workspaces. A final tab shows the node
 * tree of the first workspace, built recursively by FillTree.
 */
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.UI.Forms;

internal sealed class UISystemDialog : ToolbarDialog
{
    private RuiCache Model => DataContext as RuiCache;

    public UISystemDialog(RuiCache cache)
    {
        // The cache must be in DataContext before InitLayout runs, because every page reads it
        // through Model, which is null until then.
        DataContext = cache;
        Width = 800;
        Height = 600;
        Resizable = true;
        InitLayout();
        InitBindings();
    }

    private void InitLayout()
    {
        var c = new TabControl();
        // Gives one row per file: its US English name, its id and its path.
        AddPage(c, "Ruis", Model.Files.Select(w => new[]
        {
            w.Name.GetText(Locale.English_US),
            w.Id.ToString(),
            w.FilePath,
        }));

        AddPage(c, "Toolbars", Model.Files.SelectMany(f => f.Children.Select(t => new[]
        {
            f.Name.GetText(Locale.English_US),
            f.Id.ToString(),
            f.FilePath
        })));

        AddPage(c, "Containers", Model.Files.SelectMany(f => f.Children.Select(t => new[]
        {
            f.Name.GetText(Locale.English_US),
            f.Id.ToString(),
            f.FilePath
        })));

        // Toolbars sit two levels below a file, as children of a file's children. Each row holds
        // the toolbar's name, id and plug-in id.
        AddPage(c, "Toolbars", Model.Files.SelectMany(f => f.Children.SelectMany(t => t.Children.OfType<Toolbar>().Select(c => new[]
        {
            c.Name.GetText(Locale.English_US),
            c.Id.ToString(),
            c.PlugInId.ToString()
        }))));

        // Same walk as the toolbar page, but it keeps PanelItem nodes.
        AddPage(c, "Panels", Model.Files.SelectMany(f => f.Children.SelectMany(t => t.Children.OfType<PanelItem>().Select(c => new[]
        {
            c.Name.GetText(Locale.English_US),
            c.Id.ToString(),
            c.PlugInId.ToString()
        }))));

        AddPage(c, "Workspace", Model.Workspaces.Select(w => new[]
        {
            w.Name.GetText(Locale.English_US),
            w.Id.ToString(),
            w.FilePath,
        }));

        c.Pages.Add(new TabPage
        {
            Text = "PlugIns"
        });

        InitResolvedTree(c);

        Content = c;
    }

    private void InitResolvedTree(TabControl tabs)
    {
        var gridView = new TreeGridView
        {
            Columns =
            {
                new GridColumn
                {
                    HeaderText = "Name",
                    DataCell = new TextBoxCell(0)
                }
            },
            DataStore = GetTree()
        };
        var page = new TabPage(gridView)
        {
            Text = "Workspace Tree"
        };
        tabs.Pages.Add(page);
    }

    private ITreeGridStore<ITreeGridItem> GetTree()
    {
        var d = new TreeGridItemCollection();
        // Only the first workspace is shown, and the store stays empty when the cache has none.
        var workspace = Model.Workspaces.FirstOrDefault();
        if (workspace != null)
        {
            // Value 0 is the name shown by the single column. The id rides along as value 1.
            var root = new TreeGridItem(workspace.Name.GetText(Locale.English_US), workspace.Id);
            FillTree(root, workspace);
            d.Add(root);
        }

        return d;
    }

    /// <summary>
    /// Fills the tree depth first, so each child has its whole subtree before it is attached. A
    /// node with no English name falls back to its type name.
    /// </summary>
    void FillTree(TreeGridItem parent, IToolbarNode dataParent)
    {
        foreach (IToolbarNode node in dataParent.Children)
        {
            string name = node.Name.GetText(Locale.English_US);
            if (string.IsNullOrEmpty(name))
                name = node.GetType().Name;
            var item = new TreeGridItem(name, node.Id);
            FillTree(item, node);
            parent.Children.Add(item);
        }
    }

    /// <summary>
    /// Each row is an object array, and column i shows element i, so every row needs at least three
    /// elements. The grid takes the enumerable as given and evaluates it itself.
    /// </summary>
    private void AddPage(TabControl tabs, string name, IEnumerable<object[]> dataStore)
    {
        var gridView = new GridView
        {
            Columns =
            {
                new GridColumn
                {
                    DataCell = new TextBoxCell(0)
                },
                new GridColumn
                {
                    DataCell = new TextBoxCell(1)
                },
                new GridColumn
                {
                    DataCell = new TextBoxCell(2)
                },
            },
            DataStore = dataStore
        };
        var page = new TabPage(gridView)
        {
            Text = name
        };
        tabs.Pages.Add(page);
    }

    private void InitBindings()
    {

    }
}
