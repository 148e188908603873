/*
 * Shows the tab panel containers in one of two modal dialogs. Browse lists a checkbox per
 * container that shows or hides it in a document at once. Select lists containers in a grid and
 * returns the chosen ones. Each static entry point builds the panel through a private constructor
 * and hosts it in a TabPanelModalDialog. In select mode the grid binds its rows and selection to
 * an ItemsViewModel set as DataContext, and Select reads the chosen collections from it after a
 * successful close.
 */
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Controls;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
 internal class TabPanelBrowser : TabPanelModalDialogPanel
 {

  static public Result Browse(RhinoDoc doc, Control owner)
  {
   using var dialog = new TabPanelModalDialog(
    Localization.LocalizeString("Containers", typeof(TabPanelBrowser).Assembly, 1965),
    true, new Size(210, 200), new TabPanelBrowser(doc))
   {
    ShowHelpButton = false,
    Buttons = CommandDialog.ShowButtons.Close
   };
   return dialog.ShowModal(TabPanelModalDialog.CalculateOwner(owner));
  }
  static public Result Select(string caption, Control owner,
   TabPanelCollection defaultCollection,
   bool allowMultipleSelection, out TabPanelCollection[] selected)
  {
   // The out array starts empty, so a caller gets a non-null result even when the dialog is
   // cancelled.
   selected = new TabPanelCollection[0];
   if (string.IsNullOrEmpty(caption))
   {
    caption = Localization.LocalizeString("Select Container", typeof(TabPanelBrowser).Assembly, 1966);
   }
   var panel = new TabPanelBrowser(defaultCollection, allowMultipleSelection);
   using var dialog = new TabPanelModalDialog(caption, true, new Size(210, 200), panel)
   {
    ShowHelpButton = false
   };
   var result = dialog.ShowModal(TabPanelModalDialog.CalculateOwner(owner));
   if (result == Result.Success)
   {
    // Read from the panel's view model only on Success; the grid binding has kept SelectedItems in
    // step with the user's choice.
    selected = panel.ViewModel.SelectedCollections;
   }
   return result;
  }
  private TabPanelBrowser(TabPanelCollection defaultCollection, bool allowMultipleSelection)
  {
   var gridView = CreateGridView(allowMultipleSelection);
   Content = gridView;
   var viewModel = new ItemsViewModel(defaultCollection);
   DataContext = viewModel;
   // Finds the row whose collection compares equal with ==, so the dialog can open with the
   // default container highlighted.
   var defCol = defaultCollection == null ? null : viewModel.Collections.FirstOrDefault(i => i.Collection == defaultCollection);
   if (defCol != null)
   {
    var gridRow = viewModel.Collections.IndexOf(defCol);
    // IndexOf gives -1 if the item is missing, which would be an invalid row.
    if (gridRow >= 0)
    {
     gridView.SelectRow(gridRow);
     gridView.ScrollToRow(gridRow);
    }
   }
  }

  public override bool ValidateOnClose()
  {
   // Something needs to be selected before the window closes.
   var selectionCount = ViewModel?.SelectedItems?.Count() ?? 1;
   // In browse mode DataContext is not an ItemsViewModel, so ViewModel is null, the count falls
   // back to 1 and the dialog closes freely.
   if (selectionCount < 1)
   {
    MessageBox.Show(ParentWindow,
     Localization.LocalizeString("You must select a container before closing the dialog.", true, 1967));
   }
   return selectionCount > 0;
  }

  TabPanelBrowser.ItemsViewModel ViewModel => DataContext as ItemsViewModel;
  GridView CreateGridView(bool allowMultipleSelection)
  {
   var textboxCell = new TextBoxCell
   {
    Binding = Binding.Property((ItemViewModel m) => m.Text)
   };
   var gridView = new GridView
   {
    Height = 150,
    ShowHeader = false,
    AllowMultipleSelection = allowMultipleSelection,
    Columns =
    {
     new GridColumn
     {
      DataCell = textboxCell,
      Expand = true
     }
    }
   };
   // Two-way link: the grid's rows come from Collections, and its selection writes back through
   // the SelectedItems setter.
   gridView.BindDataContext(c => c.DataStore, (ItemsViewModel m) => m.Collections);
   gridView.BindDataContext(c => c.SelectedItems, (ItemsViewModel m) => m.SelectedItems);
   // Double-click accepts the dialog only in single-selection mode, where one click already picks
   // the whole answer.
   if (!allowMultipleSelection)
   {
    gridView.CellDoubleClick += (s, e) =>
    {
     ClickOkButton();
    };
   }
   return gridView;
  }

  private RhinoDoc Document { get; }
  private TabPanelBrowser(RhinoDoc doc)
  {
   this.Document = doc;
   var list = TabPanelCollections.GetListOfCollections();
   var rhp = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
   foreach (var i in list)
   {

    var collection = TabPanelCollections.FromRuntimeId(i.Item2);

    // Analysis and core panels get no checkbox; a null collection still gets one, left unchecked.
    if (collection != null && TabPanelUtilities.IsAnalysisOrCorePanelId(collection.ControlId)) continue;

    var checkBox = new CheckBox
    {
     Text = i.Item1,
     Tag = i.Item2,
        Checked = collection?.State(Document)?.IsVisible ?? false
    };
    checkBox.CheckedChanged += (s, e) =>
    {
     if (!(s is CheckBox c))
      return;

     // The runtime id stored in Tag when the checkbox was built is resolved again on each click.
     if (((Control)c).Tag is uint)
     {
      uint runtimeSerialNumber = (uint)((Control)c).Tag;
      var tpc = TabPanelCollections.FromRuntimeId(runtimeSerialNumber);
      if (tpc != null)
      {
       // Read before Show so the test uses the docked state from before the toggle; only docked
       // containers need the Rhino layout recalculated.
       bool isDocked = tpc.State(doc).IsDocked;

       tpc.Show(doc.RuntimeSerialNumber, c.Checked ?? false);

       if (isDocked)
        TabPanelDockBars.RecalculateRhinoLayout(this.Document);
      }
     }
    };
    rhp.Rows.Add(checkBox);
   }
   rhp.Rows.Add(null); // adds a row with the scaling

   Content = new TableLayout
   {
    Rows =
    {
        new StaticAlignedLabel { Text = Localization.LocalizeString("Show or hide containers", 1968) },
        new Scrollable
        {
            BackgroundColor = SystemColors.WindowBackground,
            Content = new TableLayout
            {
                Rows =
                {
                    new TableRow(new TableCell(rhp, true)) { ScaleHeight = true }
                }
            }
        }
    }
   };
  }


  class ItemsViewModel : ViewModel
  {
   List<ItemViewModel> _selectedCollections = new List<ItemViewModel>();

   /// <summary>
   /// One row per entry from GetListOfCollections, in that order, so a list index is also the grid
   /// row index.
   /// </summary>
   public ItemsViewModel(TabPanelCollection selectedItem)
   {
    Collections = new List<ItemViewModel>();
    foreach (var c in TabPanelCollections.GetListOfCollections())
    {
     Collections.Add(new ItemViewModel(c.Item1, c.Item2));
    }
   }

   public IEnumerable<object> SelectedItems
   {
    get =>
     _selectedCollections;
    set
    {
     // Replaces the whole selection; a null value clears it and items that are not ItemViewModel
     // are dropped.
     _selectedCollections.Clear();
     if (value != null)
     {
      foreach (var i in value)
      {
       if (i is TabPanelBrowser.ItemViewModel z)
       {
        _selectedCollections.Add(z);
       }
      }
     }
     RaisePropertyChanged(nameof(SelectedItems));
    }
   }

   public List<ItemViewModel> Collections { get; }
   /// <summary>
   /// Maps the selected rows to their collections in selection order, giving an empty array when
   /// nothing is selected.
   /// </summary>
   public TabPanelCollection[] SelectedCollections
   {
    get
    {
     List<TabPanelCollection> tpcs = new List<TabPanelCollection>();
     foreach (var c in _selectedCollections)
     {
      tpcs.Add(c.Collection);
     }
     return tpcs.ToArray();
    }
   }
  }

  class ItemViewModel : ViewModel
  {
   public ItemViewModel(string text, uint runtimeId)
   {
    Text = text;
    // The collection is looked up once here, so each row keeps the object it resolved at creation.
    Collection = TabPanelCollections.FromRuntimeId(runtimeId);
   }

   public string Text { get; }

   public TabPanelCollection Collection { get; }
  }
 }
}
