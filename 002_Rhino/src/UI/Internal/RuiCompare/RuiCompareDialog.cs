/*
 * Opens a non-modal window that compares two trees read from one .rui file by two different
 * readers. Both roots are merged through CompareTreeBuilder into a MergedNode tree, which is held
 * by a RuiCompareViewModel set as the DataContext. The tree view and the property grid bind to
 * that view model. Picking a tree item sets Vm.Selected, which replaces the Properties list the
 * grid shows. Include order and Reload both produce a new merge and push it through SetRoot. Only
 * diffs is bound directly and is filtered inside the view model.
 */
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.Commands;

// Debugging aid for the RUI serialization work. Shows the old .rui reader's tree
// and the new tabs-panels reader's tree merged into one TreeGridView, with the
// node label colour encoding agreement between the two readers.

namespace Rhino.UI.Internal.RuiCompare
{
  internal sealed class RuiCompareDialog : Form
  {
    private readonly string _path;
    /// <summary>
    /// Either root can be null, because TryLoad succeeds when only one reader produced a tree.
    /// These fields are replaced only by a successful Reload.
    /// </summary>
    private CompareNode _oldRoot;
    private CompareNode _newRoot;
    /// <summary>
    /// This value is an input to the merge itself, not a view filter. Changing it therefore needs a
    /// full Remerge, unlike Only diffs.
    /// </summary>
    private bool _includeOrder;

    public RuiCompareDialog(string path, CompareNode oldRoot, CompareNode newRoot)
    {
      _path = path;
      _oldRoot = oldRoot;
      _newRoot = newRoot;
      Title = "TestCompareRui - " + System.IO.Path.GetFileName(path);
      Width = 900;
      Height = 600;
      Resizable = true;
      this.UseRhinoStyle();
      // The first merge uses the roots passed in, with _includeOrder still false.
      DataContext = new RuiCompareViewModel(Merge());
      Content = BuildLayout();
    }

    /// <summary>
    /// The cast throws if DataContext is ever replaced with another type.
    /// </summary>
    private RuiCompareViewModel Vm => (RuiCompareViewModel)DataContext;

    /// <summary>
    /// Called by the TestCompareRui command. Loads the .rui in both readers
    /// and opens the compare window non-modally.
    /// </summary>
    public static Result ShowFor(string path, Window parent)
    {
      // When both readers fail, the combined error is shown and no window is created.
      if (!RuiCompareLoader.TryLoad(path, out var oldRoot, out var newRoot, out var error))
      {
        Dialogs.ShowMessage(error, "TestCompareRui");
        return Result.Failure;
      }

      var dialog = new RuiCompareDialog(path, oldRoot, newRoot);
      // Show returns immediately, so the command reports Success while the window stays open.
      dialog.Show();
      return Result.Success;
    }

    private MergedNode Merge()
    {
      return CompareTreeBuilder.Merge(_oldRoot, _newRoot, _includeOrder);
    }

    private void Remerge()
    {
      // SetRoot also clears the selection, so the property grid empties after every remerge.
      Vm.SetRoot(Merge());
    }

    private void Reload()
    {
      // A failed reload shows the error and keeps the previous roots and tree unchanged.
      if (!RuiCompareLoader.TryLoad(_path, out var oldRoot, out var newRoot, out var error))
      {
        Dialogs.ShowMessage(error, "TestCompareRui");
        return;
      }

      _oldRoot = oldRoot;
      _newRoot = newRoot;
      Remerge();
    }

    private Control BuildLayout()
    {
      var tree = BuildTree();
      var onlyDiffsBox = BuildOnlyDiffsCheckBox();
      var includeOrderBox = BuildIncludeOrderCheckBox();
      var grid = BuildPropertyGrid();

      var reload = new Button { Text = "Reload" };
      reload.Click += (s, e) => Reload();

      var toolbar = new TableLayout
      {
        Padding = new Padding(8, 8, 8, 0),
        Spacing = new Size(8, 4),
        Rows =
        {
          new TableRow(onlyDiffsBox, includeOrderBox, new TableCell(null, true), reload)
        }
      };

      var splitter = new Splitter
      {
        Orientation = Orientation.Vertical,
        FixedPanel = SplitterFixedPanel.None,
        Position = 360,
        Panel1 = tree,
        Panel2 = grid
      };

      var layout = new DynamicLayout();
      // The toolbar keeps its natural height and the splitter fills the remaining space.
      layout.BeginVertical(new Padding(0), new Size(0, 4), true, true);
      layout.Add(toolbar, true, false);
      layout.Add(splitter, true, true);
      layout.EndVertical();
      return layout;
    }

