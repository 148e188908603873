/*
 * Panel listing search paths with Add and Remove buttons, built around a FilesSearchPathViewModel
 * that it creates from the given paths and update callback. The list's selected key drives the
 * view model's selection, which in turn enables Remove. Both buttons hand their work to the view
 * model.
 */
using Eto.Forms;
using Eto.Drawing;
using Rhino.UI.Forms;
using System;
using System.Collections.Generic;

namespace Rhino.UI.CodeEditor
{
  public class FilesSearchPathPanel : Panel
  {
    private FilesSearchPathViewModel vm;

    public FilesSearchPathPanel(
      IList<string> searchPaths,
      Action<IList<string>> updateSearchPaths
      )
    {
      this.DataContext = new FilesSearchPathViewModel(searchPaths, updateSearchPaths);
      this.vm = this.DataContext as FilesSearchPathViewModel;
      // Each path is its own key, so the selected key bound to SelectedSearchPath is the path
      // string itself.
      var listbox = new ListBox
      {
        DataStore = vm.SearchPaths,
        ItemKeyBinding = Binding.Property((string v) => v),
      };
      listbox.SelectedKeyBinding.BindDataContext(nameof(FilesSearchPathViewModel.SelectedSearchPath));
      var addBtn = new Button { Text = "Add" };
      addBtn.Click += this.AddBtn_Click;
      var removeBtn = new Button { Text = "Remove" };
      removeBtn.BindDataContext(
        c => c.Enabled,
        (FilesSearchPathViewModel m) => m.HasSelectedUserSearchPath);
      removeBtn.Click += this.RemoveBtn_Click;
      this.Content = new TableLayout(new[]
      {
        new TableRow(new Scrollable {Content = listbox}) { ScaleHeight = true },
        new TableRow(new TableLayout(new TableRow(addBtn, removeBtn, null)))
      });
    }

    private void AddBtn_Click(object sender, EventArgs e)
    {
      var dlg = new SelectFolderDialog();
      var result = dlg.ShowDialog(this);
      // Only Ok or Yes adds the chosen directory; cancelling leaves the list unchanged.
      if (result == DialogResult.Ok || result == DialogResult.Yes)
      {
        this.vm.AddSearchPath(dlg.Directory);
      }
    }

    private void RemoveBtn_Click(object sender, EventArgs e)
    {
      this.vm.DeleteSelectedSearchPath();
    }
  }
}
