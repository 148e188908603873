/*
 * Shows the RUI files as a one-column grid whose rows are built from the view model's file list.
 * The list passes through FilterAndSortRuis, which keeps rows that match the search, sorts them
 * and supplies a placeholder row when nothing is left. Raising a RuiFiles change, as ReloadGrid
 * and the search handler lead to, rebuilds every row. The selected row is copied into the shared
 * UI state so the breadcrumbs and other pages follow it.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

partial class OverviewContainer
{
    public void InitializeComponent()
    {
        this.RowHeight = Current.OS == OS.Windows ? -1 : 120;
        this.ShowHeader = false;
        this.AllowColumnReordering = false;
        this.AllowEmptySelection = true;
        this.AllowMultipleSelection = false;
        this.AllowDrop = false;
        this.GridLines = GridLines.None;

        this.Columns.Add(new GridColumn
        {
            DataCell = new RuiCell(Model.Parent, this.GetContextMenuItems),
            Resizable = false,
            Editable = false,
            Expand = true
        });

        this.BindDataContext(c => c.DataStore, Binding.Property((OverviewViewModel vm) => vm.RuiFiles).Convert(FilterAndSortRuis));
        this.ContextMenu = GetInternalContextMenu();

        this.CellClick += SelectClickedRow;
        this.CellDoubleClick += DoubleClick;

        Model.PropertyChanged += UpdateSearch;
    }

    void ReloadGrid()
    {
        // Raising RuiFiles reruns FilterAndSortRuis and builds fresh RuiDataContext rows, so name
        // suffixes such as the permission note are computed again.
        Model.RaisePropertyChanged(nameof(Model.RuiFiles));
        Invalidate(true);
    }

    protected override void OnSelectionChanged(EventArgs e)
    {
        base.OnSelectionChanged(e);

        if (SelectedItem is null)
        {
            Model.Parent.Instance.UIState.SetSelected(null);
        }

        // The placeholder row is not a RuiDataContext, so selecting it leaves the breadcrumbs
        // unchanged.
        if (SelectedItem is not RuiDataContext context) return;

        Model.Parent.Instance.UIState.SetSelected(context.File);
        Navigation.UpdateBreadCrumbs(this);
    }

    IEnumerable<object> FilterAndSortRuis(IEnumerable<RuiFile> collection)
    {
        if (collection is null) return null;

        var list = new List<RuiDataContext>();
        foreach (var rui in collection)
        {
            // A row is kept when this flag ends up true: the search is empty, or the lower-cased
            // name or id contains it.
            var filterOut = false;
            var filter = Model?.SearchString?.ToLowerInvariant() ?? string.Empty;
            filterOut |= string.IsNullOrEmpty(filter);
            filterOut |= rui.Name.GetText().ToLowerInvariant().Contains(filter);
            filterOut |= rui.Id.ToString().ToLowerInvariant().Contains(filter);
            if (!filterOut) continue;

            list.Add(new RuiDataContext(rui));
        }

        list = list.OrderBy(f => f.Name).ToList();
        // Moves the default RUI to the top after the name sort, so it always leads the list.
        for (var i = 0; i < list.Count; i++)
        {
            var row = list[i];
            if (row.File.Id != RuiFile.DefaultRuiId) continue;
            list.RemoveAt(i);
            list.Insert(0, row);
            break;
        }

        ObservableCollection<object> controls = new(list);

        // An empty result gets one NonExistantNode, which the cell draws as the "Nothing found"
        // view.
        if (controls.Count == 0) controls.Add(new NonExistantNode());

        return controls;
    }



    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            Model?.Dispose();
        }

        base.Dispose(disposing);
    }

    void DoubleClick(object sender, GridCellMouseEventArgs e)
    {
        if (e.Buttons != MouseButtons.Primary) return;

        EditSelectedRuiFile(sender, EventArgs.Empty);
    }

    void UpdateSearch(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(Model.SearchString)) return;

        Model.UpdateSearch();
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        if (RuiCache.GlobalInstance.Files.Count <= 0) return;

        SelectedRow = 0;
    }

    Window ParentOrMainWindow => ParentWindow ?? RhinoEtoApp.MainWindowForDocument(RhinoDoc.FromRuntimeSerialNumber(Model.Parent.Instance.DocumentSerialNumber)) ?? RhinoEtoApp.MainWindow;

    void SelectClickedRow(object sender, GridCellMouseEventArgs e)
    {
        if (e.Row < 0) return;

        this.SelectRow(e.Row);
    }
}
