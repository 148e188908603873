/*
 * Pop-up menu form that lists the toolbars of one container, each row showing a visibility
 * checkbox, an icon and a name, with a search box above the list. Show needs the Option to hold a
 * container; it builds the form over the global RuiCache and shows it without waiting for it to
 * close. The constructor sets DataContext to a ContainerContentsViewModel before InitLayout and
 * InitBindings run, and InitBindings needs the List that InitLayout creates. Keys typed in the
 * search box drive the list: Up and Down move the selection, Enter toggles the selected toolbar's
 * visibility, and Escape closes the form.
 */
using Eto.Drawing;
using Eto.Forms;
using Rectangle = Eto.Drawing.Rectangle;
using Keys = Eto.Forms.Keys;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using System.Diagnostics.CodeAnalysis;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using WindowStyle = Eto.Forms.WindowStyle;

namespace Rhino.UI.Internal.TabPanelForms;

internal sealed class AllToolbarsList : MenuForm
{

    /// <summary>
    /// Returns Failure when the Option is empty; otherwise returns Success as soon as the form is
    /// shown.
    /// </summary>
    internal static CommandReturnResult Show(UIInstance instance, Point location, Window parent, Option<ContainerData> dataContext)
    {
        if (dataContext is not Some<ContainerData> container)
            return CommandReturnResult.Failure("dataContext is none");

        var dialog = new AllToolbarsList(RuiCache.GlobalInstance, container.Value, instance)
        {
            Location   = location,
            Owner      = parent
        };

        dialog.Show();

        return CommandReturnResult.Success;
    }
    private UIInstance Instance { get; }
    #region Controls
    /// <summary>
    /// Null whenever DataContext is not a ContainerContentsViewModel.
    /// </summary>
    private ContainerContentsViewModel Model => DataContext as ContainerContentsViewModel;
    /// <summary>
    /// Selecting the existing text on focus lets new typing replace the previous search.
    /// </summary>
    private TextBox SearchBox { get; } = new() { AutoSelectMode = AutoSelectMode.OnFocus };
    #endregion
    #region Constructors
    public AllToolbarsList(RuiCache cache, ContainerData data, UIInstance instance)
    {
        Instance          = instance;
        // Child controls take this DataContext, so the BindDataContext calls in InitBindings read
        // from this view model.
        DataContext       = new ContainerContentsViewModel(instance, cache, data);
        BackgroundColor = Colors.Transparent;
        InitLayout();
        InitBindings();
    }

    private GridView List { get; set; }

    private void InitLayout()
    {
        MinimumSize = new(220, 380);

        // Only this column is marked Editable, so clicking its checkbox writes back to Visible.
        var readyC = new CheckBoxCell
        {
            Binding = Binding.Property((ToolbarViewModel vm) => vm.Visible).ToBool(true, false, false)
        };
        var nameC = new TextBoxCell
        {
            Binding = Binding.Property((ToolbarViewModel vm) => vm.Name)
        };
        // The view model wraps its image, so Convert unwraps Value for the cell.
        var iconC = new ImageViewCell
        {
            Binding = Binding.Property((ToolbarViewModel vm) => vm.Image).Convert(i => i.Value)
        };

        // Single, optional selection with no header, grid lines or item deletion; it starts on row
        // 0.
        List = new()
        {
            Border               = BorderType.None,
            ShowHeader           = false,
            GridLines            = GridLines.None,
            AllowDrop            = false,
            AllowMultipleSelection = false,
            AllowEmptySelection  = true,
            CanDeleteItem        = _ => false,
            Height               = 400,
            Columns              = { new() { DataCell = readyC, Editable = true }, new() { DataCell = iconC }, new() { DataCell = nameC } },
            SelectedRow          = 0
        };

        var layout = new DynamicLayout();
        // Padding of 2 horizontally and 4 vertically, with 4 pixels of spacing between cells.
        layout.BeginVertical((Eto.Drawing.Padding)new(2, 4), (Eto.Drawing.Size)new(4, 4));
        layout.Add(new Label { Text = "Toolbars", TextAlignment = TextAlignment.Left }, xscale: true, yscale: false);
        layout.BeginScrollable(BorderType.None);
        layout.Add(SearchBox, xscale: true, yscale: false);
        layout.EndScrollable();
        layout.Add(List, xscale: true, yscale: true);
        layout.EndVertical();

        // A background alpha of 245 keeps the rounded panel nearly opaque over the form's
        // transparent background.
        Content = new RoundedPanel(4)
        {
            BackgroundColor = MenuForm.TS.Style.Background with { Ab = 245 },
            Content = layout
        };
    }
    #endregion
    #region Bindings
    private void InitBindings()
    {
        if (List == null) return;

        // Binds the box text to the view model's SearchString; Cast adapts the binding to the
        // string type that Text uses.
        SearchBox
            .BindDataContext(t => t.Text,
                             Binding.Property((ContainerContentsViewModel vm) => vm.SearchString).Cast<string>());

        // The handlers run in this order on every key press, and each one returns early for keys
        // it does not handle.
        SearchBox.KeyDown += ToggleSelected;
        SearchBox.KeyDown += Esc;
        SearchBox.KeyDown += MoveSelection;
        SearchBox.KeyDown += EnsureDefaultSelectionAfterEmpty;

        List.SelectedRowsChanged += EnsureDefaultSelection;

        // DataStore expects IEnumerable of object, hence the Cast on VisibleToolbars.
        List
            .BindDataContext(l => l.DataStore, Binding.Property((ContainerContentsViewModel vm) => vm.VisibleToolbars)
                                                      .Cast<object>());
    }

