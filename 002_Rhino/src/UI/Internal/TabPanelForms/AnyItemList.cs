/*
 * A popup listing toolbars with a visibility checkbox, an icon column and the name, filtered by a
 * search box bound to the view model's SearchString. The grid's DataStore is bound to
 * VisibleToolbars. All keyboard control runs through the search box: Space toggles the selected
 * toolbar's visibility, Escape closes the form, Up and Down move the selection, and a row-0
 * selection is restored when none is left.
 */
namespace Rhino.UI.Internal.TabPanelForms;

internal sealed class AnyItemList: MenuForm
{
  internal static CommandReturnResult Show(UIInstance instance, Point location, Window parent)
  {
    var form = new AnyItemList(RuiCache.GlobalInstance) { Location = location, Owner = parent };
    form.Show();
    return CommandReturnResult.Success;
  }

  private ToolbarViewModel Model => (DataContext as ToolbarViewModel)!; 

  public AnyItemList(RuiCache cache)
  {
    SearchBox = new TextBox { AutoSelectMode = AutoSelectMode.OnFocus };
    // The view model is built on the first container of the first cached file and throws if either
    // is missing.
    DataContext = new ToolbarViewModel(cache, cache.Files.FirstOrDefault()?.Containers.FirstOrDefault() ?? throw new NullReferenceException("oops"));
    InitLayout();
    InitBindings();
    Padding = new Padding(4, 4);
  }

  // layout
  private TextBox SearchBox { get; }
  private GridView List { get; set; }


  /// <summary>
  /// Only the checkbox column is editable, and rows cannot be deleted.
  /// </summary>
  private void InitLayout()
  {
    // create controls
    var c = new CheckBoxCell() { Binding = Binding.Property((NewToolBar t) => t.Visible).ToBool(true, false, false) };
    var cn = new TextBoxCell
    {
      Binding = Binding.Property((NewToolBar t) => t.Name).Convert(n => n.GetText()),
    };
    var cc = new ImageViewCell { };
    List = new GridView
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
      Columns = { new GridColumn { DataCell = c, Editable = true }, new GridColumn { DataCell = cc, Width = 30 }, new GridColumn { DataCell = cn } },
      SelectedRow = 0,
    };
    // layout
    var l = new DynamicLayout();
    l.BeginVertical(new Padding(2,4), new Size(4, 4));
    // header
    l.Add(new Label { Text = "Toolbars" }, true, false);
    // body
    l.BeginScrollable(BorderType.None);
    l.Add(SearchBox, true, false);
    l.EndScrollable();
    l.Add(List, true, true);
    l.EndVertical();

    Content = l;
  }

  // interactivity: bindings + callbacks
  private void InitBindings()
  {
    SearchBox.BindDataContext(t => t.Text, Binding.Property((ToolbarViewModel vm) => vm.SearchString).Cast<string?>());
    // Handlers run in subscription order, so the default-selection check comes after Up and Down
    // have moved the row.
    SearchBox.KeyDown += ToggleSelected;
    SearchBox.KeyDown += Esc;
    SearchBox.KeyDown += MoveSelection;
    SearchBox.KeyDown += EnsureDefaultSelectionAfterEmpty;
    List.SelectedRowsChanged += EnsureDefaultSelection;
    List.BindDataContext(l => l.DataStore, Binding.Property((ToolbarViewModel vm) => vm.VisibleToolbars).Cast<object?>());
  }

  /// <summary>
  /// After any key, such as typing that refilters the list, an empty selection falls back to the
  /// first row.
  /// </summary>
  private void EnsureDefaultSelectionAfterEmpty(object? a, KeyEventArgs e)
  {
    if (List.SelectedRow >= 0)
      return;
    List.SelectedRow = 0;
  }

  private void EnsureDefaultSelection(object? a, EventArgs e)
  {
    if (!List.DataStore.Any())
      return;
    if (List.SelectedRow >= 0)
      return;
    List.SelectedRow = 0;
  }

  /// <summary>
  /// With 5 rows and row 4 selected, Down stays at 4, and Up at row 0 stays at 0; the key is marked
  /// handled so the text box does not act on it too.
  /// </summary>
  private void MoveSelection(object? a, KeyEventArgs e)
  {
    var key = e.KeyData;
    if (key is not (Keys.Up or Keys.Down))
      return;
    e.Handled = true;
    if (List.SelectedRow < 0)
      List.SelectedRow = 0;

    List.SelectedRow = key switch
    {
      Keys.Down => (List.SelectedRow < List.DataStore.Count() - 1) ? List.SelectedRow + 1 : List.SelectedRow,
      Keys.Up => (List.SelectedRow > 0) ? List.SelectedRow - 1 : List.SelectedRow,
      _ => List.SelectedRow,
    };
  }

  private void Esc(object? a, KeyEventArgs e)
  {
    if (e.KeyData != Keys.Escape)
      return;
    Close();
  }

  /// <summary>
  /// Space is marked handled so it is not typed into the search box, and the selected row is
  /// reloaded so its checkbox redraws.
  /// </summary>
  private void ToggleSelected(object? a, KeyEventArgs e)
  {
    // 1. get key presses
    if (e.KeyData is not Keys.Space)
      return;
    e.Handled = true;
    // 2. get selected node
    // 4. toggle
    if (List.SelectedItem is NewToolBar t)
      t.Visible = !t.Visible;
    List.ReloadData(List.SelectedRow); // reload data + invalidate + layout
    Invalidate(true);
  }

  /// <summary>
  /// Focusing the search box lets typing filter straight away.
  /// </summary>
  protected override void OnShown(EventArgs e)
  {
    base.OnShown(e);
    Focus();
    SearchBox.Focus();
  }
}
