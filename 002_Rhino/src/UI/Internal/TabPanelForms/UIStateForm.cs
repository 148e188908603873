/*
 * Live diagnostic table of an instance's UIState: the mouse location, hover and selection info,
 * context and drag IDs, and key and button state. The view model rebuilds the name/value list from
 * BuildProperties every 0.1 seconds on a UITimer and raises PropertyChanged. The form answers by
 * reloading every grid row. Closing the form stops and disposes the timer.
 */
using System.Text;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.TabPanelForms;

internal sealed class UIStateForm : ToolbarForm
{
  private UIViewModel Model => (UIViewModel) DataContext;

  public UIStateForm(UIInstance instance) : base(instance)
  {
    DataContext = new UIViewModel(instance);
    InitLayout();
    // The timer is owned by the view model but released here, on close, so it stops firing into a
    // closed form.
    Closed += (_, __) =>
    {
      Model.Timer.Stop();
      Model.Timer.Dispose();
    };
  }

  private void InitLayout()
  {
    var grid = new GridView
    {
      Columns =
      {
        new GridColumn
        {
          HeaderText = Localization.LocalizeString("Name", 4886),
          DataCell = new TextBoxCell(nameof(NamedProperty.Name)),
        },
        new GridColumn
        {
          HeaderText = Localization.LocalizeString("Value", 4887),
          DataCell = new TextBoxCell(nameof(NamedProperty.Value)),
        },
      },
    };
    grid.BindDataContext(
      g => g.DataStore,
      Binding.Property((UIViewModel vm) => vm.Items).Convert(i => (IEnumerable<object>)i)
    );
    Content = grid;
    // Items stays the same list object and is filled again in place, so the grid is told to
    // re-read rows 0 to count−1 on every change.
    Model.PropertyChanged += (_, __) =>
    {
      grid.ReloadData(Enumerable.Range(0, grid.DataStore.Count()));
    };
  }

  private record struct NamedProperty(string Name, string Value);

  private sealed class UIViewModel : SimpleViewModel
  {
    private UIInstance Instance { get; }
    public List<object> Items { get; }
    public UITimer Timer { get; }

    public UIViewModel(UIInstance instance)
    {
      // Interval is in seconds, giving ten refreshes per second.
      Timer = new UITimer { Interval = 0.1d };
      Instance = instance;
      // The list is filled once here and again by the UpdateModel call below, before the timer
      // starts.
      Items = new List<object>(BuildProperties());
      Timer.Elapsed += UpdateModel;
      UpdateModel(this, EventArgs.Empty);
      // Timer start is posted to the UI thread, so it runs after the constructor and the form's
      // bindings finish.
      Application.Instance.AsyncInvoke(Timer.Start);
    }

    /// <summary>
    /// A lazy iterator, so each value is read from the state only when UpdateModel enumerates it.
    /// </summary>
    private IEnumerable<object> BuildProperties()
    {
      var state = Instance.UIState;
      var info = state.Info;
      yield return new NamedProperty(nameof(state.CurrentMouseLocation), state.CurrentMouseLocation.ToString());
      yield return new NamedProperty($"{nameof(info.MouseOver)}.Id", info.MouseOver.Id.ToString());
      yield return new NamedProperty($"{nameof(info.MouseOver)}.ItemType", info.MouseOver.ItemType.Name);
      yield return new NamedProperty($"{nameof(info.MouseOver)}.ControlType", info.MouseOver.ControlType.Name);
      yield return new NamedProperty($"{nameof(info.Selected)}.Id", info.Selected.Id.ToString());
      yield return new NamedProperty($"{nameof(info.Selected)}.ItemType", info.Selected.ItemType.Name);
      yield return new NamedProperty($"{nameof(info.Selected)}.ControlType", info.Selected.ControlType.Name);
      yield return new NamedProperty(nameof(info.ContextId), info.ContextId.ToString());
      yield return new NamedProperty(nameof(state.DraggingId), state.DraggingId.ToString());
      yield return new NamedProperty(nameof(state.MouseDownLocation), state.MouseDownLocation.ToString());
      yield return new NamedProperty(nameof(state.Modifiers), state.Modifiers.ToString());
      yield return new NamedProperty(nameof(state.Key), state.Key.ToString());
      yield return new NamedProperty(nameof(state.Buttons), state.Buttons.ToString());
      yield return new NamedProperty(nameof(state.MouseIsDown), state.MouseIsDown.ToString());
      yield return new NamedProperty(nameof(state.DragStarted), state.DragStarted.ToString());
      yield return new NamedProperty(nameof(state.ActiveDragging), state.ActiveDragging.ToString());
    }

    private void UpdateModel(object a, EventArgs _)
    {
      Items.Clear();
      Items.AddRange(BuildProperties());
      RaisePropertyChanged(nameof(Items));
    }
  }
}
