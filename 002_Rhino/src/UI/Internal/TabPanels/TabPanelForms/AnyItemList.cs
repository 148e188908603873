/*
 * Shows a small floating list of toolbars, filtered by a search box, with a check box on each row
 * that shows and toggles that toolbar's Visible flag. Show builds the form from the cache and
 * returns at once. The search box is bound two-way to ToolbarViewModel.SearchString, which
 * rebuilds VisibleToolbars, the grid's data store. The search box also handles the keyboard: Up
 * and Down move the grid selection, Enter flips visibility and Escape closes, while focus stays in
 * the text field.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.Contracts;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanels.Native.TabApi;

namespace Rhino.UI.Internal.TabPanels.TabPanelForms;

internal sealed class AnyItemList : MenuForm
{
    /// <summary>
    /// The form is shown non-modally, so Success means only that the list was opened, not that any
    /// toolbar changed.
    /// </summary>
    static internal CommandReturnResult Show(UIInstance instance, Point location, Window parent)
    {
        var dialog = new AnyItemList(instance.State.Cache)
        {
            Location = location,
            Owner = parent
        };
        dialog.Show();
        return CommandReturnResult.Success;
    }

    ToolbarViewModel? Model => DataContext as ToolbarViewModel;

    public AnyItemList(RuiCache cache)
    {
        // The container is the first container of the first file. A cache with no files, or whose
        // first file has no containers, throws here before any layout is built.
        var container = cache.Files.FirstOrDefault()?.Containers.FirstOrDefault();
        if (container == null)
            throw new System.NullReferenceException("oops");

        DataContext = new ToolbarViewModel(cache, container);
        InitLayout();
        InitBindings();
        Padding = new Padding(4, 4);
    }

    private TextBox SearchBox { get; } = new TextBox
    {
        AutoSelectMode = AutoSelectMode.OnFocus,
    };
    /// <summary>
    /// Assigned in InitLayout and dereferenced in InitBindings, so the constructor has to call them
    /// in that order.
    /// </summary>
    private GridView List { get; set; } = null!;

    private void InitLayout()
    {

        var checkBoxCell = new CheckBoxCell
        {
            Binding = Binding.Property((NewToolBar t) => t.Visible).ToBool(true, false, false),
        };
        var nameCell = new TextBoxCell
        {
            Binding = Binding.Property((NewToolBar t) => t.Name).Convert(n => n.GetText())
        };
        var imageCell = new ImageViewCell
        {

        };

        var gridView = new GridView
        {
            Border = BorderType.None,
            ShowHeader = false,
            GridLines = GridLines.None,
            AllowDrop = false,
            AllowMultipleSelection = false,
            AllowEmptySelection = true,
            CanDeleteItem = _ => false,
            Height = 400,
            Width = 220,
            Columns =
            {
                new GridColumn
                {
                    DataCell = checkBoxCell,
                    Editable = true
                },
                new GridColumn
                {
                    DataCell = imageCell,
                    Width = 30
                },
                new GridColumn
                {
                    DataCell = nameCell,
                },
            },
            SelectedRow = 0
        };

        List = gridView;

        var layout = new DynamicLayout();
        layout.BeginVertical(new Padding(2, 4), new Size(4, 4));
        layout.Add(new Label { Text = "Toolbars" }, true, false);
        layout.BeginScrollable(BorderType.None);
        layout.Add(SearchBox, true, false);
        layout.EndScrollable();
        layout.Add(List, true, true);
        layout.EndVertical();

        Content = layout;
    }

    private void InitBindings()
    {
        // The binding is two-way, so every keystroke writes SearchString and re-filters the rows
        // the grid shows.
        SearchBox.BindDataContext(
            c => c.Text,
            Binding.Property<ToolbarViewModel, string>(vm => vm.SearchString).Cast<string>(),
            DualBindingMode.TwoWay);

        // Handlers run in the order they are subscribed, and each returns early for keys it does
        // not handle. EnsureDefaultSelectionAfterEmpty runs after them on every key and selects
        // row 0 whenever nothing is selected.
        SearchBox.KeyDown += ToggleSelected;
        SearchBox.KeyDown += Esc;
        SearchBox.KeyDown += MoveSelection;
        SearchBox.KeyDown += EnsureDefaultSelectionAfterEmpty;

        // Whenever a selection change leaves no row selected while rows exist, row 0 is selected
        // again.
        List.SelectedRowsChanged += EnsureDefaultSelection;

        List.BindDataContext(
            l => l.DataStore,
            Binding.Property<ToolbarViewModel, ObservableCollection<NewToolBar>>(vm => vm.VisibleToolbars)
            .Cast<object>());
    }

    private void EnsureDefaultSelectionAfterEmpty(object? a, KeyEventArgs e)
    {
        if (List.SelectedRow >= 0) return;
        List.SelectedRow = 0;
    }

    private void EnsureDefaultSelection(object? a, System.EventArgs e)
    {
        if (!List.DataStore.Any())
            return;

        if (List.SelectedRow >= 0) return;
        List.SelectedRow = 0;
    }

    private void MoveSelection(object? a, KeyEventArgs e)
    {
        if (e.KeyData != Keys.Down && e.KeyData != Keys.Up) return;
        // Marked handled so the text box does not also act on the arrow key.
        e.Handled = true;

        // With no selection, row 0 becomes the starting point, so the first Down lands on row 1.
        if (List.SelectedRow < 0)
        {
            List.SelectedRow = 0;
        }

        // The index is clamped at both ends. With 3 rows and row 2 selected, Down leaves row 2;
        // with row 0 selected, Up leaves row 0.
        List.SelectedRow = e.KeyData switch
        {
            Keys.Down when List.SelectedRow < List.DataStore.Count() - 1 => List.SelectedRow + 1,
            Keys.Up when List.SelectedRow > 0 => List.SelectedRow - 1,
            _ => List.SelectedRow
        };
    }

    private void Esc(object? a, KeyEventArgs e)
    {
        if (e.KeyData != Keys.Escape) return;

        Close();
    }

    private void ToggleSelected(object? a, KeyEventArgs e)
    {
        if (e.KeyData != Keys.Enter) return;
        e.Handled = true;

        if (List.SelectedItem is NewToolBar toolBar)
        {
            toolBar.Visible = !toolBar.Visible;
        }
        // Reloads only the selected row so its check box redraws with the flipped Visible value.
        List.ReloadData(List.SelectedRow);

        Invalidate(true);
    }

    protected override void OnShown(System.EventArgs e)
    {
        base.OnShown(e);
        // Focuses the form first and then the search box, so typing goes straight into the filter.
        Focus();
        SearchBox.Focus();
    }
}