    private TreeGridView BuildTree()
    {
      var tree = new TreeGridView { ShowHeader = false, Border = BorderType.Line, GridLines = GridLines.Horizontal, AllowMultipleSelection = false };

      tree.Columns.Add(new GridColumn
      {
        Expand = true,
        Editable = false,
        DataCell = new ImageTextCell { TextBinding = Binding.Property((MergedTreeItem m) => m.Text) }
      });

      // Row colour is decided at render time from the node's status, because the label text itself
      // carries no status.
      tree.CellFormatting += (s, a) =>
      {
        if (a.Item is MergedTreeItem item)
        {
          a.ForegroundColor = ColorFor(item.Node.Status);
        }
      };

      // Clearing the selection, or selecting an item that is not a MergedTreeItem, sets Selected
      // to null and empties the property grid.
      tree.SelectedItemChanged += (s, e) => Vm.Selected = (tree.SelectedItem as MergedTreeItem)?.Node;

      // Each Rebuild assigns a brand-new collection to TreeStore. Through this binding the whole
      // DataStore is swapped rather than updated in place.
      tree.BindDataContext(c => c.DataStore, (RuiCompareViewModel m) => m.TreeStore);
      return tree;
    }

    private CheckBox BuildOnlyDiffsCheckBox()
    {
      var checkBox = new CheckBox { Text = "Only diffs" };
      checkBox.BindDataContext<CheckBox, bool?>(
        c => c.Checked,
        Binding.Property((RuiCompareViewModel m) => m.OnlyDiffs).ToBool(true, false, false)
      );
      return checkBox;
    }

    private CheckBox BuildIncludeOrderCheckBox()
    {
      // Unlike Only diffs, this box is not bound to the view model. It changes dialog state that
      // requires re-merging.
      var includeOrder = new CheckBox { Text = "Include order", Checked = _includeOrder };
      includeOrder.CheckedChanged += (s, e) =>
      {
        // An indeterminate (null) state counts as off.
        _includeOrder = includeOrder.Checked ?? false;
        Remerge();
      };
      return includeOrder;
    }

    private GridView BuildPropertyGrid()
    {
      var grid = new GridView { Border = BorderType.Line, GridLines = GridLines.Both };

      grid.Columns.Add(new GridColumn { HeaderText = "Property", AutoSize = true, Editable = false, DataCell = new TextBoxCell(nameof(PropertyDiff.Name)) });
      grid.Columns.Add(new GridColumn { HeaderText = "Old", Expand = true, Editable = false, DataCell = new TextBoxCell(nameof(PropertyDiff.Old)) });
      grid.Columns.Add(new GridColumn { HeaderText = "New", Expand = true, Editable = false, DataCell = new TextBoxCell(nameof(PropertyDiff.New)) });

      grid.CellFormatting += (s, a) =>
      {
        if (a.Item is PropertyDiff row)
        {
          // BetterDataInNew is tested first, so such rows show lime green even when they are not
          // Equal. Equal rows keep the default colour.
          if (row.BetterDataInNew)
          {
            a.ForegroundColor = Colors.LimeGreen;
          }
          else if (!row.Equal)
          {
            a.ForegroundColor = Colors.Orange;
          }
        }
      };

      // Cast to object is needed because DataStore expects a sequence of object, while Properties
      // is typed as PropertyDiff.
      grid.BindDataContext(c => c.DataStore, Binding.Property((RuiCompareViewModel m) => m.Properties).Cast<object>());
      return grid;
    }

    /// <summary>
    /// Uses the same lime green and orange as the property grid, so both panes agree. Unknown
    /// statuses fall back to black.
    /// </summary>
    internal static Color ColorFor(DiffStatus st)
    {
      switch (st)
      {
        case DiffStatus.Same:
          return Colors.Green;
        case DiffStatus.BetterDataInNew:
          return Colors.LimeGreen;
        case DiffStatus.Different:
          return Colors.Orange;
        case DiffStatus.OnlyOld:
          return Colors.Red;
        case DiffStatus.OnlyNew:
          return Colors.OrangeRed;
        default:
          return Colors.Black;
      }
    }
  }

  /// <summary>
  /// One row in the merged tree: kind + label, colour-coded by status at render time.
  /// </summary>
  internal sealed class MergedTreeItem : TreeGridItem
  {
    public MergedTreeItem(MergedNode node)
    {
      Node = node;
      // A node with Kind K and Label L is shown as "[K] L".
      Text = $"[{node.Kind}] {node.Label}";
      // Every item starts expanded. Since each Rebuild creates new items, any collapse the user
      // made is lost on the next rebuild.
      Expanded = true;
    }

    public MergedNode Node { get; }
    public string Text { get; }
  }
}
