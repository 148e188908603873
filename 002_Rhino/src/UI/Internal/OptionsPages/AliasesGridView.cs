/*
 * Shows the application's command aliases in an editable three-column grid of alias, macro and an
 * instant checkmark, each row an AliasGridItem bound to the view model's AliasCollection. Rows are
 * loaded from CommandAliasList, and edits are checked for case-insensitive duplicate alias names
 * and reverted when one is found. Header clicks re-sort by building a new collection and rebinding
 * DataStore, with the sort direction kept in persistent settings. Clicking or pressing Space on
 * the instant column inverts the flag across the selected rows. Shift+clicking its header steps
 * through a set-all, invert-all, restore cycle. A true Modified is always passed on to the hosting
 * options page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Eto.Drawing;
using Eto.Forms;

using Rhino;
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;

namespace Rhino.UI.Internal.OptionsPages
{
  class AliasesGridView : GridView
  {
    private OptionsPageHost Host
    {
      get;
    }

    /// <summary>
    /// Value the alias is reverted to when an edit creates a duplicate; it is replaced each time an
    /// alias cell starts editing.
    /// </summary>
    string m_previous_alias = Localization.LocalizeString("NewAlias", 3714);
    readonly AliasViewModel m_view_model;

    public AliasesGridView(OptionsPageHost host, AliasViewModel vm)
    {
      this.Host = host;

      ShowHeader = true;
      GridLines = GridLines.Both;
      AllowColumnReordering = false;
      AllowMultipleSelection = true;

      // Ensure minimum row height to match column header height, includes padding.
      RowHeight = Math.Max(20, (int)Math.Ceiling(Resources.EtoFonts.NormalFont.MeasureString("Awjqt").Height) + 4);

      DataContext = m_view_model = vm;
      Size = new Size(100, 100);
      if (HostUtils.RunningOnOSX)
        Height = 500;
      var header_tooltip = $"{Localization.LocalizeString("Shift + Left click to toggle selection states", 3721)}";

      Columns.Add(new GridColumn
      {
        HeaderText = Localization.LocalizeString("Alias", 3715),
        HeaderToolTip = Localization.LocalizeString("Sort by alias", 3716),
        DataCell = new TextBoxCell(nameof(AliasGridItem.Alias)),
        Editable = true,
        Sortable = true,
        AutoSize = true,
        Width = 160
      });
      Columns.Add(new GridColumn
      {
        HeaderText = Localization.LocalizeString("Command macro", 3717),
        HeaderToolTip = Localization.LocalizeString("Sort by command macro", 3718),
        DataCell = new TextBoxCell(nameof(AliasGridItem.Macro)),
        Editable = true,
        Sortable = true,
        Expand = true,
      });
      
      var instantColumnLabel = Localization.LocalizeString("Instant +/-", 3719);
      if (HostUtils.RunningOnWindows)
      {
        // Two trailing spaces are appended to the header text on Windows only.
        instantColumnLabel = instantColumnLabel.PadRight(instantColumnLabel.Length + 2);
      }
      var instantColumnHeaderTooltipMain = Localization.LocalizeString("Sort by Instant", 3720);
      var instantColumnHeaderTooltip = $"{instantColumnHeaderTooltipMain}\n{header_tooltip}";
      Columns.Add(new GridColumn
      {
        HeaderText = instantColumnLabel,
        HeaderToolTip = instantColumnHeaderTooltip,
        DataCell = new ImageViewCell(nameof(AliasGridItem.CheckIcon)),
        Editable = true,
        Sortable = true,
        Expand = false,
        AutoSize = true,
      });

      // Register specialized mouse click event handler
      MouseUp += (_, args) =>
      {
        // We have a right click and no cell, so always show the control option
        if ((args.Buttons & MouseButtons.Alternate) != 0)
        {
          // A right click outside any data row shows the context menu and stops here; every other
          // click falls through to the instant-column handling.
          var cell = GetCellAt(args.Location);
          if (cell == null || cell.RowIndex < 0)
          {
            if (ContextMenu != null)
            {
              ContextMenu.Show(this);
              args.Handled = true;
              return;
            }
          }
        }
        PerformMouseClickArgs(args);
      };

      // Allow keyboard modification of the instant toggle, can use space to toggle current state
      // should obey +/- toggle logic
      KeyUp += (sender, args) =>
      {
        // Space only toggles when the last cell edited or entered was in the instant column, as
        // tracked by the edit handlers.
        if (m_active_column != 2)
          return;

        // Take over for the space event
        if (args.Key != Keys.Space)
          return;

        // No selection, leave
        if (SelectedRow < 0)
          return;

        ModifyCheckStates(SelectedRow);
      };
      ColumnHeaderClick += AliasesGridView_ColumnHeaderClick;

      CellEditing += AliasesGridView_CellEditing;
      CellEdited += AliasesGridView_CellEdited;
      KeyDown += AliasesGridView_KeyDown;
      MouseDoubleClick += AliasesGridView_MouseDoubleClick;

      // Direction codes are 0 for ascending and 1 for descending. A stored 1 makes the next header
      // click sort ascending, so each click flips the order.
      PersistentSettings.RhinoAppSettings.SetInteger("AliasesByAlias", 0);  // Default Alias column

      PersistentSettings.RhinoAppSettings.SetInteger("AliasesByMacro", 1); // Default Macro column
      // The stored value is read back as the direction of the next Instant sort, so false makes
      // the first click put instant aliases first.
      PersistentSettings.RhinoAppSettings.SetBool("AliasesInstantAsc", false);

      RefreshList();
      DataStore = vm.AliasCollection;
    }

    void AliasesGridView_KeyDown(object sender, KeyEventArgs e)
    {
      // While a text cell is in edit mode, Delete belongs to the text box and must not remove
      // rows.
      if (e.Key == Keys.Delete && !isCellEditing)
      {
        DeleteAlias();
        e.Handled = true;
      }
    }

    void AliasesGridView_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      var cell = GetCellAt(e.Location);
      // A double click on empty space below the rows creates a new alias.
      if (cell == null || cell.RowIndex < 0)
      {
        AddNewAlias();
        e.Handled = true;
      }
    }

 

    void AliasesGridView_CellEdited(object sender, GridViewCellEventArgs e)
    {
      isCellEditing = false;
      // Records the column so the Space handler knows whether the instant column was active.
      m_active_column = e.Column;

      // Check to make sure the alias is unique
      var item = e.Item;
      var alias = item as AliasGridItem;
      if (alias == null)
        return;

      // The comparison ignores case, so "Ln" and "LN" count as duplicates of each other.
      var duplicates = m_view_model.AliasCollection.Where(c => c != alias && c.Alias.Equals(alias.Alias, StringComparison.InvariantCultureIgnoreCase)).ToList();
      if (duplicates.Any())
      {
        // This is a dup, so change it to the previous value, and edit the second match
        m_view_model.AliasCollection[e.Row].Alias = m_previous_alias;
        DataStore = m_view_model.AliasCollection;
        var target = duplicates.First();
        var tidx = m_view_model.AliasCollection.IndexOf(target);
        BeginEdit(tidx, 0);
      }
    }

    void AliasesGridView_CellEditing(object sender, GridViewCellEventArgs e)
    {
      // While a cell is being edited, the Delete key must not
      // delete the item from the collection.
      isCellEditing = true;
      m_active_column = e.Column;

      // Only the alias column needs its old value remembered for the duplicate check.
      if (e.Column != 0)
        return;

      if (m_view_model == null)
        return;

      var setting = e.Item as AliasGridItem;
      if (setting == null)
        return;

      m_previous_alias = setting.Alias;
    }

    public void RefreshList()
    {
      if (m_view_model == null)
        return;

      // Clears the filter first so the rebuilt list and its sort cover every alias.
      m_view_model.FilterText = string.Empty;
      m_view_model.AliasCollection.Clear();
      var count = CommandAliasList.Count;
      for (var i = 0; i < count; i++)
      {
        var alias = CommandAliasList.GetAlias(i);
        // Null entries from the native list are skipped rather than shown as empty rows.
        if (alias == null)
          continue;

        m_view_model.AliasCollection.Add(new AliasGridItem(alias, this));
      }

      SortByAlias(true);
      // Loading new items means any toggle cycle in progress no longer applies, so it is reset and
      // each row's Instant is snapshotted.
      ResetInstantToggleState();
    }

    public void AddNewAlias()
    {
      if (m_view_model == null)
        return;

      // Ensure the list is not filtered
      m_view_model.FilterText = string.Empty;

      var item = new AliasGridItem(new CommandAlias(Localization.LocalizeString("NewAlias", 3722), "", false), this);
      // Lets a later single toggle of this row reset the header toggle cycle.
      item.InstantChanged += Alias_InstantChanged;

      m_view_model.AliasCollection.Add(item);
      Modified = true;

      // Causes a double click which puts the cell into edit mode
      // Hack is to give the click to process then set selected and focus

      var row = m_view_model.AliasCollection.Count - 1;
      // The selection and edit are deferred so the pending double click finishes processing first.
      // The row index is checked again in case the collection changed before the callback runs.
      Application.Instance.AsyncInvoke(() =>
      {
        if (IsDisposed)
          return;

        if (row < 0 || row >= m_view_model.AliasCollection.Count)
          return;

        this.Focus();

        // Clear the selected items
        this.UnselectAll();

        SelectRow(row);
        ScrollToRow(row);
        BeginEdit(row, 0);
      });

    }

    public void DeleteAlias()
    {
      if (m_view_model == null)
        return;

      // Iterates a copy because removing rows changes SelectedItems.
      foreach (var item in SelectedItems.ToList())
      {
        var setting = item as AliasGridItem;
        if (setting != null)
        {
          setting.InstantChanged -= Alias_InstantChanged;
          var idx = m_view_model.AliasCollection.IndexOf(setting);
          // IndexOf returns -1 for an item not in the collection, and ElementAtOrDefault then
          // gives null, so such items are skipped.
          if (m_view_model.AliasCollection.ElementAtOrDefault(idx) != null)
          {
            m_view_model.AliasCollection.Remove(setting);

            Modified = true;
          }
        }
      }
      // Row removal changes the uniform and majority state, so the toggle cycle restarts with a
      // fresh snapshot.
      ResetInstantToggleState();
    }

    /// <summary>
    /// Matches a leading run of non-alphanumeric characters, so "_Line" and "!Line" both sort as
    /// "Line".
    /// </summary>
    static readonly Regex RegexFilter = new Regex(@"^[^a-zA-Z0-9]+", RegexOptions.Compiled);
    void AliasesGridView_ColumnHeaderClick(object sender, GridColumnEventArgs e)
    {
      SortAliases(e);
    }

    void SortAliases(GridColumnEventArgs e)
    {
      if (e.Column.DisplayIndex == 0)
      {
        // this alias column always gets activated last so it takes precedence,
        // this has the peculiar effect that the last click is the top level sorter (Alias)
        PersistentSettings.RhinoAppSettings.SetInteger("AliasesByMacro", 0);
        var line = PersistentSettings.RhinoAppSettings.GetInteger("AliasesByAlias", 1);
        SortByAlias(line == 1);
      }
      else if (e.Column.DisplayIndex == 1)
      {
        // Clicking the macro header sets the alias direction to 1, so the next alias click sorts
        // ascending.
        PersistentSettings.RhinoAppSettings.SetInteger("AliasesByAlias", 1);
        var line = PersistentSettings.RhinoAppSettings.GetInteger("AliasesByMacro", 0);
        SortByMacro(line == 1);
      }
      else if (e.Column.DisplayIndex == 2)
      {
        // The same header either sorts, or with Shift held steps the bulk toggle cycle instead.
        var shift = (Keyboard.Modifiers & Keys.Shift) != 0;
        if (shift)
        {
          ToggleInstantColumn();
        }
        else
        {
          SortByInstant();
        }
      }
    }

    /// <summary>
    /// Sort by alias, ascending or descending.
    /// </summary>
    void SortByAlias(bool ascending)
    {
      if (ascending)
      {
        // A new collection is built and rebound rather than reordered in place; the row objects
        // stay the same.
        m_view_model.AliasCollection = new FilterCollection<AliasGridItem>(m_view_model.AliasCollection.OrderBy(c => c.Alias));
        PersistentSettings.RhinoAppSettings.SetInteger("AliasesByAlias", 0);
      }
      else
      {
        m_view_model.AliasCollection = new FilterCollection<AliasGridItem>(m_view_model.AliasCollection.OrderByDescending(c => c.Alias));
        PersistentSettings.RhinoAppSettings.SetInteger("AliasesByAlias", 1);
      }

      DataStore = m_view_model.AliasCollection;
    }

    void SortByMacro(bool ascending)
    {
      // Remove non-alphanumerics at the start of Macro sorting to avoid
      // commands being listed in weird orders
      Func<string, string> sort_key = macro => RegexFilter.Replace(macro, "");

      if (ascending)
      {
        m_view_model.AliasCollection = new FilterCollection<AliasGridItem>(m_view_model.AliasCollection.OrderBy(c => sort_key(c.Macro)));
        PersistentSettings.RhinoAppSettings.SetInteger("AliasesByMacro", 0);
      }
      else
      {
        m_view_model.AliasCollection = new FilterCollection<AliasGridItem>(m_view_model.AliasCollection.OrderByDescending(c => sort_key(c.Macro)));
        PersistentSettings.RhinoAppSettings.SetInteger("AliasesByMacro", 1);
      }

      DataStore = m_view_model.AliasCollection;
    }

    /// <summary>
    /// The direction flips on each call: a stored false sorts true first and writes true, so the
    /// next call puts false first.
    /// </summary>
    void SortByInstant()
    {
      // Default true, but false will be written out in this first call (useful for initialization)
      var toggled = PersistentSettings.RhinoAppSettings.GetBool("AliasesInstantAsc", true);

      m_view_model.AliasCollection = toggled
        ? new FilterCollection<AliasGridItem>(m_view_model.AliasCollection.OrderBy(c => c.Instant))
        : new FilterCollection<AliasGridItem>(m_view_model.AliasCollection.OrderByDescending(c => c.Instant));

      PersistentSettings.RhinoAppSettings.SetBool("AliasesInstantAsc", !toggled);
      DataStore = m_view_model.AliasCollection;
    }

    bool m_modified;
    /// <summary>
    /// Only true is passed to the host page, so clearing this flag never clears the page's own
    /// modified state.
    /// </summary>
    public bool Modified
    {
      get { return m_modified; }
      set
      {
        m_modified = value;
        if (value)
          ((StackedDialogPage)Host).Modified = true;
      }
    }
    private bool isCellEditing;
    /// <summary>
    /// Column of the most recent cell edit; 2 is the instant column.
    /// </summary>
    private int m_active_column;

    void PerformMouseClickArgs(MouseEventArgs args)
    {
      try
      {
        // Check it is not a cell to be edited
        if ((args.Buttons & MouseButtons.Primary) == 0)
          return;

        // Check we have a valid cell location (it is a miss)
        var cell = GetCellAt(args.Location);
        // Only primary clicks that land in the instant column reach the toggle; a miss leaves cell
        // null and returns here.
        if (cell?.Column?.DisplayIndex != 2)
          return;

        // We have a left click on the check-speed cell icon location:
        if (cell.RowIndex == -1)
          return;

        // Any exception here is reported through the host rather than escaping the mouse handler.
        ModifyCheckStates(cell.RowIndex);
      }
      catch (Exception ex)
      {
        Rhino.Runtime.HostUtils.ExceptionReport(ex);
      }
    }

    void ModifyCheckStates(int selectedRow)
    {
      try
      {
        // Pretention that we select the dude, even though unselected before the user modified
        if (!SelectedRows.Contains(selectedRow))
        {
          this.SelectRow(selectedRow);
        }

        // No selection, leave
        if (!SelectedRows.Any())
          return;

        // Gets the current command
        var current = m_view_model.AliasCollection.ElementAtOrDefault(selectedRow);
        if (current == null) return;

        // Check if its instant, and invert it
        bool? current_setting = current.Instant;
        // The new value comes from the clicked row and is applied to every selected row. Clicking
        // a true row with two false rows selected sets all three to false.
        bool? new_value = !current_setting;

        // Suppresses each item's InstantChanged so the snapshot is not rebuilt once per row.
        m_is_batch_updating = true;
        foreach (var row in SelectedRows.ToList())
        {
          var item = m_view_model.AliasCollection[row];
          item.InstantDefaultToggleState = current_setting = new_value;
          item.Instant = current_setting;
        }
        m_is_batch_updating = false;

        // After a per-row change the header cycle restarts, with the new values as the snapshot to
        // restore.
        ResetInstantToggleState();

        if (IsEditing) CommitEdit();

        // Once no edit is pending, only the selected rows are reloaded so their icons repaint.
        if (!IsEditing)
        {
          Application.Instance.Invoke(() => { ReloadData(SelectedRows); });
        }

      }
      catch (Exception exception)
      {
        HostUtils.ExceptionReport(exception);
      }
    }

    public void UseDefaults()
    {
      if (m_view_model != null)
      {
        m_view_model.FilterText = string.Empty;
        // The filter input delay is set to 300 before the aliases are reset natively and reloaded.
        m_view_model.DelayInputValue = 300;
      }

      UnsafeNativeMethods.CRhinoAppAliasList_SetToDefaults();
      RefreshList();
    }
    public void OnImport(IEnumerable<CommandAlias> aliases)
    {
      if (m_view_model == null)
        return;

      // Ensure the list is not filtered
      m_view_model.FilterText = string.Empty;

      // Index existing aliases by case-insensitive name for fast lookups.
      var existing_lookup = new Dictionary<string, AliasGridItem>(StringComparer.OrdinalIgnoreCase);
      foreach (var existing in m_view_model.AliasCollection)
      {
        if (existing == null || string.IsNullOrEmpty(existing.Alias))
          continue;

        // When the grid already holds case-insensitive duplicates, the first one is kept as the
        // match.
        if (!existing_lookup.ContainsKey(existing.Alias))
        {
          // If duplicates already exist, keep the first one found.
          existing_lookup.Add(existing.Alias, existing);
        }
      }

      foreach (var alias in aliases)
      {
        // A matching name updates macro and instant in place; these setters mark the page modified
        // only when a value actually differs.
        if (existing_lookup.TryGetValue(alias.Alias, out var item) && item != null)
        {
          item.Macro = alias.Macro;
          item.Instant = alias.Instant;
        }
        else
        {
          // Unmatched aliases are added as new rows wrapping the imported object.
          m_view_model.AliasCollection.Add(new AliasGridItem(alias, this));
          Modified = true;
        }
      }

      ResetInstantToggleState();
      Modified = true;
    }

    /// <summary>
    /// Step of the Shift+click cycle on the instant header: 0 starts a cycle, 1 inverts the first
    /// setting, 2 restores the snapshot.
    /// </summary>
    int m_instant_toggle_state = 0;
    /// <summary>
    /// Value applied at step 0; step 1 applies its opposite.
    /// </summary>
    bool m_majority_value = false;
    /// <summary>
    /// A uniform start skips step 2, because inverting twice already returns to the original
    /// values.
    /// </summary>
    bool m_is_uniform = false;
    bool m_uniform_value = false;
    /// <summary>
    /// Read by each AliasGridItem to hold back InstantChanged while many rows change together.
    /// </summary>
    bool m_is_batch_updating = false;

    public bool IsBatchUpdating => m_is_batch_updating;

    /// <summary>
    /// A single row's change invalidates the bulk cycle, so it restarts from the new values.
    /// </summary>
    void Alias_InstantChanged(object sender, EventArgs e)
    {
      ResetInstantToggleState();
    }

    void ResetInstantToggleState()
    {
      m_instant_toggle_state = 0;
      m_majority_value = false;
      m_is_uniform = false;
      m_uniform_value = false;

      SyncInstantStates();
    }

    /// <summary>
    /// The snapshot taken here is what step 2 of the toggle cycle restores.
    /// </summary>
    void SyncInstantStates()
    {
      foreach (var alias in m_view_model.AliasCollection)
      {
        alias.InstantDefaultToggleState = alias.Instant;
      }
    }

    bool AreAllInstantValuesUniform(out bool uniformValue)
    {
      uniformValue = false;
      // An empty or missing list counts as uniform false, so step 0 then sets the (empty) list to
      // true.
      if (m_view_model == null || m_view_model.AliasCollection.Count == 0)
        return true;

      // Null is read as false throughout, matching how the rows store it.
      var firstValue = m_view_model.AliasCollection[0].Instant.GetValueOrDefault();

      foreach (var alias in m_view_model.AliasCollection)
      {
        if (alias.Instant.GetValueOrDefault() != firstValue)
        {
          uniformValue = false;
          return false;
        }
      }

      uniformValue = firstValue;
      return true;
    }

    bool DetermineMajorityInstantValue()
    {
      var trueCount = m_view_model.AliasCollection.Count(alias => alias.Instant.GetValueOrDefault());
      var falseCount = m_view_model.AliasCollection.Count - trueCount;

      // Ties go to true: two instant and two non-instant aliases give true.
      return trueCount >= falseCount;
    }

    void SetAllInstantValues(bool value)
    {
      foreach (var alias in m_view_model.AliasCollection)
      {
        alias.Instant = value;
      }
    }

    void RestoreOriginalInstantValues()
    {
      if (m_view_model.AliasCollection == null)
        return;

      foreach (var alias in m_view_model.AliasCollection)
      {
        // Restores each row from the snapshot; the batch flag keeps this from re-snapshotting.
        alias.Instant = alias.InstantDefaultToggleState;
      }
    }

    void ToggleInstantColumn()
    {
      if (m_view_model == null)
        return;

      // The flag must cover every step so per-item InstantChanged never resets the cycle or
      // snapshot mid-way.
      m_is_batch_updating = true;
      switch (m_instant_toggle_state)
      {
        case 0:
          // An all-false list becomes all true at step 0, returns to all false at step 1, and the
          // cycle ends.
          m_is_uniform = AreAllInstantValuesUniform(out m_uniform_value);
          if (m_is_uniform)
          {
            m_majority_value = !m_uniform_value;
            SetAllInstantValues(m_majority_value);
          }
          else
          {
            // A mixed list such as two true and one false becomes all true, then all false, then
            // the original two true and one false at step 2.
            m_majority_value = DetermineMajorityInstantValue();
            SetAllInstantValues(m_majority_value);
          }

          m_instant_toggle_state = 1;
          break;

        case 1:
          SetAllInstantValues(!m_majority_value);
          m_instant_toggle_state = m_is_uniform ? 0 : 2;
          break;

        case 2:
          RestoreOriginalInstantValues();
          m_instant_toggle_state = 0;
          break;
      }
      m_is_batch_updating = false;

      // On macOS the grid is unbound first to force a repaint; elsewhere rebinding the same
      // collection is enough.
      if (HostUtils.RunningOnOSX)
      {
        // Force repaint
        DataStore = null;
      }
      DataStore = m_view_model.AliasCollection;
      DataContext = m_view_model;
    }

    public List<CommandAlias> CurrentAliasList()
    {
      var list = new List<CommandAlias>();
      if (m_view_model == null)
        return list;

      // Reads the unfiltered collection so aliases hidden by a filter are still returned, ordered
      // by alias.
      foreach (var alias in m_view_model.AliasCollectionUnfiltered().OrderBy(c => c.Alias))
      {
        // Each entry is a new CommandAlias built from the row's current values, with a null
        // Instant treated as false.
        list.Add(new CommandAlias(alias.Alias, alias.Macro, alias.Instant == true));
      }

      return list;
    }
  }
}
