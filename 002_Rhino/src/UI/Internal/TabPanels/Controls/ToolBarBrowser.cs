#pragma warning disable CA1416

using System;
using System.Linq;
using Eto.Forms;
using Eto.Drawing;
using Rhino.UI.Controls;
using Rhino.Commands;
using Rhino.Input;
using Rhino.UI.Forms;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class ToolBarBrowser : TabPanelModalDialogPanel
  {
    private ToolBarFilesViewModel _files;

    /// <summary>Opens a ToolBarBrowser with localized strings as its title and it validates input until OK.</summary>
    /// <param name="owner">The owner of the dialog</param>
    /// <param name="fileId">The parent file id to search in.</param>
    /// <param name="toolBarId">The saved toolbar id if previously selected by the user.</param>
    /// <param name="selectedToolBar">The <see cref="ToolBarController"/> selected by the user or null if canceled.</param>
    /// <returns>The <see cref="Result"/> of the operation.</returns>
    public static Result Show(Control owner, Guid fileId, Guid toolBarId, out ToolBarController selectedToolBar)
    {
      return Show(owner, Rhino.UI.Localization.LocalizeString("Select Toolbar", typeof(ToolBarBrowser).Assembly, 2027), fileId, toolBarId, out selectedToolBar);
    }

    /// <summary>
    /// Show a toolbar via RhinoGet from script with the given parameters.
    /// </summary>
    /// <param name="doc">The document the command runs in.</param>
    /// <param name="toolBar">The directly found toolbar, mainly for recording, but this is not strictly necessary.</param>
    /// <returns>The result of the operation.</returns>
    public static Result RunScript(RhinoDoc doc, out ToolBarController toolBar)
    {
      toolBar = null;
      string toolBarName = string.Empty;
      // Taking an empty name is allowed here, but a blank answer is then treated as Cancel.
      var result = RhinoGet.GetString(
        Rhino.UI.Localization.LocalizeString("Name of toolbar to show", 3146), true, ref toolBarName);
      if (result != Result.Success)
        return result;
      if (string.IsNullOrWhiteSpace(toolBarName))
        return Result.Cancel;

      // Failure means no toolbar with that name was found.
      toolBar = ToolBarFileController.FromToolBarName(toolBarName);
      if (toolBar == null)
        return Result.Failure;

      return Result.Success;
    }
    
    /// <summary>Opens a ToolBarBrowser and it validates input until OK.</summary>
    /// <param name="owner">The owner of the dialog</param>
    /// <param name="title">The title or the dialog.</param>
    /// <param name="fileId">The parent file id to search in.</param>
    /// <param name="toolBarId">The saved toolbar id if previously selected by the user.</param>
    /// <param name="selectedToolBar">The <see cref="ToolBarController"/> selected by the user or null if canceled.</param>
    /// <returns>The <see cref="Result"/> of the operation.</returns>
    public static Result Show(Control owner, string title, Guid fileId, Guid toolBarId, out ToolBarController selectedToolBar)
    {
      var control = new ToolBarBrowser(fileId, toolBarId);

      var minSize = new Size(300, 300);
      using (var dialog = new TabPanelModalDialog(title, true, minSize, control) { AutoSize = false, Size = minSize})
      {
        dialog.HelpURL = "commands/showtoolbar.htm";
        var result = dialog.ShowModal(TabPanelModalDialog.CalculateOwner(owner));
        // The output is null unless the dialog returned Success, even if a toolbar was
        // highlighted.
        selectedToolBar = result == Result.Success ? control.Files?.SelectedFile?.SelectedToolBar?.ToolBar : null;
        return result;
      }
    }

    /// <summary>Override this to return true to allow the dialog to close.</summary>
    public override bool ValidateOnClose()
    {
      return true;
    }

    /// <summary>
    /// The constructor
    /// </summary>
    /// <param name="fileId">The file to start in.</param>
    /// <param name="toolBarId">The toolbar to show and focus in the list.</param>
    protected ToolBarBrowser(Guid fileId, Guid toolBarId)
    {
      // An empty file id falls back to the default macro library.
      if (fileId.IsEmpty())
        fileId = RuiDefaultRui.Id;
      var table = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
      table.Rows.Add(new TableRow(new[] {new TableCell(CreateDropDown(fileId, toolBarId), true)}));
      table.Rows.Add(new TableRow(new[] {new TableCell(CreateList(), true)}) { ScaleHeight = true});
      Content = table;
      // Bindings wait until Shown because ParentWindow and its default button exist only after the
      // panel is hosted.
      Shown += (s, e) =>
      {
        InitBindings();
      };
    }

    private void InitBindings()
    {
      if (!(ParentWindow is TabPanelModalDialog tcd))
        return;
      var defaultButton = tcd.DefaultButton;
      if (defaultButton == null)
        return;

      // We need to set our data context to get the button binding to work.
      tcd.DataContext = _files;
      // OK stays disabled until the selected file has a selected toolbar.
      defaultButton.BindDataContext(oab => oab.Enabled,
        Binding.Property<ToolBarFilesViewModel, ToolBarFileViewModel>(vm => vm.SelectedFile)
          .Child<ToolBarViewModel>(sf => sf.SelectedToolBar).Convert(st => st != null));
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // The field is cleared after disposal so later reads through Files return null.
      _files?.Dispose();
      _files = null;
    }

    private Control CreateDropDown(Guid fileId, Guid toolBarId)
    {
      var fileList = new ToolBarFilesDropDown(false)
      {
        ToolTip = Rhino.UI.Localization.LocalizeString("Macro libraries", this, 2029),
      };
      // Switching library rebinds the list to the newly selected file.
      fileList.SelectedValueChanged += (s, e) =>
      {
        DataContext = _files?.SelectedFile;
      };

      _files = fileList.ViewModel;
      _files.SelectedId = fileId.IsEmpty() ? RuiDefaultRui.Id : fileId;
      DataContext = _files.SelectedFile;

      // The previously saved toolbar is preselected only when it exists in the starting file; with
      // no match the selection becomes null.
      if (_files.SelectedFile != null && !toolBarId.IsEmpty())
      {
        var selected = _files.SelectedFile.ToolBars.FirstOrDefault(
          tb => (tb.ToolBar?.Id ?? Guid.Empty) == toolBarId);
        fileList.ViewModel.SelectedFile.SelectedToolBar = selected;
      }
      return RhinoLayout.LabelTableLayout(Rhino.UI.Localization.LocalizeString("Library", this, 2030), fileList, true);
    }

    private Control CreateList()
    {
      var list = new ListBox();
      list.BindDataContext(c => c.SelectedValue, (ToolBarFileViewModel m) => m.SelectedToolBar);
      list.BindDataContext(c => c.DataStore, (ToolBarFileViewModel m) => m.ToolBars);
      list.MouseDoubleClick += (s, e) =>
      {
        var lb = s as ListBox;
        if (lb == null)
          return;
        var tb = lb.SelectedValue as ToolBarViewModel;
        if (tb == null)
          return;
        SelectAndClose(tb);
      };
      list.DataContextChanged += (s, e) =>
      {
        var lb = s as ListBox;
        if (lb == null)
          return;
        var file = lb.DataContext as ToolBarFileViewModel;
        // Reapplies the file's stored selection after a rebind, since a newly bound list may start
        // with no selection.
        if (file != null && file.SelectedToolBar != null)
          lb.SelectedValue = file.SelectedToolBar;
      };
      return list;
    }

    /// <summary>
    /// Closes only when a toolbar is actually selected, matching the OK button's enabled state.
    /// </summary>
    private void SelectAndClose(ToolBarViewModel tb)
    {
      if (_files?.SelectedFile?.SelectedToolBar != null)
        ClickOkButton();
    }

    public ToolBarFilesViewModel Files => _files;
  }
}
