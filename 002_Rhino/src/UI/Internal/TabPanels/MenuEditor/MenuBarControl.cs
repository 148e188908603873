using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.MenuEditor
{
  class MenuBarControl : Panel
  {
    public MenuBarControl(LayoutMenuControl layoutMenuControl, MenuEditorViewModel vm, bool editSelected)
    {
      LayoutControl = layoutMenuControl;
      BackgroundColor = TabPanelColors.FrameBackgroundColor;
      var row = new TableRow();
      Table = new TableLayout
      {
        Padding = new Eto.Drawing.Padding(4, 0),
        Spacing = new Eto.Drawing.Size(4,0),
        Rows = { row }
      };

      // Only when editSelected is set does the selected top-level item's control enter text edit
      // after it is built.
      var editMenuItem = editSelected ? vm.SelectedItem : null;
      MenuBarItemControl toEdit = null;

      foreach (var item in vm.EditMenuItems)
      {
        var control = new MenuBarItemControl(layoutMenuControl, item);
        row.Cells.Add(control);
        if (editMenuItem != null && editMenuItem == item)
        {
          toEdit = control;
        }
      }
      // A null cell at the end takes up the spare width, so the items stay packed to the left.
      row.Cells.Add(null);

      Content = Table;
      toEdit?.EditText();
    }

    public LayoutMenuControl LayoutControl { get; }
    public TableLayout Table { get; }
  }
}
