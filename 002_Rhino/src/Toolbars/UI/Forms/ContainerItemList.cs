/*
 * A borderless pop-up that lists toolbars with a visibility checkbox and a search box.
 * ToolbarViewModel builds lowercase keys from toolbar and file names. Typing in the search box
 * sets SearchString, which adds rows to or removes rows from VisibleToolbars, the grid's data
 * store. Key handlers on the search box toggle, move or close, so the user can work the list
 * without leaving the text field.
 */
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Structures;

using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

using Eto.Drawing;
using Eto.Forms;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.UI.Forms;

internal sealed class ContainerItemList : MenuForm
{
    /// <summary>
    /// Null until the constructor assigns DataContext, so nothing may read it before that point.
    /// </summary>
    private new ToolbarViewModel Model => DataContext as ToolbarViewModel;

    public ContainerItemList(RuiCache cache)
    {
        SearchBox = new TextBox()
        {
            AutoSelectMode = AutoSelectMode.OnFocus
        };

        // Looks only at the first cached file and takes its first container whose English name
        // contains "Animation". The match is case-sensitive.
        var container = cache.Files.FirstOrDefault()?.Containers.FirstOrDefault(c => c.Name.GetText(Locale.English_US).Contains("Animation"));

        // Thrown when there are no files or no matching container.
        if (container is null) 
            throw new NullReferenceException("oops");

        // This must come before InitLayout, which reads Model.VisibleToolbars for the grid's
        // DataStore.
        DataContext = new ToolbarViewModel(cache, container);

        InitLayout();
        InitBindings();

        Padding = new Padding(4, 4);
    }

    private TextBox SearchBox { get; }

    private GridView List { get; set; }

    private void InitLayout()
    {
        // The checkbox column is bound to Toolbar.Visible, so toggling a row changes the toolbar
        // itself.
        var visibleBox = new CheckBoxCell
        {
            Binding = Binding.Property((Toolbar t) => t.Visible).ToBool(true, false)
        };

        // Shows the English text of the toolbar name.
        var textOnlyCell = new TextBoxCell()
        {
            Binding = Binding.Property((Toolbar t) => t.Name).Convert(n => n.GetText(Locale.English_US), null),
        };

        var imageCell = new ImageViewCell() { };

        // The grid allows single selection only and no empty selection, and it starts on row 0.
        // The data store is the observable VisibleToolbars, so filtering updates the rows without
        // a manual reload.
        var grid = new GridView
        {
            Border = BorderType.None,
            ShowHeader = false,
            GridLines = GridLines.None,
            AllowDrop = false,
            AllowMultipleSelection = false,
            AllowEmptySelection = false,
            CanDeleteItem = (a) => false,
            Height = 400,
            Width = 220,
            Columns =
            {
                new() { DataCell = visibleBox },
                new() { DataCell = imageCell, Width = 30 },
                new() { DataCell = textOnlyCell, },
            },
            DataStore = Model.VisibleToolbars,

            SelectedRow = 0
        };

        List = grid;

        var maintable = new DynamicLayout();
        maintable.BeginVertical(new Padding(2, 4), new Size(4, 4));

        maintable.Add(new Label() { Text = "Toolbars" }, true, false);

        // The scrollable region wraps only the search box. The grid is added after it and takes
        // the remaining space.
        maintable.BeginScrollable(BorderType.None);

        maintable.Add(SearchBox, true, false);

        maintable.EndScrollable();

        maintable.Add(List, true, true);

        maintable.EndVertical();

        Content = maintable;
    }

    private void InitBindings()
    {
        // Two-way, so each text change sets SearchString and refilters the list.
        SearchBox.BindDataContext(c => c.Text, Binding.Property((ToolbarViewModel vm) => vm.SearchString).Cast<string>(), DualBindingMode.TwoWay);

        // All four handlers get every key, in the order they are registered. The last one restores
        // row 0 when no row is selected.
        SearchBox.KeyDown += ToggleSelected;
        SearchBox.KeyDown += Esc;
        SearchBox.KeyDown += MoveSelection;
        SearchBox.KeyDown += EnsureDefaultSelectionAfterEmpty;

        // Covers the case where the selection is lost, for example when filtering removes the
        // selected row.
        List.SelectedRowsChanged += EnsureDefaultSelection;
    }

    /// <summary>
    /// Unlike EnsureDefaultSelection, this does not check whether the data store is empty.
    /// </summary>
    private void EnsureDefaultSelectionAfterEmpty(object a, KeyEventArgs e)
    {
        if (List.SelectedRow >= 0)
            return;

        List.SelectedRow = 0;
    }

    private void EnsureDefaultSelection(object a, EventArgs e)
    {
        if (List.DataStore.Any() is false)
            return;

        if (List.SelectedRow >= 0)
            return;

        List.SelectedRow = 0;
    }

