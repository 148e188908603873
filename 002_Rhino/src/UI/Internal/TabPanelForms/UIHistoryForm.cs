/*
 * Floating form that lists the undo/redo history of the UI state as a one-column grid of times.
 * Selecting an earlier or later entry asks UIInstance.State to jump to that record's serial
 * number. The view model rebuilds its list when it is constructed and again each time the global
 * event queue raises "undoredo". It lists undo records first, then a "Current" entry for the live
 * cache, then redo records, and selects the current entry.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using Rhino.Commands;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.Internal.Queues;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Result = Rhino.Commands.Result;

namespace Rhino.UI.Internal.TabPanelForms;

internal class UIHistoryForm : ToolbarForm
{
  /// <summary>
  /// Always reports Success; the form is shown without an owner or modal wait.
  /// </summary>
  public static Result Show(UIInstance instance, Point location)
  {
    new UIHistoryForm(instance) {Location = location}.Show();
    return Result.Success;
  }

  private UIHistoryViewModel Model => DataContext as UIHistoryViewModel;

  private UIHistoryForm(UIInstance instance) : base(instance)
  {
    UndoRedoGrid = new GridView
    {
      AllowMultipleSelection = false,
      Columns = { new GridColumn
        {
          HeaderText = Localization.LocalizeString("Date", 4884),
          DataCell = new TextBoxCell(nameof(UIHistoryViewModel.UndoRedoElement.CreatedAt)),
        }
      },
    };
    DataContext = new UIHistoryViewModel();
    InitLayout();
  }

  private GridView UndoRedoGrid { get; }

  private void InitLayout()
  {
    var layout = new DynamicLayout();
    layout.BeginVertical();
    layout.Add(UndoRedoGrid, true, true);
    layout.EndVertical();
    Content = layout;
    InitBindings();
  }

  private void InitBindings()
  {
    // The grid's data store and selected row both follow the view model, so rebuilding the model
    // also moves the selection to the current row.
    UndoRedoGrid.BindDataContext(
      (GridView g) => g.DataStore,
      Binding.Property((UIHistoryViewModel vm) => vm.Elements).Cast<object>()
    );
    UndoRedoGrid.BindDataContext(
      (GridView g) => g.SelectedRow,
      Binding.Property((UIHistoryViewModel vm) => vm.SelectedRow)
    );
    UndoRedoGrid.SelectedRowsChanged += ChangeHistory;
  }

  /// <summary>
  /// Ignores cases where nothing is selected, where the selection equals the model's row (the
  /// selection set by the binding) or where the "Current" entry is chosen. Only a real change of
  /// entry reaches SetUndoStateTo.
  /// </summary>
  private void ChangeHistory(object sender, EventArgs e)
  {
    if (UndoRedoGrid.SelectedRow < 0)
      return;
    if (Model.SelectedRow == UndoRedoGrid.SelectedRow)
      return;
    if (UndoRedoGrid.SelectedItem is not UIHistoryViewModel.UndoRedoElement element || element.IsCurrent)
      return;

    UIInstance.State.SetUndoStateTo(element.SerialNumber);
  }
}

internal class UIHistoryViewModel : SimpleViewModel
{
  public int SelectedRow { get; set; }
  public ObservableCollection<UndoRedoElement> Elements { get; private set; } = new();

  public UIHistoryViewModel()
  {
    Update(this);
    EventQueue.GlobalInstance.Listen<UIHistoryViewModel>("undoredo", this, Update);
  }

  /// <summary>
  /// The cache constructor builds the "Current" entry, which has IsCurrent true and SerialNumber
  /// left at 0.
  /// </summary>
  internal record UndoRedoElement
  {
    public UndoRedoElement(DataState.RuiUndoRecord record)
    {
      CreatedAt = record.CreatedAt.ToShortTimeString();
      SerialNumber = record.SerialNumber;
      RuiCache = record.Cache;
    }

    public UndoRedoElement(RuiCache record)
    {
      CreatedAt = Localization.LocalizeString("Current", 4885);
      IsCurrent = true;
      RuiCache = record;
    }

    public string CreatedAt { get; } = string.Empty;
    public RuiCache RuiCache { get; }
    public uint SerialNumber { get; }
    public bool IsCurrent { get; }
  }

  private static void Update(UIHistoryViewModel model)
  {
    var collection = new List<UndoRedoElement>();
    foreach (var record in UIInstance.State.AvailableUndo)
      collection.Add(new UndoRedoElement(record));
    collection.Add(new UndoRedoElement(RuiCache.GlobalInstance));
    foreach (var record in UIInstance.State.AvailableRedo)
      collection.Add(new UndoRedoElement(record));

    // Elements is replaced rather than changed in place, and its setter raises no notification, so
    // the two RaisePropertyChanged calls below are what make the bindings refresh.
    model.Elements = new ObservableCollection<UndoRedoElement>(collection);
    // With 3 undo records, rows 0–2 are undo entries and row 3 is "Current", so SelectedRow
    // becomes 3.
    model.SelectedRow = UIInstance.State.AvailableUndo.Count; // the "Current" row
    model.RaisePropertyChanged(nameof(Elements));
    model.RaisePropertyChanged(nameof(SelectedRow));
  }
}
