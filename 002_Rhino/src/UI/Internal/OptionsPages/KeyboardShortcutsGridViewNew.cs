/*
 * Lists the user's keyboard shortcuts as key-combination and macro pairs in a sortable grid,
 * backed by an ObservableCollection of MacroPair that RefreshList fills from ShortcutKeySettings.
 * Adding and editing go through a modal ShortcutDialog, and a successful dialog applies the
 * options page host, redraws and flags the grid modified. Deleting removes the selected row
 * directly. Clicking a header sorts by that column, and clicking it again once that order is in
 * place reverses it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using Rhino.ApplicationSettings;
using Rhino.Commands;
using Rhino.Runtime;

namespace Rhino.UI.Internal.OptionsPages;

class KeyboardShortcutsGridViewNew : Eto.Forms.GridView
{
  private readonly OptionsPageHost _host;
  private bool _modified = false;

  public KeyboardShortcutsGridViewNew(OptionsPageHost host)
  {
    this.UseRhinoStyle();

    _host = host;
    base.ShowHeader = true;
    base.AllowMultipleSelection = false;
    base.AllowColumnReordering = false;
    this.AllowDrop = false;
    base.AllowEmptySelection = true;
    base.RowHeight = 26;

    if (HostUtils.RunningOnOSX)
      Height = 500;

    var shortcutsColumn = new Eto.Forms.TextBoxCell
    {
      Binding = Eto.Forms.Binding.Property((MacroPair ks) => ks.KeysAsString),
      VerticalAlignment = Eto.Forms.VerticalAlignment.Center,
    };
    var macroColumn = new Eto.Forms.TextBoxCell
    {
      Binding = Eto.Forms.Binding.Property((MacroPair ks) => ks.Macro),
      VerticalAlignment = Eto.Forms.VerticalAlignment.Center,
    };
    Columns.Add(new Eto.Forms.GridColumn { HeaderText = Localization.LocalizeString("Shortcut", 3335), DataCell = shortcutsColumn, Editable = false, HeaderToolTip = Localization.LocalizeString("Click to sort by shortcut", 3351), Sortable = true, Width = 160 });
    Columns.Add(new Eto.Forms.GridColumn { HeaderText = Localization.LocalizeString("Command macro", this, 1550), DataCell = macroColumn, Editable = true, HeaderToolTip = Localization.LocalizeString("Click to sort by macro", 3352), Sortable = true, Expand = true });
    GridLines = Eto.Forms.GridLines.Both;

    // The collection must exist before RefreshList runs, since RefreshList does nothing when
    // DataStore is not an ObservableCollection of MacroPair.
    DataStore = new ObservableCollection<MacroPair>();
    RefreshList(force: true);

    this.ColumnHeaderClick += SortRows;
    this.CellDoubleClick += EditShortcut;

  }

  private void SortRows(object sender, Eto.Forms.GridColumnEventArgs e)
  {
    var items = DataStore as ObservableCollection<MacroPair>;

    if (items == null) return;

    // With column reordering turned off, display index 0 is the shortcut column and 1 the macro
    // column.
    int column = e.Column.DisplayIndex;
    IList<MacroPair> orderedItems = Array.Empty<MacroPair>();

    // Shortcut column
    if (column == 0)
    {
      orderedItems = items.OrderBy(sc => sc.KeysAsString).ToList();
    }

    // Macro column
    else if (column == 1)
    {
      // Macros sort by their letters only: every non-letter is stripped, so "! _Line" and "_Line"
      // both sort as "Line".
      orderedItems = items.OrderBy(sc => Regex.Replace(sc.Macro, @"[^a-zA-Z]", "")).ToList();
    }

    // Check whether items are already in order, and if so, reverse list
    bool isEqual = true;
    // If the sorted list matches the current order item for item (CompareTo is 0 at every index),
    // the click reverses it, so repeated clicks on one header toggle between ascending and
    // descending.
    for (int i = 0; i < orderedItems.Count; i++)
    {
      if (orderedItems[i].CompareTo(items[i]) == 0)
        continue;
      else
      {
        isEqual = false;
        break;
      }
    }
    if (isEqual)
    {
      orderedItems = orderedItems.Reverse().ToList();
    }

    // Repopulate
    for (int i = 0; i < orderedItems.Count; i++)
    {
      // Rows are replaced in place in the same collection instead of assigning a new one, so the
      // DataStore binding stays and each change is raised through the collection.
      items.RemoveAt(i);
      items.Insert(i, orderedItems[i]);
    }
    Invalidate(true);
  }

  private void EditShortcut(object sender, Eto.Forms.GridCellMouseEventArgs args)
  {
    if (args.Column != 0)
      return;

    if (this.SelectedRow < 0)
      return;

    var selectedShortcutPair = this.SelectedItem as MacroPair;
    if (selectedShortcutPair == null)
      return;

    EditMacroAndShortcut(selectedShortcutPair, ShortcutDialog.EditMode.EditExisting);
  }

  private bool EditMacroAndShortcut(MacroPair macroPair, ShortcutDialog.EditMode mode)
  {
    var items = DataStore as ObservableCollection<MacroPair>;
    if (items == null)
      return false;

    // The dialog gets the pair being edited plus every other pair in the grid, with the edited one
    // left out of that second set.
    var dialog = new ShortcutDialog(this, macroPair, items.Except(new[] { macroPair }), mode);

    if (dialog.ShowModal(this) != Result.Success)
      return false;

    // Only after the dialog succeeds is the host told to apply, the grid refocused and redrawn,
    // and the modified flag set; a cancelled dialog changes nothing here.
    _host.OnApply();
    this.Focus();
    this.Invalidate(true);

    Modified = true;

    return true;
  }

  public void AddNewShortcut()
  {
    var emptyPair = new MacroPair(Eto.Forms.Keys.None, Eto.Forms.Keys.None, string.Empty, false);

    var success = EditMacroAndShortcut(emptyPair, ShortcutDialog.EditMode.Add);
    if (!success)
      return;

    // After a successful add, starts editing the macro cell (column 1) of the last row.
    BeginEdit(this.DataStore.Count() - 1, 1);
    this.Focus();
  }

  public void EditShortcut()
  {
    if (this.SelectedRow < 0)
      return;

    if (!(this.SelectedRow < this.DataStore.Count()))
      return;

    var selected = this.SelectedItem as MacroPair;
    if (selected == null)
      return;

    this.ScrollToRow(this.SelectedRow);

    if (!EditMacroAndShortcut(selected, ShortcutDialog.EditMode.EditExisting))
    {
    }
  }

  public void DeleteShortcut()
  {
    // Remove it from the list ...
    var items = DataStore as ObservableCollection<MacroPair>;
    if (items == null)
      return;

    // Deletion would change the index, we must save it first
    var selectedIndex = this.SelectedRow;
    if (selectedIndex < 0)
      return;

    if (selectedIndex > items.Count)
      return;

    items.RemoveAt(selectedIndex);

    // Select the above entry if we can, because it feels better
    var adjustedIndex = selectedIndex - 1;
    // After removing row i, row i-1 is selected; deleting the first row selects the new first row
    // at index 0.
    if (adjustedIndex < 0)
      adjustedIndex = 0;

    this.SelectedRow = adjustedIndex;

    Modified = true;
  }

  public void UseDefaults()
  {
    UnsafeNativeMethods.CRhinoAppShortcutKeys_SetToDefaults();

    RefreshList(force: true);
  }

  public void RefreshList(bool force = false)
  {
    var items = DataStore as ObservableCollection<MacroPair>;
    if (items == null)
      return;

    // Without force, an already populated list is kept, so only the first fill or an explicit
    // refresh re-reads the settings.
    if (items.Count > 0 && !force)
      return;

    items.Clear();

    var shortcuts = ShortcutKeySettings.GetShortcuts();
    var pairs = new List<MacroPair>(shortcuts.Length);

    foreach (var shortcut in shortcuts)
    {
      // Entries with neither a key nor a modifier, and entries with an empty macro, are left out
      // of the grid.
      if (shortcut.Key == KeyboardKey.None && shortcut.Modifier == ModifierKey.None)
      {
        continue;
      }

      if (string.IsNullOrEmpty(shortcut.Macro))
      {
        continue;
      }

      pairs.Add(new MacroPair(shortcut, this));
    }

    var sorted = from sc in pairs
                 orderby sc.KeysAsString
                 select sc;

    foreach (var item in sorted)
      items.Add(item);

    // Freshly loaded rows count as unmodified; setting false clears only this grid's flag, not the
    // host's.
    this.Modified = false;
  }

  public bool Modified
  {
    get => _modified;
    set
    {
      _modified = value;
      if (value)
        _host.Modified = true;
    }
  }

  /// <summary>
  /// Converts rows in their displayed order, so a sort applied by a header click carries into the
  /// returned list.
  /// </summary>
  public List<Rhino.ApplicationSettings.KeyboardShortcut> CurrentShortcutList() => this.DataStore.OfType<MacroPair>().Select(smp => smp.ToKeyboardShortcut()).ToList();
}