    private void MoveSelection(object a, KeyEventArgs e)
    {
        if (!(e.KeyData is Keys.Down or Keys.Up))
            return;

        // Marked handled so the arrow keys do not also move the caret in the search box.
        e.Handled = true;

        // With no selection, Down first sets row 0 and then moves to row 1.
        if (List.SelectedRow < 0) 
        {
            List.SelectedRow = 0;
        }

        // Clamps at both ends. With 5 rows, Down on row 4 stays on 4, and Up on row 0 stays on 0.
        List.SelectedRow = e.KeyData switch
        {
            Keys.Down when List.SelectedRow >= List.DataStore.Count() - 1 => List.SelectedRow,
            Keys.Down => List.SelectedRow + 1,

            Keys.Up when List.SelectedRow <= 0 => List.SelectedRow,
            Keys.Up => List.SelectedRow - 1,

            _ => List.SelectedRow
        };
    }

    private void Esc(object a, KeyEventArgs e)
    {
        if (!(e.KeyData is Keys.Escape))
            return;

        // MenuForm.OnKeyDown also closes on Escape, but only for keys that reach the form.
        Close();
    }

    private void ToggleSelected(object a, KeyEventArgs e)
    {
        if (!(e.KeyData is Keys.Space))
            return;

        // Handled so the space is not typed into the search box.
        e.Handled = true;

        if (List.SelectedItem is Toolbar t)
        {
            t.Visible = !t.Visible;
        }
        
        // Only the selected row is reloaded so its checkbox shows the new Visible value.
        List.ReloadData(List.SelectedRow);

        Invalidate(true);
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);

        Focus();
        // The search box receives focus, so the user can type right away without clicking.
        SearchBox.Focus();
    }
}

#region ToolbarViewModel

/// <summary>
/// Holds every keyed toolbar from all cached files and exposes the filtered subset that the list
/// shows.
/// </summary>
internal sealed class ToolbarViewModel : SimpleViewModel
{
    public string SearchString
    {
        get => InternalSearchString;
        // A toolbar matches when the lowercased search text is a substring of its key, and an
        // empty or null search matches all of them. Rows already shown keep their place, and newly
        // matching ones are added at the end, so the order can differ from dictionary order. The
        // setter does not raise PropertyChanged.
        set
        {
            foreach (var toolbar in ToolbarsByTag)
            {
                var found = string.IsNullOrEmpty(value) || toolbar.Key.Contains(value.ToLowerInvariant());

                if (found)
                {
                    if (VisibleToolbars.Contains(toolbar.Value))
                        continue;

                    VisibleToolbars.Add(toolbar.Value);
                    continue;
                }

                VisibleToolbars.Remove(toolbar.Value);
            }

            InternalSearchString = value;
        }
    }

    // toolbars by their fully qualified path
    private Dictionary<string, Toolbar> ToolbarsByTag { get; } = [];

    /// <summary>
    /// Observable so the grid sees the adds and removes that SearchString makes.
    /// </summary>
    public ObservableCollection<Toolbar> VisibleToolbars { get; } = [];

    private string InternalSearchString { get; set; } = string.Empty;

    /// <summary>
    /// Walks every container of every file and keeps only direct Toolbar children. Nested nodes are
    /// not searched.
    /// </summary>
    public ToolbarViewModel(RuiCache cache, ContainerData containerData)
    {
        foreach (var file in cache.Files)
        {
            foreach (var con in file.Containers)
            {
                foreach (var toolbar in con.Children.OfType<Toolbar>())
                {

                    // The key is the toolbar name followed by the file name, each with a trailing
                    // "+". A toolbar with neither name gets no key and is never listed.
                    // A duplicate key gets further "+" characters appended until it is unique, so
                    // two toolbars with the same name in the same file are both listed.
                    var str = "";
                    var containerName = toolbar.Name.GetText(Locale.English_US);

                    if (!string.IsNullOrEmpty(containerName))
                    {
                        str += containerName;
                        str += "+";
                    }

                    var fileName = file.Name.GetText(Locale.English_US);

                    if (!string.IsNullOrEmpty(fileName))
                    {
                        str += fileName;
                        str += "+";
                    }

                    if (!string.IsNullOrEmpty(str))
                    {
                        // Lowercased so that searches ignore case. For example, toolbar "Main" in
                        // file "Default" gets the key "main+default+".
                        var key = str.ToLowerInvariant();
                        while (ToolbarsByTag.ContainsKey(key))
                            key += "+";
                        ToolbarsByTag.Add(key, toolbar);
                    }
                }
            }
        }

        // Goes through the setter so that every keyed toolbar fills VisibleToolbars at the start.
        SearchString = string.Empty;
    }
}

#endregion