    /// <summary>
    /// After any key press, if the list has no selection (SelectedRow is -1), this selects the
    /// first row again.
    /// </summary>
    private void EnsureDefaultSelectionAfterEmpty(object? a, KeyEventArgs e)
    {
        if (List == null) return;
        if (List.SelectedRow >= 0) return; // already have selection

        List.SelectedRow = 0;
    }

    /// <summary>
    /// Setting SelectedRow here raises SelectedRowsChanged again, but the second call returns early
    /// because a row is now selected.
    /// </summary>
    private void EnsureDefaultSelection(object? a, EventArgs e)
    {
        if (List == null) return;
        if (!List.DataStore.Any()) return; // empty list - leave it alone
        if (List.SelectedRow >= 0) return; // already have selection

        List.SelectedRow = 0; // default to first item
    }

    /// <summary>
    /// With 5 rows, Down on row 4 stays at 4 and Up on row 2 moves to 1.
    /// </summary>
    private void MoveSelection(object? a, KeyEventArgs e)
    {
        if (List == null) return;
        var key = e.KeyData;
        if (key != Keys.Up && key != Keys.Down) return;

        // Marking the key handled keeps the text box from acting on Up and Down itself.
        e.Handled = true;

        // If nothing is selected yet, start at the top
        if (List.SelectedRow < 0)
        {
            // Starting from row 0 means a first Down press in this call moves straight to row 1.
            List.SelectedRow = 0;
        }

        List.SelectedRow = e.KeyData switch
        {
            Keys.Down when List.SelectedRow < List.DataStore.Count() - 1 => List.SelectedRow + 1,
            Keys.Up when List.SelectedRow > 0 => List.SelectedRow - 1,
            _ => List.SelectedRow
        };
    }

    /// <summary>
    /// Escape is not marked handled, so the handlers subscribed after this one still run before the
    /// form closes.
    /// </summary>
    private void Esc(object? a, KeyEventArgs e)
    {
        if (e.KeyData != Keys.Escape) return;
        this.Close();
    }

    /// <summary>
    /// Enter flips Visible on the selected toolbar; with no selection nothing flips, but the reload
    /// and repaint still happen.
    /// </summary>
    private void ToggleSelected(object? a, KeyEventArgs e)
    {
        if (List == null) return;
        if (e.KeyData != Keys.Enter) return;

        e.Handled = true;

        if (List.SelectedItem is ToolbarViewModel vm)
            vm.Visible = !(vm.Visible);

        // causes binding to try and rebind
        List.ReloadData(List.SelectedRow);
        // Repaints the form and its children so the toggled checkbox shows its new state.
        this.Invalidate(true); // notifies to repaint
    }
    #endregion
    #region Event Handlers
    /// <summary>
    /// Focuses the form first and then the search box, so typing goes to the search as soon as the
    /// form appears.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        Focus();
        SearchBox.Focus();
    }
    #endregion
}
