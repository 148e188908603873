/*
 * Edits Rhino's keyboard shortcuts: a grid holds one MacroPair row per shortcut, each pairing
 * captured keys with a command macro, loaded from ShortcutKeySettings and sorted by key text.
 * Opening a shortcut starts a modal ShortcutDialog. Its panel works on a copy of the row, and a
 * KeyDrawable captures key-down and key-up events into that copy's KeyState list and draws them as
 * keycaps. On every repaint, KeyValidation checks the captured keys against the other rows and
 * sets the colours and the status message. The dialog closes with a MacroResult (Add, Edit or
 * Update), which the grid applies to its ObservableCollection before flagging the host page
 * modified and calling OnApply.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.OptionsPages;

internal class KeyboardShorcutsOptionsPage
{

  /// <summary>
  /// Outcome of validating a captured key combination. The panel picks its status message from it,
  /// and GetValidationColor maps Empty, Valid and Invalid to their own colours and every other
  /// value to orange.
  /// </summary>
  private enum KeyCombinationValidity
  {
    Unknown,
    Valid,
    Duplicate,
    Invalid,
    Empty,
    /// <summary>
    /// One KeyPress entry holds more than one key. This happens when keys were already held as
    /// capture began: with nothing marked pressed, a Control|A event is stored as a single entry.
    /// </summary>
    PrePressedKeys,
    Reserved,
    ModifierRequired,
    KeysRequired
  }

  private static class KeyValidation
  {
    /// <summary>
    /// Formats each entry with a "::" separator and drops "::None". If a separator is still left,
    /// that one entry combines several keys or modifiers.
    /// </summary>
    private static bool KeyHasMultipleFlags(List<KeyPress> keyState)
    {
      foreach (var press in keyState)
      {
        string keypress = press.Key.ToShortcutString("::").Replace("::None", "");
        if (keypress.Contains("::")) { return true; }
      }

      return false;
    }
    /// <summary>
    /// The checks run in a fixed order and the first match wins: null or no keys, Tab, pre-pressed
    /// keys, duplicates, then RhinoCommon acceptance. The reason for a rejection is only worked out
    /// when the combo is not acceptable. duplicateMacros collects the macro text of every other
    /// pair whose combined keys equal this one, and is empty otherwise.
    /// </summary>
    public static KeyCombinationValidity ValidateKeyCombination(MacroPair macroPair, IEnumerable<MacroPair> existingMacros, out List<string> duplicateMacros)
    {
      duplicateMacros = new List<string>();
      if (macroPair == null) { return KeyCombinationValidity.Empty; }
      Keys targetKeys = macroPair.GetKeys();
      //invalid/macro editing TabKey
      if (targetKeys == Keys.Tab) { return KeyCombinationValidity.Invalid; }
      if (targetKeys == Keys.None) { return KeyCombinationValidity.Empty; }
      if (KeyHasMultipleFlags(macroPair.KeyState)) { return KeyCombinationValidity.PrePressedKeys; }

      // Compares combined key bits, so key order and pressed state do not matter. For example,
      // Control+S matches any row whose keys combine to Control|S.
      foreach (KeyboardShorcutsOptionsPage.MacroPair otherMacro in existingMacros)
      {
        if (otherMacro.GetKeys() == targetKeys)
        {
          duplicateMacros.Add(otherMacro.Macro);
        }
      }

      if (duplicateMacros.Count > 0) { return KeyCombinationValidity.Duplicate; }

      if (macroPair.IsValidShortcut())
      {
        return KeyCombinationValidity.Valid;
      }
      else
      {
        // Splits the combination into modifier bits and key bits, so each rule can test the two
        // parts on its own.
        var modifier = targetKeys & Keys.ModifierMask;
        var nonModifier = targetKeys & Keys.KeyMask;

        if (modifier == Keys.None && nonModifier >= Keys.None)
        {
          return KeyCombinationValidity.KeysRequired;
        }
        // A plain letter or digit, alone or with Shift only, is reported as needing another
        // modifier. For example, Shift+A gives ModifierRequired.
        if (modifier == Keys.None || modifier == Keys.Shift)
        {
          bool isLetter = nonModifier >= Keys.A && nonModifier <= Keys.Z;
          bool isDigit = nonModifier >= Keys.D0 && nonModifier <= Keys.D9;

          if (isLetter || isDigit)
          {
            return KeyCombinationValidity.ModifierRequired;
          }
        }

        // On macOS, Alt (Option) with E, I, N, R or U is reported as reserved by the operating
        // system.
        if (HostUtils.RunningOnOSX && (modifier == Keys.Alt))
        {
          var isReserved = nonModifier switch
          {
            Keys.E => true,
            Keys.I => true,
            Keys.N => true,
            Keys.R => true,
            Keys.U => true,
            _ => false
          };
          if (isReserved) { return KeyCombinationValidity.Reserved; }
        }

        if (!macroPair.IsValidShortcut())
        {
          return KeyCombinationValidity.Invalid;
        }
        else
        {
          return KeyCombinationValidity.Valid;
        }
      }
    }

    /// <summary>
    /// Valid text is white in dark mode and black otherwise, both at alpha 216. Eto's FromArgb
    /// takes the red, green and blue values first and alpha last.
    /// </summary>
    public static Color GetValidationColor(KeyCombinationValidity validity)
    {
      return validity switch
      {
        KeyCombinationValidity.Empty => SystemColors.DisabledText,
        KeyCombinationValidity.Valid => HostUtils.RunningInDarkMode ? Color.FromArgb(255, 255, 255, 216) : Color.FromArgb(0, 0, 0, 216),
        KeyCombinationValidity.Invalid => Colors.OrangeRed,
        _ => Colors.Orange
      };
    }

    /// <summary>
    /// The macro counts as empty when it is nothing but spaces. Any other text is Valid.
    /// </summary>
    public static KeyCombinationValidity ValidateMacro(string macro)
    {
      if (string.IsNullOrEmpty(macro.Replace(oldValue: " ", newValue: "")))
      {
        return KeyCombinationValidity.Empty;
      }
      else
      {
        return KeyCombinationValidity.Valid;
      }
    }

  }
  /// <summary>
  /// One grid row: a macro string plus an ordered list of KeyPress entries. Each entry holds a key
  /// or modifier and whether it is currently held down in the capture control.
  /// </summary>
  internal sealed record MacroPair : IEquatable<MacroPair>, IComparable
  {
    public string Macro { get; set; }
    public bool Pressed { get; set; }
    /// <summary>
    /// Text shown in the Shortcut column and used for sorting. The combined keys are joined with "
    /// + ", the trailing None is dropped, and the tab glyph is spelled out as Tab.
    /// </summary>
    public string KeysAsString => RemoveTab(GetKeys().ToShortcutString(separator: " + ").Replace(oldValue: " + None", newValue: ""));
    public static string RemoveTab(string keyString)
    {
      return keyString.Replace(oldValue: "⇥", newValue: "Tab");
    }

    /// <summary>
    /// ORs all entries into one Keys value. An empty KeyState gives Keys.None.
    /// </summary>
    public Keys GetKeys()
    {
      Keys keys = Keys.None;
      foreach (KeyPress keyState in KeyState)
      {
        keys |= keyState.Key;
      }
      return keys;
    }

    /// <summary>
    /// Treats the placeholder prompt, compared case-insensitively, the same as blank text.
    /// </summary>
    public bool MacroIsEmpty()
    {
      return string.IsNullOrWhiteSpace(Macro) || string.Equals(Macro, NoMacroMessage, StringComparison.OrdinalIgnoreCase);
    }

    public static string NoMacroMessage = "(Please enter a new Macro)";
    public List<KeyPress> KeyState { get; } = new List<KeyPress>();

    /// <summary>
    /// Splits mods into one unpressed entry per enum value lying in the modifier range whose bits
    /// are all set in mods. The key follows as the last entry, with the given pressed state. For
    /// example, Control|Shift plus S gives separate Shift and Control entries followed by S.
    /// </summary>
    public MacroPair(Keys mods, Keys key, string macro = "", bool pressed = false)
    {
      if (mods != Keys.None)
      {
        var mask = mods & Keys.ModifierMask;
        foreach (var value in (Keys[])Enum.GetValues(typeof(Keys)))
        {
          if ((value & Keys.ModifierMask) != Keys.None && mask.HasFlag(value))
          {
            KeyState.Add(new KeyPress(value, false));
          }
        }
      }

      if (key != Keys.None) { KeyState.Add(new KeyPress(key, pressed)); }
      Macro = macro;
      Pressed = pressed;
    }

    /// <summary>
    /// Copies the entries into a new list, so keys captured on the copy leave the source pair's
    /// KeyState untouched.
    /// </summary>
    public MacroPair(MacroPair pair)
    {
      KeyState = new List<KeyPress>(pair.KeyState);
      Macro = pair.Macro;
      Pressed = pair.Pressed;
    }

    //special conversion constructor
    public MacroPair(KeyboardShortcut shortcut) :
      this(shortcut.Modifier.EtoKeyFromRhinoCommonModifier(),
          shortcut.Key.EtoKeyFromRhinoCommonKey(),
          shortcut.Macro)
    {
    }

    /// <summary>
    /// Entries with modifier bits are ORed into mods. For entries without them, the last one seen
    /// becomes key. It returns false only when there are no entries, and then both outputs stay
    /// None.
    /// </summary>
    private bool TryGetKeyAndModifier(out Keys key, out Keys mods)
    {
      key = Keys.None;
      mods = Keys.None;

      if (KeyState.Count == 0) { return false; }

      foreach (var connector in KeyState)
      {
        if ((connector.Key & Keys.ModifierMask) != Keys.None)
        {
          mods |= connector.Key;
        }
        else
        {
          key = connector.Key;
        }
      }

      return true;
    }

    /// <summary>
    /// The result of TryGetKeyAndModifier is ignored, so an empty pair converts to a shortcut with
    /// no key and no modifier.
    /// </summary>
    internal KeyboardShortcut ToKeyboardShortcut()
    {
      TryGetKeyAndModifier(out Keys key, out Keys mods);

      return new KeyboardShortcut()
      {
        Key = key.RhinoCommonKeyFromEtoKey(),
        Modifier = mods.RhinoCommonModifierKeyFromEtoKey(),
        Macro = Macro
      };
    }

    /// <summary>
    /// Acceptance is decided entirely by ShortcutKeySettings.IsAcceptableKeyCombo on the converted
    /// key and modifier.
    /// </summary>
    public bool IsValidShortcut()
    {
      var shortcut = ToKeyboardShortcut();
      return Rhino.ApplicationSettings.ShortcutKeySettings.IsAcceptableKeyCombo(shortcut.Key, shortcut.Modifier);
    }

    /// <summary>
    /// Two pairs are equal when their macro text matches ignoring case and their entries hold the
    /// same keys in the same order; pressed state is ignored. List.Contains and Enumerable.Except
    /// in the grid rely on this.
    /// </summary>
    public bool Equals(MacroPair other)
    {
      if (other is not MacroPair pair) { return false; }

      if (!string.Equals(Macro, pair.Macro,
        StringComparison.OrdinalIgnoreCase))
      { return false; }
      if (KeyState?.Count != pair.KeyState?.Count) { return false; }
      if (KeyState == null) { return false; }

      for (var i = 0; i < KeyState.Count; i++)
      {
        if (KeyState[i].Key != pair.KeyState[i].Key)
        {
          return false;
        }
      }

      return true;
    }

    public override string ToString()
    {
      return KeysAsString + " : " + Macro;
    }

    /// <summary>
    /// Mixes the macro text's hash with the combined key bits.
    /// </summary>
    public override int GetHashCode()
    {
      return Macro.GetHashCode() ^ (int)GetKeys();
    }

    /// <summary>
    /// Orders pairs by their key text alone. Anything that is not a MacroPair sorts before this
    /// one.
    /// </summary>
    public int CompareTo(object obj)
    {
      if (obj is not MacroPair other) { return -1; }
      return KeysAsString.CompareTo(other.KeysAsString);
    }
  }

  internal enum EditMode { Add, Edit }

  internal enum RequestedAction
  {
    Cancel,
    Edit,
    Failure,
    Update,
    Add
  }

  /// <summary>
  /// What the dialog hands back to the grid: the captured pair, and what the grid should do with
  /// it.
  /// </summary>
  internal record struct MacroResult(MacroPair? Macro, RequestedAction Action);

  /// <summary>
  /// Modal editor for one shortcut. The panel inside owns a copy of the pair, and the dialog reads
  /// that copy back when a button closes it.
  /// </summary>
  internal class ShortcutDialog : TabPanelModalDialog<MacroResult>
  {

    /// <summary>
    /// Null until Content is a TactileShortcutDialogPanel. The base constructor sets it from the
    /// panel passed in.
    /// </summary>
    private TactileShortcutDialogPanel? Panel
    {
      get { return Content as TactileShortcutDialogPanel; }
    }
    private KeyboardShortcutsGridViewNew ParentControl { get; }

    private EditMode Mode { get; }

    private Button EditButton { get; set; }

    //Sets the layout for this dialog
    internal ShortcutDialog(KeyboardShortcutsGridViewNew parent,
      MacroPair macroPair, IEnumerable<MacroPair> otherMacros, EditMode mode = EditMode.Add)
      : base(Localization.LocalizeString("Shortcut Editor", 2004), false, new Size(400, 120),
              new TactileShortcutDialogPanel(macroPair, otherMacros))
    {
      Mode = mode;
      ParentControl = parent;
      ShowHelpButton = false;

      InitLayout();
      InitBindings(otherMacros);

      Menu = new MenuBar() { IncludeSystemItems = MenuBarSystemItems.None };

      // Hands focus back to the key capture control, so keystrokes keep going into the shortcut
      // and are not acted on by the button.
      DefaultButton.GotFocus += (s, e) => Panel.KeyDraw.Focus();
    }

    /// <summary>
    /// Reads the pair the KeyDrawable is bound to, which is the panel's copy. It returns false if
    /// the control or its DataContext is missing.
    /// </summary>
    private bool TryGetCurrentMacro(out MacroPair? macro)
    {
      macro = null;
      var keyDraw = Panel.FindChild<KeyDrawable>(id: null);
      if (keyDraw == null) { return false; }

      MacroPair? pair = keyDraw.DataContext as MacroPair;
      if (pair == null) { return false; }

      macro = pair;
      return macro != null;
    }


    private void InitLayout()
    {
      // Starts disabled. The KeyDown handler enables it only while the captured keys duplicate
      // another row.
      var editive = new Button() { Text = Localization.LocalizeString("Edit Existing", 1727), Enabled = false };
      EditButton = editive;
      ButtonOptions = EditButton;
    }

    private void InitBindings(IEnumerable<MacroPair> otherMacros)
    {
      // Closes with an Edit result. The grid then finds the row with the same keys and starts
      // editing its macro, which jumps to the conflicting shortcut.
      EditButton.Click += (s, e) =>
      {
        if (!TryGetCurrentMacro(out MacroPair? macro)) { return; }
        Close(new MacroResult(macro, RequestedAction.Edit));
      };

      // The Any checks scan the whole grid, including the row being edited, not just otherMacros.
      // When no case matches, the dialog stays open.
      DefaultButton.Click += (s, e) =>
     {
       if (!TryGetCurrentMacro(out MacroPair? macro)) { return; }

       if (Mode == EditMode.Edit)
       {
         // In Edit mode the dialog closes with Update only if at least one grid row has different
         // keys. With a single row whose keys equal the capture, nothing happens.
         if (ParentControl.DataStore!.Cast<MacroPair>().Any(x => x.GetKeys() != macro!.GetKeys()))
         {
           Close(new MacroResult(macro, RequestedAction.Update));
         }
       }
       else if (Mode == EditMode.Add)
       {
         // In Add mode, keys already used by some row produce Update, which replaces the grid's
         // selected row; otherwise Add.
         if (ParentControl.DataStore!.Cast<MacroPair>().Any(x => x.GetKeys() == macro!.GetKeys()))
         {
           Close(new MacroResult(macro, RequestedAction.Update));
           return;
         }
         Close(new MacroResult(macro, RequestedAction.Add));
       }
     };

      var keyDraw = Panel.FindChild<KeyDrawable>(id: null);

      if (keyDraw == null) { return; }

      MacroPair? currentMacro;

      if (TryGetCurrentMacro(out currentMacro))
      {
        // Sets the initial Apply state from the pair as it was passed in, before any key is
        // pressed.
        DefaultButton.Enabled = IsApplyEnabled(currentMacro, otherMacros);
      }

      // KeyDrawable updates the key state before base.OnKeyDown raises this event, so the checks
      // here see the new combination.
      keyDraw.KeyDown += (s, e) =>
      {
        if (e.Key == Keys.Tab)
        {
          // Tab closes the dialog without passing a MacroResult.
          Close();
          return;
        }

        MacroPair? pair;
        if (!TryGetCurrentMacro(out pair)) { return; }
        DefaultButton.Enabled = IsApplyEnabled(pair, otherMacros);
        var isDuplicate = KeyValidation.ValidateKeyCombination(pair, otherMacros, out List<string> duplicates) == KeyCombinationValidity.Duplicate;
        ButtonOptions.Enabled = isDuplicate;
        ButtonOptions.Tag = otherMacros.FirstOrDefault();
        Invalidate();

      };
    }

    /// <summary>
    /// Apply is allowed only for a Valid result. Duplicates, reserved keys and every other outcome
    /// disable it.
    /// </summary>
    private bool IsApplyEnabled(MacroPair macro, IEnumerable<MacroPair> otherMacros)
    {
      var validity = KeyValidation.ValidateKeyCombination(macro, otherMacros, out List<string> duplicateMacroList);
      if (validity != KeyCombinationValidity.Valid)
      {
        return false;
      }

      return true;
    }
  }

  /// <summary>
  /// Grid of MacroPair rows: a read-only Shortcut column and an editable Command macro column. Each
  /// change is pushed to the host page at once through FlagAsModified.
  /// </summary>
  public class KeyboardShortcutsGridViewNew : GridView
  {
    private OptionsPageHost Host { get; }

    public KeyboardShortcutsGridViewNew(OptionsPageHost host)
    {
      this.UseRhinoStyle();
      Host = host;
      ShowHeader = true;
      AllowMultipleSelection = false;
      AllowColumnReordering = false;
      AllowDrop = false;
      AllowEmptySelection = true;
      RowHeight = 26;

      if (HostUtils.RunningOnOSX) { Height = 500; }

      InitLayout();
      InitBindings();

      // Setting an empty collection first gives UpdateList a DataStore to check. force: true then
      // loads the current shortcuts.
      DataStore = new ObservableCollection<MacroPair>();
      RefreshList(force: true);
    }

    private void InitLayout()
    {
      GridLines = GridLines.Both;
      CreateShortcutColumn();
      CreateMacroColumn();
    }

    private void CreateShortcutColumn()
    {
      var shortcutCell = new TextBoxCell { Binding = Binding.Property((MacroPair ks) => ks.KeysAsString), VerticalAlignment = VerticalAlignment.Center };
      Columns.Add(new GridColumn
      {
        HeaderText = Localization.LocalizeString("Shortcut", 3335),
        DataCell = shortcutCell,
        Editable = false,
        HeaderToolTip = Localization.LocalizeString("Click to sort by shortcut", 3351),
        Sortable = true,
        Width = 160,
      });
    }

    private void CreateMacroColumn()
    {
      var macroCell = new TextBoxCell { Binding = Binding.Property((MacroPair ks) => ks.Macro), VerticalAlignment = VerticalAlignment.Center };
      // Only edits in the macro column (index 1) mark the page modified. The shortcut column is
      // never edited inline.
      CellEdited += (sender, e) =>
      {
        if (e.Column != 1) return;

        FlagAsModified();
      };
      Columns.Add(new GridColumn
      {
        HeaderText = Localization.LocalizeString("Command macro", this, 1550),
        DataCell = macroCell,
        Editable = true,
        HeaderToolTip = Localization.LocalizeString("Click to sort by macro", 3352),
        Sortable = true,
        Expand = true
      });

      // Double-clicking the macro column starts inline editing. A second handler added in
      // InitBindings opens the dialog for the shortcut column.
      CellDoubleClick += (s, e) =>
      {
        if (e.Column != 1) return;
        BeginEdit(e.Row, 1);
      };
    }

    private void InitBindings()
    {
      ColumnHeaderClick += SortRows;
      CellDoubleClick += EditShortcut;
    }

    /// <summary>
    /// Sorts by the clicked column's display index. If the sorted order already matches the current
    /// one, the order is reversed, so repeated clicks toggle direction. The list loads sorted by
    /// key text, so a first click on Shortcut finds it unchanged and sorts descending.
    /// </summary>
    private void SortRows(object sender, GridColumnEventArgs e)
    {
      if (DataStore is not ObservableCollection<MacroPair> list) { return; }
      var columnIndex = e.Column.DisplayIndex;
      IList<MacroPair> newList = Array.Empty<MacroPair>();

      if (columnIndex == 0)
      {
        newList = list.OrderBy(sc => sc.KeysAsString).ToList();
      }
      else if (columnIndex == 1)
      {
        // Sorts macros by their letters only. For example, "! _Line" sorts as "Line".
        newList = list.OrderBy(sc => Regex.Replace(sc.Macro, pattern: "[^a-zA-Z]", replacement: "")).ToList();
      }

      var same = true;
      for (var i = 0; i < newList.Count; i++)
      {
        // CompareTo looks only at key text, even after a macro sort, so this detects matching
        // orders by key text alone.
        if (newList[i].CompareTo(list[i]) != 0)
        {
          same = false;
          break;
        }
      }
      if (same)
      {
        newList = newList.Reverse().ToList();
      }
      // Rewrites the existing collection slot by slot instead of replacing DataStore, so the same
      // ObservableCollection stays bound to the grid.
      for (var i = 0; i < newList.Count; i++)
      {
        list.RemoveAt(i);
        list.Insert(i, newList[i]);
      }
      Invalidate(invalidateChildren: true);
    }

    /// <summary>
    /// Opens the dialog only for double-clicks on the shortcut column with a MacroPair selected.
    /// </summary>
    private void EditShortcut(object sender, GridCellMouseEventArgs args)
    {
      if (args.Column != 0) { return; }

      if (SelectedRow < 0) { return; }

      if (SelectedItem is not MacroPair pair) { return; }

      OpenDialog(pair, EditMode.Edit);
    }

    private void OpenDialog(MacroPair macroPair, EditMode mode)
    {
      if (DataStore is not ObservableCollection<MacroPair> list) { return; }
      // Except is lazy and uses MacroPair equality. The dialog's "other macros" are therefore
      // recomputed from the live list, without the pair being edited, each time validation
      // enumerates them.
      var dialog = new ShortcutDialog(this, macroPair, otherMacros: list.Except(new[] { macroPair }), mode);
      var result = dialog.ShowModal(this);
      Handle(result);
    }

    public void AddNewShortcut()
    {
      // A new pair with no keys and no macro. After Add, the grid opens its macro cell so the user
      // can type the command.
      var newMacro = new MacroPair(mods: Keys.None, key: Keys.None, macro: string.Empty);
      OpenDialog(newMacro, EditMode.Add);
    }

    public void EditShortcut()
    {
      if (SelectedRow < 0) { return; }
      if (SelectedRow >= DataStore.Count()) { return; }
      if (DataStore is not ObservableCollection<MacroPair> list) { return; }

      // Indexing by SelectedRow assumes the grid's row order matches the collection, which
      // SortRows keeps by rearranging in place.
      MacroPair selectedMacro = list[SelectedRow];
      if (selectedMacro == null) { return; }

      ScrollToRow(SelectedRow);

      OpenDialog(selectedMacro, EditMode.Edit);
    }

    /// <summary>
    /// Applies a dialog result to the collection. Add appends and opens the new row's macro cell
    /// for editing. Edit locates the first row with the same combined keys and opens its macro
    /// cell. Update replaces the selected row. Add and Update are skipped when an equal pair is
    /// already present.
    /// </summary>
    private void Handle(MacroResult result)
    {
      if (DataStore is not ObservableCollection<MacroPair> list) { return; }

      int index = -1;
      bool edit = false;

      if (result.Action == RequestedAction.Add)
      {
        // Contains uses MacroPair equality, so a pair with the same keys in the same order and the
        // same macro text (ignoring case) is not added twice.
        if (list.Contains(result.Macro)) { return; }
        index = list.Count;
        list.Add(result.Macro);
        FlagAsModified();
        edit = true;
      }
      else if (result.Action == RequestedAction.Edit)
      {
        for (var i = 0; i < list.Count; i++)
        {
          if (list[i].GetKeys() == result!.Macro!.GetKeys())
          {
            index = i;
            Focus();
            edit = true;
            break;
          }
        }
        // The page is flagged modified even when no row with matching keys was found.
        FlagAsModified();
      }
      else if (result.Action == RequestedAction.Update && result.Macro != null)
      {
        if (list.Contains(result.Macro)) { return; }
        // Update overwrites whatever row is selected, so nothing happens without a valid
        // selection.
        if (SelectedRow < 0 || SelectedRow >= list.Count) { return; }
        list[SelectedRow] = result.Macro;
        FlagAsModified();
      }

      // Returns focus to the window after the modal dialog, then scrolls to the affected row and
      // opens its macro cell when requested.
      ParentWindow?.Focus();
      if (index >= 0)
      {
        ScrollToRow(index);
      }
      if (edit)
      {
        BeginEdit(index, 1);
      }
    }

    /// <summary>
    /// After removal, the selection moves to the previous row, or to row 0 when the first row was
    /// deleted.
    /// </summary>
    public void DeleteShortcut()
    {
      if (DataStore is not ObservableCollection<MacroPair> list) { return; }
      int row = SelectedRow;
      if (row < 0) { return; }
      if (row > list.Count) { return; }

      list.RemoveAt(row);

      int index = row - 1;
      if (index < 0) { index = 0; }
      SelectedRow = index;

      FlagAsModified();
    }

    /// <summary>
    /// Forces a reload from the default shortcut set, replacing any edits in the grid.
    /// </summary>
    public void UseDefaults()
    {
      UpdateList(Rhino.ApplicationSettings.ShortcutKeySettings.GetDefaults(), force: true);
    }

    /// <summary>
    /// Without force, this does nothing while the grid already holds rows, so edits in progress are
    /// kept.
    /// </summary>
    public void RefreshList(bool force = false)
    {
      UpdateList(Rhino.ApplicationSettings.ShortcutKeySettings.GetShortcuts(), force);
    }
    /// <summary>
    /// Builds a new collection from the shortcuts, sorted by key text, and clears the page's
    /// modified flag because the grid now matches its source. Entries with neither key nor
    /// modifier, or with an empty macro, are left out.
    /// </summary>
    private void UpdateList(KeyboardShortcut[] shortcuts, bool force = false)
    {
      if (DataStore is ObservableCollection<MacroPair> existingList && (existingList.Count > 0) && !force) { return; }
      var newList = new ObservableCollection<MacroPair>();
      var convertedList = new List<MacroPair>(capacity: shortcuts.Length);
      foreach (KeyboardShortcut shortcut in shortcuts)
      {
        if (shortcut.Key != KeyboardKey.None || shortcut.Modifier != ModifierKey.None)
        {
          if (!string.IsNullOrEmpty(shortcut.Macro))
          {
            convertedList.Add(new MacroPair(shortcut));
          }
        }
      }
      var orderedList = convertedList.OrderBy(sc => sc.KeysAsString);

      foreach (MacroPair macroPair in orderedList)
      {
        newList.Add(macroPair);
      }

      DataStore = newList;
      ((StackedDialogPage)Host).Modified = false;
    }

    /// <summary>
    /// Marks the host page modified and calls its OnApply straight away, so each change takes that
    /// path immediately.
    /// </summary>
    public void FlagAsModified()
    {
      ((StackedDialogPage)Host).Modified = true;
      ((StackedDialogPage)Host).OnApply();
    }

    public bool IsModified()
    {
      return ((StackedDialogPage)Host).Modified;
    }

    /// <summary>
    /// Converts every row back to a RhinoCommon KeyboardShortcut, in the grid's current order.
    /// </summary>
    public List<KeyboardShortcut> CurrentShortcutList()
    {
      return ((IEnumerable<MacroPair>)DataStore).OfType<MacroPair>().Select(smp => smp.ToKeyboardShortcut()).ToList();
    }
  }

  /// <summary>
  /// One captured key or modifier, and whether it is currently held down in the capture control.
  /// </summary>
  internal record struct KeyPress(Keys Key, bool Pressed)
  {
    /// <summary>
    /// Folds left and right variants of Shift, Control, Alt and Application into the generic key
    /// and keeps the modifier bits. For example, LeftShift with the Shift flag becomes Shift.
    /// </summary>
    public static Keys CleanKey(Keys messyKeys)
    {
      Keys key = messyKeys & Keys.KeyMask;
      Keys mods = messyKeys & Keys.ModifierMask;

      key = key switch
      {
        Keys.LeftShift or Keys.RightShift => Keys.Shift,
        Keys.LeftControl or Keys.RightControl => Keys.Control,
        Keys.LeftAlt or Keys.RightAlt => Keys.Alt,
        Keys.LeftApplication or Keys.RightApplication => Keys.Application,
        _ => key
      };

      return key | mods;
    }

    /// <summary>
    /// Clears the bits of every entry marked pressed, which leaves only what is new in this event.
    /// For example, with Control already held, Control|A leaves A. It returns false when nothing
    /// new remains, as with auto-repeat of held keys.
    /// </summary>
    public static bool TryGetNewKey(Keys keyCombo, List<KeyPress> activeKeys, out Keys newKey)
    {
      Keys remaining = keyCombo;
      foreach (KeyPress activeKey in activeKeys)
      {
        if (activeKey.Pressed)
        {
          remaining &= ~activeKey.Key;
        }
      }

      newKey = remaining;
      return newKey != Keys.None;
    }
  }

  /// <summary>
  /// Focusable control that turns key events into KeyState entries on its bound MacroPair and
  /// paints them as keycaps. Colour and text reflect validation against the other macros.
  /// </summary>
  private class KeyDrawable : Drawable
  {
    private static int KeyRadius { get; } = 6;
    private static float KeyBaseSize = 6;
    /// <summary>
    /// Called on every paint, so validation always uses the current set of other rows.
    /// </summary>
    private Func<IEnumerable<MacroPair>> GetOtherMacros { get; }

    private MacroPair Macro => (MacroPair)DataContext;

    public KeyDrawable(Func<IEnumerable<MacroPair>> getOtherMacros, MacroPair macro)
    {
      DataContext = macro;
      GetOtherMacros = getOtherMacros;
      CanFocus = true;

      Invalidate();
    }

    /// <summary>
    /// With no key held, a press starts a new combination by clearing the old entries. With keys
    /// held, it is merged in, and a second non-modifier key replaces the first. The newly pressed
    /// part is then marked pressed on an existing entry or added as a new one. For example, Control
    /// then A gives [Control pressed, A pressed].
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      // Tab and empty events are passed on untouched, so the dialog's Tab handling still runs.
      if (e.KeyData == Keys.Tab || e.KeyData == Keys.None) { base.OnKeyDown(e); return; }

      Keys newKeyCombo = KeyPress.CleanKey(e.KeyData);

      if (Macro.KeyState.All(ks => !ks.Pressed))
      {
        // A press whose key part matches an existing entry, while the Application key is part of
        // the combination, is dropped and the old combination is kept.
        if (Macro.KeyState.Any(ks => ks.Key == (newKeyCombo & Keys.KeyMask)))
        {
          if (Macro.KeyState.Any(ks => ks.Key == Keys.Application)) { return; }
        }
        Macro.KeyState.Clear();
      }
      else
      {
        var keyCompat = CanAcceptKeyIntoCombination(newKeyCombo,
            out Keys overwrite);
        if (keyCompat == KeyAcceptance.Reject)
        {
          base.OnKeyDown(e);
          return;
        }
        else if (keyCompat == KeyAcceptance.Overwrite)
        {
          // Removes the other non-modifier key so the combination keeps only one.
          Macro.KeyState.RemoveAll(ks => ks.Key == overwrite);
        }
      }

      if (!KeyPress.TryGetNewKey(newKeyCombo, Macro.KeyState, out var bottomKey))
      {
        Invalidate();
        base.OnKeyDown(e);
        return;
      }

      // A key that is already an entry is marked pressed again. It is moved to the end of the
      // list, and GetKeysInOrderOfShortcut restores the display order.
      foreach (KeyPress keyState in Macro.KeyState.ToArray())
      {
        if (keyState.Key == bottomKey)
        {
          Macro.KeyState.Remove(keyState);
          Macro.KeyState.Add(new KeyPress(keyState.Key, true));
          Invalidate();
          base.OnKeyDown(e);
          return;
        }
      }

      // A new non-modifier key removes every entry that carries key bits, so only the latest main
      // key remains.
      if (e.Key != Keys.None)
      {
        foreach (KeyPress keyState in Macro.KeyState.ToArray())
        {
          if (keyState.Key != Keys.None && (keyState.Key & Keys.KeyMask) != Keys.None)
          {
            Macro.KeyState.Remove(keyState);
          }
        }
      }

      if (bottomKey != Keys.None)
      {
        Macro.KeyState.Add(new KeyPress(bottomKey, true));
      }

      Invalidate();
      base.OnKeyDown(e);
    }
    /// <summary>
    /// Rejects empty input, accepts modifier-only input, and asks to overwrite the first entry
    /// whose key part differs from the new one. If no entry differs, it accepts.
    /// </summary>
    private KeyAcceptance CanAcceptKeyIntoCombination(Keys cleanKeyData, out Keys overwrite)
    {
      overwrite = Keys.None;
      if (cleanKeyData == Keys.None) { return KeyAcceptance.Reject; }

      var nonModifier = cleanKeyData & Keys.KeyMask;
      if (nonModifier == Keys.None) { return KeyAcceptance.Accept; }

      foreach (KeyPress keyState in Macro.KeyState)
      {
        var nonMod = keyState.Key & Keys.KeyMask;
        if (nonMod != Keys.None && nonMod != nonModifier)
        {
          overwrite = keyState.Key;
          return KeyAcceptance.Overwrite;
        }
      }
      return KeyAcceptance.Accept;
    }

    private enum KeyAcceptance { Accept, Overwrite, Reject }
    protected override void OnGotFocus(EventArgs e)
    {
      // Repaints so the keycaps switch to full opacity while focused.
      Invalidate(invalidateChildren: true);
      base.OnGotFocus(e);
    }
    /// <summary>
    /// Searches the entries from newest to oldest and marks the first one covered by the released
    /// key as released. Releasing the Application key also releases the single entry that has no
    /// modifier bits, when there is exactly one.
    /// </summary>
    protected override void OnKeyUp(KeyEventArgs e)
    {
      if (e.KeyData == Keys.Tab || e.KeyData == Keys.None) { base.OnKeyUp(e); return; }

      e.Handled = true;
      Keys newKeyCombo = KeyPress.CleanKey(e.Key);
      List<Keys> nonMods = new();

      foreach (KeyPress keyState in Macro.KeyState.AsEnumerable().Reverse().ToArray())
      {
        if (newKeyCombo.HasFlag(keyState.Key))
        {
          nonMods.Add(keyState.Key);
          if (!nonMods.Contains(Keys.Application)) { break; }

          IEnumerable<Keys> otherKeys = Macro.KeyState
            .Where(k => (k.Key & Keys.ModifierMask) == Keys.None)
            .Select(k => k.Key);
          if (otherKeys != null && otherKeys.Count() == 1) { nonMods.AddRange(otherKeys); break; }
        }
      }

      if (nonMods != null && nonMods.Count > 0)
      {
        foreach (Keys nonmod in nonMods)
        {
          if (nonmod != Keys.None)
          {
            // Record-struct equality needs both Key and Pressed to match, so only an entry marked
            // pressed is removed before the released copy is added.
            Macro.KeyState.Remove(new KeyPress(nonmod, true));
            Macro.KeyState.Add(new KeyPress(nonmod, false));
          }
        }
      }
      Invalidate();
      base.OnKeyUp(e);
    }

    private string FormatShortcutString(Keys keys) =>
      MacroPair.RemoveTab(keys.ToShortcutString("::").Replace("::None", ""));
    /// <summary>
    /// Orders entries by how the combined keys format as a shortcut string, so keycaps are drawn in
    /// the platform's usual order no matter the press order. Slots with no matching entry keep a
    /// default KeyPress, which paints as nothing. Any exception yields an empty list.
    /// </summary>
    private List<KeyPress> GetKeysInOrderOfShortcut()
    {
      try
      {
        string[] shortcutString = FormatShortcutString(Macro.GetKeys()).Split(new[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
        var orderedKeyPresses = new KeyPress[Macro.KeyState.Count > shortcutString.Length ? Macro.KeyState.Count : shortcutString.Length];
        for (int s = 0; s < shortcutString.Length; s++)
        {
          string shortcutKey = shortcutString[s];
          foreach (KeyPress keyPress in Macro.KeyState)
          {
            string keyPressAsString = FormatShortcutString(keyPress.Key);
            if (string.Equals(keyPressAsString, shortcutKey, StringComparison.OrdinalIgnoreCase))
            {
              orderedKeyPresses[s] = keyPress;
              break;
            }
          }
        }
        return orderedKeyPresses.ToList();
      }
      catch
      {
        return new List<KeyPress>();
      }
    }
    /// <summary>
    /// Draws one keycap per ordered entry, moving right after each one. It then sets Width from the
    /// accumulated translation so the control fits the keys, and restores the transform.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      if (Macro.KeyState == null || Macro.KeyState.Count <= 0) { return; }

      KeyCombinationValidity status = KeyValidation.ValidateKeyCombination(Macro, GetOtherMacros(), out List<string> duplicateMacroList);
      Color statusCol = KeyValidation.GetValidationColor(status);

      e.Graphics.SaveTransform();
      var keysInOrder = GetKeysInOrderOfShortcut();
      for (int i = 0; i < keysInOrder.Count; i++)
      {
        KeyPress keyState = keysInOrder[i];
        string keyStateText = FormatShortcutString(keyState.Key);
        // Skips the default slots from GetKeysInOrderOfShortcut, which format as "None" or empty.
        if (!string.Equals(keyStateText, "None", comparisonType: StringComparison.OrdinalIgnoreCase)
          && !string.Equals(keyStateText, "", comparisonType: StringComparison.OrdinalIgnoreCase))
        {
          if (status == KeyCombinationValidity.PrePressedKeys)
          {
            keyStateText = "??";
          }
          DrawKey(e, keyStateText, statusCol, 0, 0, height: 40, isPressed: keyState.Pressed, offset: i < keysInOrder.Count);
        }
      }
      Width = (int)e.Graphics.CurrentTransform.X0;
      e.Graphics.RestoreTransform();
      base.OnPaint(e);
    }

    /// <summary>
    /// Marks every entry released, so after focus returns the next key press starts a new
    /// combination.
    /// </summary>
    protected override void OnLostFocus(EventArgs e)
    {
      if (Macro != null)
      {
        for (int i = 0; i < Macro.KeyState.Count; i++)
        {
          Macro.KeyState[i] = new KeyPress(Macro.KeyState[i].Key, false);
        }

        Invalidate(invalidateChildren: true);
      }
      base.OnLostFocus(e);
    }

    #region Drawing Stuff
    /// <summary>
    /// Key labels use 18 pt on Windows and 24 pt elsewhere, and padding is half the font size.
    /// </summary>
    private static int FontSize => HostUtils.RunningOnWindows ? 18 : 24;
    private static float KeyPadding => FontSize / 2f;
    /// <summary>
    /// Unfocused keycaps are drawn at about half opacity.
    /// </summary>
    private int Opacity => HasFocus ? 255 : 125;
    private Color ButtonBaseColor => !HostUtils.RunningInDarkMode ? Color.FromArgb(226, 226, 226, Opacity) : Color.FromArgb(60, 60, 60, Opacity);
    private Color ButtonWallColor => !HostUtils.RunningInDarkMode ? Color.FromArgb(202, 202, 202, Opacity) : Color.FromArgb(31, 31, 31, Opacity);
    private Color ButtonTopColor => !HostUtils.RunningInDarkMode ? Color.FromArgb(241, 241, 241, Opacity) : Color.FromArgb(49, 49, 49, Opacity);
    private Font ButtonKeyFont => SystemFonts.Label(FontSize);

    /// <summary>
    /// Fills three rounded shapes (base, side wall, top face) and centres the label on the top
    /// face. Then it moves the transform right for the next key. For example, a label 20 wide on
    /// Windows gives a base 35 wide and moves the next key 46 to the right.
    /// </summary>
    private void DrawKey(PaintEventArgs e, string key, Color textColor,
      float x = 0, float y = 0, float height = 22, bool isPressed = false, bool offset = true)
    {
      Graphics g = e.Graphics;
      SizeF textSize = g.MeasureString(ButtonKeyFont, key);
      float textWidth = textSize.Width;

      // A pressed key shifts its base and top face down by 6 and shortens the base by the same
      // amount. The wall stays in place, so the key looks pushed in.
      float pushdown = isPressed ? 6 : 0;
      RectangleF ButtonRect = new(x, y + pushdown, textWidth + KeyPadding + KeyBaseSize, height - pushdown);
      IGraphicsPath ButtonRectPath = GraphicsPath.GetRoundRect(ButtonRect, KeyRadius);

      IGraphicsPath ButtonTopNoodlePath = GraphicsPath.GetRoundRect(
        new RectangleF(x + KeyBaseSize / 2, KeyBaseSize * 2, textWidth + KeyPadding, height - KeyBaseSize * 2.5f),
          KeyRadius);

      RectangleF ButtonTopRect = new(x + KeyBaseSize / 2, KeyBaseSize / 2 + pushdown, textWidth + KeyPadding, height - KeyBaseSize * 2);
      IGraphicsPath ButtonRectTopPath = GraphicsPath.GetRoundRect(ButtonTopRect, KeyRadius);

      g.FillPath(ButtonBaseColor, ButtonRectPath);
      g.FillPath(ButtonWallColor, ButtonTopNoodlePath);
      g.FillPath(ButtonTopColor, ButtonRectTopPath);


      // Outside Windows, the label sits 4 units lower to line up with the larger font.
      float XPadding = HostUtils.RunningOnWindows ? 0 : -4;
      RectangleF TextRect = new(ButtonTopRect.X, ButtonTopRect.Y - KeyBaseSize - XPadding, ButtonTopRect.Width, ButtonTopRect.Height + 30);
      g.DrawText(ButtonKeyFont, new SolidBrush(textColor), TextRect, key,
        FormattedTextWrapMode.None, FormattedTextAlignment.Center, FormattedTextTrimming.None);

      if (offset)
      {
        g.TranslateTransform(ButtonRect.Width + KeyPadding + 2, 0);
      }
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
      base.OnDataContextChanged(e);
      Invalidate();
    }
    #endregion Drawing Stuff
  }

  /// <summary>
  /// Dialog content: a status label above the key capture control. It binds to a copy of the pair,
  /// so captured keys reach the grid only through the dialog's result.
  /// </summary>
  private class TactileShortcutDialogPanel : TabPanelModalDialogPanel
  {
    private MacroPair Macro => (MacroPair)DataContext;

    private Label ShortcutLabel { get; set; }

    internal KeyDrawable KeyDraw { get; set; }
    public IEnumerable<MacroPair> OtherMacros { get; }

    public TactileShortcutDialogPanel(MacroPair macroPair, IEnumerable<MacroPair> otherMacros)
    {
      // Works on a copy, so key capture never alters the grid's row directly.
      DataContext = new MacroPair(macroPair);

      OtherMacros = otherMacros;
      Size = new Size(-1, -1);
      InitLayout();
      InitBindings();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      // Marks every key event reaching the panel as handled before base processing.
      e.Handled = true;
      base.OnKeyDown(e);
    }

    public override bool ValidateOnClose()
    {
      return true;
    }

    private void InitLayout()
    {
      var messageDrawComputer = new Drawable()
      {
        CanFocus = false,
        AllowDrop = false
      };
      messageDrawComputer.Paint +=
        (s, e) =>
        {
          e.Graphics.Clear(Colors.Transparent);
          var rr = GraphicsPath.GetRoundRect(new RectangleF(0, 0, Size.Width, Size.Height), 10);
        };

      // Passes a lambda instead of a list, so the control reads the current OtherMacros each time
      // it validates.
      KeyDraw = new KeyDrawable(getOtherMacros: () => OtherMacros, macro: Macro)
      {
        Height = 60,
        MinimumSize = new Size(60, 50),
      };
      var messageLayout = new DynamicLayout
      {
        Padding = new Padding(left: 30, top: 20, right: 30, bottom: 10),
        Spacing = new Size(20, 20),
        BackgroundColor = Colors.Transparent,
        Width = 600,
        AllowDrop = false,
        Height = 140
      };

      ShortcutLabel = new Label() { Text = Localization.LocalizeString("Press a key or key combination.", 1728), TextAlignment = TextAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Width = -1, Height = 50, TextColor = KeyValidation.GetValidationColor(KeyCombinationValidity.Valid) };

      messageLayout.BeginVertical();
      messageLayout.AddRow(ShortcutLabel);
      messageLayout.AddRow(KeyDraw);

      messageLayout.AddSpace(true, true);
      messageLayout.EndVertical();

      // Stacks the transparent backdrop drawable and the message layout at the same origin.
      var pixelLayout = new PixelLayout
      {
        BackgroundColor = Colors.Transparent,
        Width = Size.Width,
        Height = Size.Height
      };

      pixelLayout.Add(messageDrawComputer, x: 0, y: 0);
      pixelLayout.Add(messageLayout, x: 0, y: 0);
      Content = pixelLayout;

      // Focuses the capture control so the first key press is recorded.
      KeyDraw.Focus();
    }

    private void InitBindings()
    {
      // Clicking anywhere on the panel returns focus to the capture control.
      MouseDown += (s, e) =>
      {
        KeyDraw.Focus();
      };

      // Recomputes the status text whenever the key control repaints, which it requests after each
      // key event. The label therefore follows every keystroke.
      KeyDraw.Paint += (s, e) =>
      {
        KeyCombinationValidity keyCombinationValidity = KeyValidation.ValidateKeyCombination(Macro, OtherMacros, out List<string> duplicates);

        string message = keyCombinationValidity switch
        {
          KeyCombinationValidity.Empty => Localization.LocalizeString("Shortcut is empty, please press a key combination to set the shortcut", 1729),
          KeyCombinationValidity.Valid => Localization.LocalizeString("Shortcut is available", 1730),
          KeyCombinationValidity.Duplicate => Localization.LocalizeString("Shortcut is already in use by : ", 1731) + string.Join(separator: ", ", duplicates),
          KeyCombinationValidity.PrePressedKeys => Localization.LocalizeString("Please release all keys and try again", 1732),
          KeyCombinationValidity.Reserved => Localization.LocalizeString("Shortcut is reserved by the Operating System", 1733),
          KeyCombinationValidity.ModifierRequired => ModifierRequiredText(Macro),
          KeyCombinationValidity.KeysRequired => ModifierRequiredText(Macro),
          _ => Localization.LocalizeString("That shortcut isn't supported. Please try another key or combination.", 1734)
        };

        ShortcutLabel.Text = message;
      };
    }

    /// <summary>
    /// Lists the modifiers not yet in the combination, joined with the localized " or ". Candidates
    /// are Control and Shift, plus Alt and Application on macOS. For example, on Windows with Shift
    /// held, only Control is named.
    /// </summary>
    private static string ModifierRequiredText(MacroPair macro)
    {
      var format = Localization.LocalizeString("This shortcut requires additional Modifier keys such as {0}", 1735);
      var allMods = Keys.Control | Keys.Shift;
      if (HostUtils.RunningOnOSX) { allMods |= Keys.Alt | Keys.Application; }

      var requiredMods = allMods & ~(macro.GetKeys() & Keys.ModifierMask);
      allMods = requiredMods;

      var seperator = Localization.LocalizeString(" or ", 2819);
      var modsToString = MacroPair.RemoveTab(requiredMods.ToShortcutString(seperator)
        .Replace(oldValue: seperator + "None", newValue: ""));
      var message = string.Format(format, modsToString);
      return message;
    }
  }



  public KeyboardShorcutsOptionsPage()
  {
  }
}
