/*
 * Modal dialog for choosing which layouts to import from a document. The constructor builds a view
 * model and asks it to load layouts; only if that succeeds does it build the UI and show the
 * dialog modally over the main window, so construction blocks until the dialog closes. The search
 * box and grid both work through the view model, which is also the DataContext. Clicking the
 * default button passes control back to the view model.
 */
using Eto.Forms;
using Rhino.UI.Forms;

namespace Rhino.UI.DialogPanels
{
  class LayoutImportDialog : CommandDialog
  {
    LayoutImportViewModel m_view_model; 
    public LayoutImportDialog(RhinoDoc doc)
    {
      m_view_model = new LayoutImportViewModel(doc);
      // If loading fails, the constructor returns without building or showing any UI.
      if (!m_view_model.OnLoadLayouts())
        return;
      CreateUi();
      ShowModal(RhinoEtoApp.MainWindow);
    }

    public void CreateUi()
    {
      this.MinimumSize = new Eto.Drawing.Size(300, 300);
      this.Resizable = true;
      this.Size = new Eto.Drawing.Size(300, 500);
      Title = Localization.LocalizeString("Select layouts to import", 4376);

      var searchBox = new SearchBox
      {
        PlaceholderText = Localization.LocalizeString("Search", 4377)
      };
      // The binding resolves against the DataContext set further down, keeping the box's text tied
      // to the view model's search string.
      searchBox.BindDataContext(c => c.Text, (LayoutImportViewModel m) => m.SearchString);

      var gridView = new LayoutGridView(m_view_model);

      var layout = new TableLayout
      {
        Spacing = new Eto.Drawing.Size(8, 8),
      };
      layout.Rows.Add(new TableRow(new TableCell(searchBox, false)));
      // ScaleHeight gives the grid row any extra height when the dialog is resized.
      layout.Rows.Add(new TableRow(new TableCell(gridView, true)) { ScaleHeight = true });
      
      this.DataContext = m_view_model;

      DefaultButton.Click += (_, _) => m_view_model.OnOkButtonClicked();
      
      this.Content = layout;
    }
  }
}
