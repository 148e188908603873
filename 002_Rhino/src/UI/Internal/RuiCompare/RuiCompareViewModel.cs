/*
 * Holds the merged tree and turns it into a TreeGridItemCollection for the tree view. It also
 * exposes the property diffs of the selected node. Changing the root or OnlyDiffs rebuilds the
 * whole store from scratch and assigns it, raising TreeStore so the bound view swaps its data.
 * Filtering by OnlyDiffs happens during that rebuild. Changing Selected only replaces Properties.
 */
using System;
using Eto.Forms;

namespace Rhino.UI.Internal.RuiCompare
{
  /// <summary>Model/view-model for the side-by-side compare dialog (view in RuiCompareDialog.cs).</summary>
  internal sealed class RuiCompareViewModel : ViewModel
  {
    private MergedNode _root;
    private bool _onlyDiffs;
    private MergedNode _sel;
    private TreeGridItemCollection _store = new TreeGridItemCollection();
    private System.Collections.Generic.IReadOnlyList<PropertyDiff> _properties =
      Array.Empty<PropertyDiff>();

    public RuiCompareViewModel(MergedNode root)
    {
      _root = root;
      Rebuild();
    }

    public MergedNode Root => _root;

    public void SetRoot(MergedNode root)
    {
      _root = root;
      // The old selection refers to a node of the previous tree, so it is dropped, which also
      // empties Properties.
      Selected = null;
      Rebuild();
    }

    public TreeGridItemCollection TreeStore
    {
      get => _store;
      private set
      {
        _store = value;
        RaisePropertyChanged(nameof(TreeStore));
      }
    }

    public bool OnlyDiffs
    {
      get => _onlyDiffs;
      set
      {
        // An unchanged value returns early and skips an unnecessary full rebuild.
        if (_onlyDiffs == value)
        {
          return;
        }
        _onlyDiffs = value;
        Rebuild();
        RaisePropertyChanged(nameof(OnlyDiffs));
      }
    }

    public MergedNode Selected
    {
      get => _sel;
      set
      {
        _sel = value;
        RefreshProperties();
        RaisePropertyChanged(nameof(Selected));
      }
    }

    public System.Collections.Generic.IReadOnlyList<PropertyDiff> Properties
    {
      get => _properties;
      private set
      {
        _properties = value;
        RaisePropertyChanged(nameof(Properties));
      }
    }

    private void Rebuild()
    {
      var store = new TreeGridItemCollection();
      AddNode(store, _root);
      TreeStore = store;
    }

    private void AddNode(ITreeGridStore<ITreeGridItem> parent, MergedNode n)
    {
      // With OnlyDiffs on, a benign node is dropped only when no descendant at any depth differs.
      // Example: a Same node holding a Same child that contains a Different node keeps all three.
      // A Same sibling whose subtree is entirely Same is removed.
      if (_onlyDiffs && IsBenign(n.Status) && !HasDiffDescendant(n))
      {
        return;
      }

      var item = new MergedTreeItem(n);
      // Children are filled in before the item is attached to its parent.
      foreach (var c in n.Children)
      {
        AddNode(item.Children, c);
      }

      if (parent is TreeGridItemCollection col)
      {
        col.Add(item);
      }
      else if (parent is TreeGridItem ti)
      {
        ti.Children.Add(item);
      }
    }

    /// <summary>
    /// Same and BetterDataInNew count as no difference. Every other status counts as a diff.
    /// </summary>
    private static bool IsBenign(DiffStatus status) =>
      status == DiffStatus.Same || status == DiffStatus.BetterDataInNew;

    /// <summary>
    /// This is a depth-first check that stops at the first diff. It runs again for each kept node
    /// on the way down, so deep benign subtrees are scanned once per ancestor.
    /// </summary>
    private static bool HasDiffDescendant(MergedNode n)
    {
      foreach (var c in n.Children)
      {
        if (!IsBenign(c.Status))
        {
          return true;
        }
        if (HasDiffDescendant(c))
        {
          return true;
        }
      }
      return false;
    }

    private void RefreshProperties()
    {
      // A null selection yields an empty list, so the grid clears.
      Properties = _sel?.PropertyDiffs ?? Array.Empty<PropertyDiff>();
    }
  }
}
