using Rhino.Geometry;
using Rhino.DocObjects;
using Eto.Forms;
using System.Collections.ObjectModel;


namespace Rhino.UI.DialogPanels
{
  class HatchCheckClass : CheckBox //applies the check state to every selected row of the grid
  {
    public HatchCheckClass()
    {
      this.BindDataContext(c => c.Checked, (HatchImport m) => m.Selected);
      this.CheckedChanged += (sender, args) => {
        CheckBox checkBox = sender as CheckBox;
        if (checkBox == null) { return; }
        HatchImport item = checkBox.DataContext as HatchImport;
        if (item == null) { return; }
        var store = item.Grid.DataStore as ObservableCollection<HatchImport>;
        if (store == null) { return; }
        // Selected row indexes are used directly as store indexes, so this assumes the grid is
        // neither sorted nor filtered.
        foreach (int i in item.Grid.SelectedRows)
        {
          // A null check state is left out, so rows are never changed to an indeterminate value.
          if (Checked.HasValue)
            store[i].Selected = Checked.Value; //sets each selected item to this check box's state
        }
      };
    }
  }
}
