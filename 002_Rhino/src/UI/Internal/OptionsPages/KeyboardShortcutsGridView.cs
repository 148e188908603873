/*
 * Shows each shortcut key in a two-column grid, with a read-only key label and an editable command
 * macro, one KeyboardShortcut row per ShortcutKey value that CullShortcut keeps. A row reads its
 * label and macro from ShortcutKeySettings when built. Writing its Macro stores the text back into
 * ShortcutKeySettings at once and calls the grid's callback, which flags the grid and the options
 * page host as modified. UseDefaults resets the native shortcut table, then RefreshList re-reads
 * each macro and redraws the rows.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.OptionsPages;

class KeyboardShortcutsGridView : GridView
{
  public TreeGridItemCollection Shortcuts { get; } = new TreeGridItemCollection();

  bool _modified = false;

  public KeyboardShortcutsGridView(OptionsPageHost host)
  {
    Host = host;
    ShowHeader = true;
    AllowMultipleSelection = false;

    if (RunningOnOSX)
      Height = 500;

    // Key column cell is a left-aligned label bound to the row's Text. On macOS the bare layout is
    // the cell; elsewhere it is wrapped in a panel.
    var shortcutsColumn = new CustomCell
    {
      CreateCell = args =>
      {
        var label = new StaticAlignedLabel
        {
          TextAlignment = Eto.Forms.TextAlignment.Left,
          VerticalAlignment = Eto.Forms.VerticalAlignment.Center
        }.BindDataContext(c => c.Text, (KeyboardShortcut m) => m.Text);

        var layout = new TableLayout
        {
          Spacing = Size.Empty,
          Rows = { new TableRow(new TableCell(label, true)) { ScaleHeight = true } }
        };
        if (RunningOnOSX)
          return layout;

        // The panel is painted in the text color with padding 1, while the layout and label inside
        // use the content background, so the visible edge is a one-pixel frame in the text color.
        var panel = new Panel
        {
          Padding = 1,
          Content = layout
        };
        layout.Padding = 2;

        layout.BackgroundColor = label.BackgroundColor = ThemeSettings.Content.Background;
        panel.BackgroundColor = label.TextColor = ThemeSettings.Content.Text.Enabled;

        return panel;
      }
    };
    var macroColumn = new CustomCell
    {
      CreateCell = args =>
      {
        // Macro cell is a borderless text box bound to Macro, made transparent on Windows so the
        // grid's own row background shows.
        var textbox = new TextBox { ShowBorder = false };
        if (RunningOnWindows)
          textbox.BackgroundColor = Colors.Transparent;
        textbox.TextBinding.BindDataContext((KeyboardShortcut m) => m.Macro);

        var layout = new TableLayout
        {
          Padding = new Padding(2, 2, 0, 0),
          Rows = { new TableRow(new TableCell(textbox, true)) { ScaleHeight = true } }
        };
        return layout;
      }
    };
    Columns.Add(new GridColumn { HeaderText = Localization.LocalizeString("Key", this, 1549), DataCell = shortcutsColumn, Editable = false, Sortable = false, AutoSize = true, Width = 160 });
    Columns.Add(new GridColumn { HeaderText = Localization.LocalizeString("Command macro", this, 1550), DataCell = macroColumn, Editable = true, Sortable = false, Expand = true });
    GridLines = GridLines.Both;

    // Walks ShortcutKey values from 0 upward and stops at the first value that is not defined, so
    // any value after a gap in the enum is never listed.
    for (int key = 0; Enum.IsDefined(typeof(ShortcutKey), key); key++)
    {
      if (CullShortcut(key))
        continue;
      // The callback lets a row flag the grid, and through Modified the host, whenever its macro
      // changes.
      Shortcuts.Add(new KeyboardShortcut((ShortcutKey)key, _ => Modified = true));
    }

    DataStore = Shortcuts;
  }

  OptionsPageHost Host { get; }

  public void UseDefaults()
  {
    UnsafeNativeMethods.CRhinoAppShortcutKeys_SetToDefaults();

    RefreshList();
  }

  public void RefreshList()
  {
    var row = 0;
    foreach (ITreeGridItem item in Shortcuts)
    {
      if (item is KeyboardShortcut sc)
      {
        // Assigning through Macro writes back to ShortcutKeySettings and sets Modified only when
        // the stored macro differs from the row's copy, as after UseDefaults; unchanged rows are
        // just reloaded.
        sc.Macro = ShortcutKeySettings.GetMacro(sc.Key);
        ReloadData(row);
      }
      row++;
    }
  }

  static bool RunningOnWindows { get; } = HostUtils.RunningOnWindows;
  static bool RunningOnOSX { get; } = HostUtils.RunningOnOSX;

  /// <summary>
  /// Returns true for key values that are not shown: 177 and the listed values always, 10 and 64
  /// only on macOS, and on Windows every value above 177 as well.
  /// </summary>
  static bool CullShortcut(int key)
  {
    if (177 == key)
      return true;
    if (RunningOnWindows && 177 < key)
      return true;

    switch (key)
    {
      case 167:
      case 168:
      case 169:
      case 170:
      case 171:
      case 172:
      case 173:
      case 174:
      case 175:
      case 176:
      case 181:
      case 184:
      case 188:
      case 193:
      case 200:
        return true;

      case 10:
      case 64:
        return RunningOnOSX;

      default:
        return false;
    }
  }

  public bool Modified
  {
    get => _modified;
    // Clearing the flag leaves the host's flag as it is; only setting it true propagates.
    set { _modified = value; if (value) Host.Modified = true; }
  }

  protected override void OnSelectionChanged(EventArgs e)
  {
    base.OnSelectionChanged(e);
    // On macOS, selecting a row opens its macro cell (column 1) for editing; AsyncInvoke queues
    // this so it runs after the selection change has been handled.
    if (Rhino.Runtime.HostUtils.RunningOnOSX && SelectedItem != null && SelectedRow >= 0)
      Application.Instance.AsyncInvoke(() => BeginEdit(SelectedRow, 1));
  }
}

class KeyboardShortcut : TreeGridItem, INotifyPropertyChanged
{
  string _macro;

  public KeyboardShortcut(ShortcutKey key, Action<KeyboardShortcut> setModified)
  {
    Key = key;
    SetModified = setModified;
    Text = ShortcutKeySettings.GetLabel(key);
    _macro = ShortcutKeySettings.GetMacro(key);
  }

  public ShortcutKey Key { get; }
  Action<KeyboardShortcut> SetModified { get; }
  public string Text { get; }
  public string Macro
  {
    get => _macro;
    set { if (SetProperty(value, ref _macro)) ShortcutKeySettings.SetMacro(Key, value); }
  }

  protected bool SetProperty<T>(T value, ref T member, [CallerMemberName] string propertyName = null)
  {
    // An equal value returns false with no event, no settings write and no modified callback.
    if (Equals(member, value))
      return false;

    member = value;
    RaisePropertyChanged(propertyName);
    SetModified?.Invoke(this);
    return true;
  }

  void RaisePropertyChanged([CallerMemberName] string propertyName = null)
  {
    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }

  public event PropertyChangedEventHandler PropertyChanged;
}
