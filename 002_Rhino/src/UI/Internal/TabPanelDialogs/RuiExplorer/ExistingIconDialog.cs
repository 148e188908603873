/*
 * Shows a resizable dialog for picking an icon already used by a toolbar or toolbar button, with a
 * search box above a grid of icon and name rows bound to an ExistingIconsViewModel. Typing waits
 * 60 ms and then asks the model to rebuild its filtered list, which the grid's data store follows
 * through its binding. Selecting a row enables the default button, and double-clicking a row
 * selects it and closes with Success. Callers then read SelectedIcon or TryGetIconElement. On
 * Windows the dialog hides while the application is inactive, and it drops that subscription when
 * it closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI.Forms;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System.Threading.Tasks;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
  class ExistingIconDialog : CommandDialog
  {

    private static IToolbarSettings TS => ToolbarSettings.Instance;

    /// <summary>
    /// Null whenever DataContext holds something other than an ExistingIconsViewModel; the
    /// constructor sets one.
    /// </summary>
    ExistingIconsViewModel Model => DataContext as ExistingIconsViewModel;
    #region Constructor and Setup

  public ExistingIconDialog()
    {
      Search = new SearchBox { PlaceholderText = Localization.LocalizeString("Search", 4737) };
      IconGrid = new GridView {RowHeight = 36};
      IconGrid.Columns.Add(new GridColumn {AutoSize = true, MinWidth = 36, HeaderText = Localization.LocalizeString("Icon", 4738), DataCell = new ImageViewCell("Image")});
      IconGrid.Columns.Add(new GridColumn {AutoSize = true, MinWidth = 60, HeaderText = Localization.LocalizeString("Name", 4739), DataCell = new TextBoxCell{Binding = Binding.Property<ToolBarRowItem,string>(tbri => tbri.Text)}});
      Padding = new Padding(4);
      Title = Localization.LocalizeString("Existing Icons", 4745);
      MinimumSize = new Size(200, 300);
      Size = new Size(200, 310);
      AutoSize = false;
      Maximizable = false;
      Minimizable = false;
      Resizable = true;
      ShowHelpButton = false;
      // The default button starts disabled and is enabled by UpdateDefaultEnabled once a row is
      // selected.
      DefaultButton ??= new Button();
      DefaultButton.Enabled = false;
      SavePosition = false;

      // The view model's constructor already loads and filters every icon, so the grid has rows as
      // soon as InitializeComponent binds it.
      DataContext = new ExistingIconsViewModel();

      InitializeComponent();
    }
    
    #endregion

    #region Control contents

    SearchBox Search { get; }

    GridView IconGrid { get; }

    /// <summary>
    /// Ignores handled clicks, non-primary buttons and non-row cells; otherwise selects the clicked
    /// row so SelectedIcon reflects it before closing with Success.
    /// </summary>
    private void ClickAndClose(object e, GridCellMouseEventArgs m)
    {
        base.OnMouseDoubleClick(m);
        if (m.Handled || m.Buttons != MouseButtons.Primary || m.Item is not ToolBarRowItem)
            return;
        IconGrid.SelectedRow = m.Row;
        m.Handled = true;
        Close(Rhino.Commands.Result.Success);
    }

    /// <summary>
    /// Null when no row is selected.
    /// </summary>
    public ToolbarIcon SelectedIcon => (IconGrid.SelectedItem as ToolBarRowItem)?.Icon;
    /// <summary>
    /// Binds the search text to the model's SearchString and the grid to FilteredItems;
    /// UpdateFilter replaces that collection and raises a change, which resets the grid's rows.
    /// </summary>
    private void InitializeComponent()
    {
      Search.BindDataContext(su => su.Text, (ExistingIconsViewModel vm) => vm.SearchString);
      Search.TextChanged += UpdateSearch;
      IconGrid.BindDataContext(ig => ig.DataStore, Binding.Property((ExistingIconsViewModel vm) => vm.FilteredItems).Cast<IEnumerable<object>>());
      IconGrid.SelectionChanged += UpdateDefaultEnabled;
      IconGrid.CellDoubleClick += ClickAndClose;
      Content = new TableLayout
      {
      Spacing = new Size(4, 4),
      Rows =
      {
        new TableRow{ScaleHeight = false,Cells ={new TableCell(Search)}},
        new TableRow{ScaleHeight = true,Cells ={new TableCell(IconGrid)}},
      }
      };
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      Search.Focus();
      // Moves the dialog only when TryGetOnScreen yields an on-screen rectangle.
      if (this.TryGetOnScreen(out var rect))
      {
        Location = (Point)rect.Location;
      }

      if (!HostUtils.RunningOnWindows)
        return;

      // Removing first keeps a repeated OnShown from subscribing the handler twice.
      Eto.Forms.Application.Instance.IsActiveChanged -= ToggleVisibility;
      Eto.Forms.Application.Instance.IsActiveChanged += ToggleVisibility;
      
    }

    protected override void OnLoad(EventArgs e)
    {
      this.RestorePosition(typeof(ExistingIconDialog));
      base.OnLoad(e);
    }

    /// <summary>
    /// Once the dialog is closed it unsubscribes itself; otherwise visibility mirrors whether the
    /// application is active.
    /// </summary>
    private void ToggleVisibility(object sender, EventArgs e)
    {
      if (IsClosed)
      {
        Eto.Forms.Application.Instance.IsActiveChanged -= ToggleVisibility;
        return;
      }      
      
      Visible = Eto.Forms.Application.Instance.IsActive;

      this.Topmost = true;
    }

    private bool IsClosed { get; set; } = false;

    /// <summary>
    /// Unsubscribing and setting IsClosed before the base call keeps activation changes from
    /// showing the closed dialog again.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
      Eto.Forms.Application.Instance.IsActiveChanged -= ToggleVisibility;
      IsClosed = true;
      ((Window)this).SavePosition(typeof(ExistingIconDialog));
      base.OnClosing(e);
    }

    void UpdateDefaultEnabled(object sender, EventArgs e)
    {
      DefaultButton.Enabled = IconGrid.SelectedItem != null;
    }

    bool SearchInProgess { get; set; }

    /// <summary>
    /// After a 60 ms delay the model refilters, reading SearchString, which is bound to the search
    /// box text.
    /// </summary>
    private async void UpdateSearch(object sender, EventArgs e)
    {
        if (SearchInProgess)
        {
            return;
        }
        try
        {
            await Task.Delay(60);
            Model.UpdateFilter();
            SearchInProgess = false;
        }
        catch { }
    }
    #endregion

    /// <summary>
    /// Returns false with both outputs null when nothing is selected or the conversion throws.
    /// </summary>
    public bool TryGetIconElement(out string svgString, out Bitmap bitmap)
    {
        svgString = null;
        bitmap = null;

        try
        {
            if (SelectedIcon == null)
            {
                return false;
            }

            return SelectedIcon.TryGetIconAsBasics(out svgString, out bitmap);
        }
        catch { }
        return false;
    }

  }
}
