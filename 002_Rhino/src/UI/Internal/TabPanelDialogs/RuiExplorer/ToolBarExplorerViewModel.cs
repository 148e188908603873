/*
 * Supplies the macro list for the toolbar explorer page: every named, non-separator button found
 * in any toolbar of any file in the global RUI cache, with duplicates removed. The constructor
 * listens to the model's own PropertyChanged, so each change of Current rebuilds the list through
 * UpdateMacros. That rebuild always scans the whole cache, not only the current toolbar. The list
 * is searched with IncludeInSearch and ordered with Sort on the column named by SortByHeader.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
  sealed class ToolBarExplorerViewModel : ExplorerViewModel<NewToolBar>
  {
    /// <summary>
    /// Sortable columns of the macro list; a column's ID is its lower-cased name here.
    /// </summary>
    public enum ColumnHeader
    {
      Name,
      LeftScript,
      RightScript,
      LinkedToolbar
    }

    public bool MacroIsSelected { get; set; }
    /// <summary>
    /// Expected to hold a ColumnHeader name in lower case, for example "leftscript"; any other
    /// value, null included, sorts by Name.
    /// </summary>
    public string SortByHeader { get; internal set; }

    /// <summary>
    /// Entries that are not macro cells sort before macro cells, and two non-cells compare equal.
    /// Two cells compare on the chosen column's text, ignoring case under the current culture.
    /// </summary>
    protected override int Sort(object x, object y)
    {
      if (!(x is ToolBarMacroCellItem item1))
      {
        return y is ToolBarMacroCellItem ? -1 : 0;
      }

      if (!(y is ToolBarMacroCellItem item2))
      {
        return 1;
      }

      var s1 = GetValue(item1);
      var s2 = GetValue(item2);

      return string.Compare(s1, s2, StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// Only macro cells can match. An empty or null search string matches every cell. Otherwise the
    /// lower-cased text is looked for as a substring of the name, the left and right scripts, the
    /// linked toolbar and the button's Id.
    /// </summary>
    public override bool IncludeInSearch(object data)
    {
      var item = data as ToolBarMacroCellItem;
      if (!(data is ToolBarMacroCellItem))
      {
        return false;
      }

      var filter = SearchString?.ToLowerInvariant();
      if (string.IsNullOrEmpty(filter))
      {
        return true;
      }

      if (item.Name.ToLowerInvariant().Contains(filter))
      {
        return true;
      }

      if (item.Left.ToLowerInvariant().Contains(filter))
      {
        return true;
      }

      if (item.Right.ToLowerInvariant().Contains(filter))
      {
        return true;
      }

      if (item.Linked.ToLowerInvariant().Contains(filter))
      {
        return true;
      }

      if (item.Item.Id.ToString().ToLowerInvariant().Contains(filter))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// For example, with SortByHeader "rightscript" a cell is ranked by its Right text.
    /// </summary>
    string GetValue(ToolBarMacroCellItem item)
    {
      var f = SortByHeader switch
      {
        "name" => item.Name,
        "leftscript" => item.Left,
        "rightscript" => item.Right,
        "linkedtoolbar" => item.Linked,
        _ => item.Name
      };

      return f;
    }

    public ToolBarExplorerViewModel(RuiExplorerViewModel parent): base(parent)
    {
      Parent = parent;
      IncludeDummy = false;
      // Reacting to our own Current changes keeps Items in step without the page having to call
      // UpdateMacros.
      PropertyChanged += CurrentChanged;
    }

    private void CurrentChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName != nameof(Current))
      {
        return;
      }

      UpdateMacros();
    }

    public void UpdateMacros()
    {
      Items.Clear();

      // The capacity only presizes the set. What counts as a duplicate is decided by
      // ToolbarItemComparer, and the first cell it sees wins.
      var hs = new HashSet<ToolBarMacroCellItem>(2000, new ToolbarItemComparer());
      var rf = RuiCache.GlobalInstance;
      var files = rf.Files;

      foreach (var file in files)
      {
        foreach (var toolbar in file.Toolbars)
        {
          foreach (var item in toolbar.Items)
          {
            if (item == null)
            {
              continue;
            }

            // Items with an empty Id, separators and buttons without a name text are left out of
            // the list.
            if (item.Id == Guid.Empty)
            {
              continue;
            }

            if (item.IsSeparator())
            {
              continue;
            }

            var name = item.Name.GetText();
            if (string.IsNullOrEmpty(name))
            {
              continue;
            }

            var cell = new ToolBarMacroCellItem(item);
            if (!hs.Contains(cell))
            {
              hs.Add(cell);
            }
          }
        }
      }

      // Items is filled in the set's enumeration order, which a HashSet does not tie to insertion
      // order.
      Items.AddRange(hs);
    }
  }
}
