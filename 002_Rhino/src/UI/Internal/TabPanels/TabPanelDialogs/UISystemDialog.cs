/*
 * Shows the contents of an RuiCache in a resizable 800 by 600 dialog of tabs. Most tabs are
 * three-column grids of name, id and file path or plug-in id. They are built by LINQ queries over
 * the cache's files, their direct children, NewToolBar and PanelItem grandchildren, and
 * workspaces. A PlugIns tab with no content follows. A final tab holds a tree of the first
 * workspace, built recursively from its node children.
 */
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.TabPanelDialogs;

internal sealed class UISystemDialog : ToolbarDialog
{
  /// <summary>
  /// Returns null when DataContext is not an RuiCache; the constructor sets it from the cache
  /// argument.
  /// </summary>
  private RuiCache Model => DataContext as RuiCache;

  public UISystemDialog(RuiCache cache)
  {
    // DataContext is set before InitLayout because every page query reads the cache through Model.
    DataContext = cache;
    Width = 800;
    Height = 600;
    Resizable = true;
    InitLayout();
    InitBindings();
  }

  private void InitLayout()
  {
    var tabs = new TabControl();

    // Each row holds the display text of the name, the id as a string, and the file path, in that
    // column order.
    AddPage(tabs, "Ruis", Model.Files.Select(w => new object[] { w.Name.GetText(), w.Id.ToString(), w.FilePath }));

    // Rows come from each file's direct children, and the third column shows the owning file's
    // path instead of the child's.
    AddPage(tabs, "Toolbars", Model.Files.SelectMany(f => f.Children.Select(t => new object[] { t.Name.GetText(), t.Id.ToString(), f.FilePath })));

    AddPage(tabs, "Containers", Model.Files.SelectMany(f => f.Children.Select(t => new object[] { t.Name.GetText(), t.Id.ToString(), f.FilePath })));
    
    // These rows go two levels down, keeping only NewToolBar grandchildren, and the third column
    // shows the plug-in id.
    AddPage(tabs, "Toolbars", Model.Files.SelectMany(f => f.Children.SelectMany(
      t => t.Children.OfType<NewToolBar>()
        .Select(c => new object[] { c.Name.GetText(), c.Id.ToString(), c.PlugInId.ToString() }))));

    AddPage(tabs, "Panels", Model.Files.SelectMany(f => f.Children.SelectMany(
      t => t.Children.OfType<PanelItem>()
        .Select(c => new object[] { c.Name.GetText(), c.Id.ToString(), c.PlugInId.ToString() }))));

    AddPage(tabs, "Workspace", Model.Workspaces.Select(w => new object[] { w.Name.GetText(), w.Id.ToString(), w.FilePath }));

    // This page is added with no content control.
    tabs.Pages.Add(new TabPage { Text = "PlugIns" });

    // The tree page is added after every grid page, so it is the last tab.
    InitResolvedTree(tabs);

    Content = tabs;
  }

  private void InitResolvedTree(TabControl tabs)
  {
    var treeView = new TreeGridView();
    // Only column 0 (the name) is shown; the id stored at index 1 of each item has no column.
    treeView.Columns.Add(new GridColumn { HeaderText = "Name", DataCell = new TextBoxCell(0) });
    treeView.DataStore = GetTree();

    var page = new TabPage(treeView) { Text = "Workspace Tree" };
    tabs.Pages.Add(page);
  }

  private ITreeGridStore<ITreeGridItem> GetTree()
  {
    var collection = new TreeGridItemCollection();

    // Only the first workspace is shown; with no workspaces the tree is empty.
    var workspace = Model.Workspaces.FirstOrDefault();
    if (workspace is not null)
    {
      TreeGridItem item = new TreeGridItem(new object[] { workspace.Name.GetText(), workspace.Id });
      FillTree(item, workspace);
      collection.Add(item);
    }

    return collection;
  }

  /// <summary>
  /// Fills the tree depth-first: each child item gets all its descendants before it is added under
  /// parent, so the item tree copies the node tree one to one.
  /// </summary>
  private void FillTree(TreeGridItem parent, IToolbarNode dataParent)
  {
    foreach (var child in dataParent.Children)
    {
      var name = child.Name.GetText();
      // A node with empty display text shows its runtime type name instead, so unnamed nodes stay
      // identifiable.
      if (string.IsNullOrEmpty(name)) name = child.GetType().Name;

      TreeGridItem item = new TreeGridItem(new object[] { name, child.Id });
      FillTree(item, child);
      parent.Children.Add(item);
    }
  }

  /// <summary>
  /// The query is handed over unevaluated, so it runs when the grid enumerates it. Each row array
  /// fills the three headerless columns by index 0, 1 and 2.
  /// </summary>
  private void AddPage(TabControl tabs, string name, IEnumerable<object[]> dataStore)
  {
    var gridView = new GridView();
    gridView.Columns.Add(new GridColumn { DataCell = new TextBoxCell(0) });
    gridView.Columns.Add(new GridColumn { DataCell = new TextBoxCell(1) });
    gridView.Columns.Add(new GridColumn { DataCell = new TextBoxCell(2) });
    gridView.DataStore = dataStore;
    var page = new TabPage(gridView) { Text = name };
    tabs.Pages.Add(page);
  }

  private void InitBindings()
  {
  }

}
