/*
 * Lets the user pick a toolbar file from a drop-down, then filter, browse, create, duplicate,
 * delete and edit that file's macros in a grid. The panel's DataContext follows the file chosen in
 * the drop-down, so the search box, grid and buttons all bind to that file's view model. The macro
 * editor at the bottom has its own DataContext: the single selected macro, or null. The static
 * Show method wraps the panel in a modal dialog. On Success it applies pending macro changes in
 * every file and turns the selected file's selected macros into controllers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.UI.Controls;
using Rhino.UI.Internal.RuiIo;
using Rhino.Runtime;
using Size = Eto.Drawing.Size;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Dialog control to display all toolbars and point to macro to edit them per toolbar.
  /// Used in Macro library dialog as well as the macro button dialog
  /// </summary>
  internal class MacroBrowser : TabPanelModalDialogPanel
  {
    /// <summary>
    /// Chooses what a button's Enabled state binds to in NewButton: None leaves the button always
    /// enabled, OneOnly needs exactly one selected macro, and OneOrMore needs at least one.
    /// </summary>
    enum ButtonRequresSelection { None, OneOnly, OneOrMore }

    /// <summary>
    /// Holds the view model of all toolbar files, taken from the drop-down in CreateDropDown; the
    /// button handlers and ApplyModifications read it, and Dispose disposes it through Files.
    /// </summary>
    ToolBarFilesViewModel _files;

    /// <summary>
    /// Creates and shows a TabPanelModalDialog for selecting or creating a macro
    /// </summary>
    /// <param name="owner">The parent control that will own the new dialog</param>
    /// <param name="ruiFile">The id of the rui file that should be initially selected, Guid.Empty for default</param>
    /// <param name="macroId">The id of the macro that should be initially selected, Guid.Empty to not have a selection. macroId is used to find the selected rui file if ruiFileId is Guid.Empty</param>
    /// <param name="selectionRequired">If true, this panel is for selecting an existing macro, false if for managing all in file</param>
    /// <param name="allowMultipleSelection">If true, this panel will allow selecting and returning multiple macros. Otherwise it is one or zero selection</param>
    /// <param name="macro">The selected macro if the user had selected an existing file</param>
    /// <returns>Success if the user selected a macro or clicked ok. Canceled on cancel</returns>
    public static Result Show(Control owner, Guid ruiFile, Guid macroId, bool selectionRequired, bool allowMultipleSelection, out MacroController[] macro)
    {
      // A null caption makes the other overload pick a localized default title.
      return Show(owner, null, ruiFile, macroId, selectionRequired, allowMultipleSelection, out macro);
    }

    public static Result Show(Control owner, string caption, Guid ruiFile, Guid macroId, bool selectionRequired, bool allowMultipleSelection, out MacroController[] macros)
    {
      Assembly rhinoCommonAssembly = typeof(MacroBrowser).Assembly;
      var content = new MacroBrowser(ruiFile, macroId, selectionRequired, allowMultipleSelection);
      // With no caption given, selection mode gives "Select Commands" or "Select Command"
      // depending on multiple selection, and management mode gives "Macro Library".
      if (string.IsNullOrWhiteSpace(caption))
      {
        if (selectionRequired)
        {
          if (allowMultipleSelection)
            caption = Localization.LocalizeString("Select Commands", rhinoCommonAssembly, 2686);
          else
            caption = Localization.LocalizeString("Select Command", rhinoCommonAssembly, 2687);
        }
        else
        {
          caption = Localization.LocalizeString("Macro Library", rhinoCommonAssembly, 1804);
        }
      }
      using (var dlg = new TabPanelModalDialog(caption, true, new Size(530, 640), content))
      {
        // Opens the dialog at its minimum size.
        dlg.Size = dlg.MinimumSize;
        var result = dlg.ShowModal(TabPanelModalDialog.CalculateOwner(owner));

        // Pending macro changes are written only when the dialog ends with Success, so Cancel
        // discards edits made in any file.
        if (result == Result.Success)
          content.ApplyModifications();
        // Return the selected macro
        List<MacroViewModel> selectedMacroModels = null;
        // Only the currently selected file's selection is returned; macros selected earlier in
        // another file are not.
        if (result == Result.Success)
          selectedMacroModels = content.Files?.SelectedFile?.SelectedMacros;

        var macroControllers = new List<MacroController>();

        if (selectedMacroModels != null)
        {
          foreach (var macroModel in selectedMacroModels)
          {
            // Any view model whose GetMacro returns null is skipped, so the array can be shorter
            // than the selection; on cancel it is empty rather than null.
            var controller = macroModel.GetMacro();
            if (controller != null)
              macroControllers.Add(controller);
          }
        }

        macros = macroControllers.ToArray();
        return result;
      }
    }

    /// <summary>
    /// In selection mode, closing is refused with a message unless the selected file has at least
    /// one selected macro; in management mode it is always allowed.
    /// </summary>
    public override bool ValidateOnClose()
    {
      bool ok = SelectionRequired ? (Files?.SelectedFile?.IsMacroSelected == true) : true;
      if (!ok)
      {
        MessageBox.Show(ParentWindow, Localization.LocalizeString("You must select a macro before closing the dialog", true, 1805), MessageBoxType.Information);
      }
      return ok;
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // It's quite important that Files.Dispose gets called to make sure all
      // bindings are unbound. Otherwise there are memory leaks big time
      Files.Dispose();
    }

    /// <summary>
    /// Goes through every file, not just the selected one, so edits queued in files the user has
    /// switched away from are applied too.
    /// </summary>
    private void ApplyModifications()
    {
      if (_files != null)
      {
        foreach (var file in _files.Files)
        {
          file.ApplyMacroChanges();
        }
      }
    }

    /// <summary>
    /// CreateDropDown runs first, so _files is set before the other rows are built; only the grid
    /// row stretches in height.
    /// </summary>
    private MacroBrowser(Guid ruiFileId, Guid macroId, bool selectionRequired, bool allowMultipleSelection)
    {
      MacroEditor = new MacroPanel(true);
      SelectionRequired = selectionRequired;
      Padding = Padding.Empty;
      var layout = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog);
      layout.Rows.Add(new TableRow(new TableCell( CreateDropDown(ruiFileId, macroId), true)));
      layout.Rows.Add(new TableRow(new TableCell(CreateMacroFilterStringControl(), true)));
      layout.Rows.Add(new TableRow(new TableCell(CreateMacrosPanel(allowMultipleSelection), true)) { ScaleHeight = true });
      layout.Rows.Add(new TableRow(new TableCell(MacroEditor, true)));
      Content = layout;
    }

    private bool SelectionRequired { get; }

    private Control CreateMacroFilterStringControl()
    {
      var searchBox = new SearchBox
      {
        PlaceholderText = Localization.LocalizeString("Type to filter macro list...", this, 1806),
      };
      // The text reaches MacrosFilterString after a 0.4 second delay, so the list is not
      // refiltered on every keystroke; the binding is two-way, so switching files shows that
      // file's own filter.
      searchBox.BindDataContext(
        Binding.Property((SearchBox control) => control.Text).AfterDelay(0.4, true),
        Binding.Property((ToolBarFileViewModel model) => model.MacrosFilterString),
        DualBindingMode.TwoWay);
      return searchBox;
    }

    private Control CreateMacrosPanel(bool allowMultipleSelection)
    {
      var layout = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog);
      layout.Padding = Padding.Empty;
      layout.Rows.Add(new TableRow(new TableCell(CreateMacrosGridView(allowMultipleSelection), true), CreateMacroButtons()) { ScaleHeight = true });
      return layout;
    }

    private Control CreateMacroButtons()
    {
      // Buttons are stacked in one column; the trailing null row takes up spare height and keeps
      // the buttons at the top.
      var tableLayout = new TableLayout
      {
        Padding = Padding.Empty,
        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog) * 2,
        Rows =
        {
          NewButton(Localization.LocalizeString("New", this, 1807), ButtonRequresSelection.None, OnNewMacroClicked),
          NewButton(Localization.LocalizeString("Duplicate", this, 1808),
          ButtonRequresSelection.OneOnly,
          (s, e) =>
          {
            // Acts on the selected file; the button is enabled only when exactly one macro is
            // selected.
            _files?.SelectedFile?.DuplicateSelectedMacro();
          }),
          NewButton(Localization.LocalizeString("Delete", this, 1809),
          ButtonRequresSelection.OneOrMore,
          OnDeleteMacrosClicked),
          NewButton(Localization.LocalizeString("Edit", this, 1810), ButtonRequresSelection.OneOnly, OnEditMacroClicked),
          null // filler
        }
      };
      return tableLayout;
    }

    /// <summary>
    /// Deletes only when a file has at least one selected macro and the user answers Yes; No is the
    /// default button.
    /// </summary>
    private void OnDeleteMacrosClicked(object sender, EventArgs e)
    {
      var file = _files?.SelectedFile;
      if (file != null && file.SelectedMacros.Count > 0)
      {
        // Prompt the user whether they want to delete the items before we delete them.
        if (MessageBox.Show(ParentWindow, Localization.LocalizeString("Are you sure you want to delete the selected macros?", this, 1811), Localization.LocalizeString("Delete Macros", this, 1817), MessageBoxButtons.YesNo, MessageBoxType.Question, MessageBoxDefaultButton.No) == DialogResult.Yes)
        {
          _files?.SelectedFile?.DeleteSelectedItems();
        }
      }
    }

    private void OnNewMacroClicked(object sender, EventArgs e)
    {
      var file = _files?.SelectedFile;
      if (file != null)
      {
        // The new view model belongs to the selected file, but it is added only if the edit dialog
        // returns Success, so Cancel leaves the file unchanged.
        var model = new MacroViewModel(file);
        if (EditOrCreateMacroDialog.Edit(this, file, model, true) == Result.Success)
        {
          file.AddNewMacro(model);
        }
      }
    }

    private void OnEditMacroClicked(object sender, EventArgs e)
    {
      var file = _files?.SelectedFile;
      // Editing needs exactly one selected macro, the same rule that enables the Edit button.
      if (file != null && file.SelectedMacros.Count == 1)
      {
        // SelectedMacros will set DataContexts to new MacroViewModel,
        // clear those bindings
        MacroEditor.DataContext = null;
        var selMacro = file.SelectedMacros[0];
        // The old text and description are kept to detect whether the dialog changed what the grid
        // row shows.
        var text = selMacro.Text;
        var description = selMacro.Description;
        var result = EditOrCreateMacroDialog.Edit(this, file, selMacro, false);
        // Force update of the list view bindings
        if (!string.Equals(text, selMacro.Text) || !string.Equals(description, selMacro.Description))
        {
          // The selection is cleared, the macro is removed and added back so its grid row redraws,
          // and then it is reselected; this also happens when the dialog was cancelled after the
          // text changed.
          file.SelectedMacroItems = new object[] { };
          file.Macros.Remove(selMacro);
          file.Macros.Add(selMacro);
          file.SelectedMacroItems = new object[] { selMacro };
        }
        // Only a successful edit that marks the macro modified is queued; ApplyModifications
        // writes it later, and only if the whole dialog ends with Success.
        if (result == Result.Success && selMacro.IsModified)
        {
          file.AddMacroToModifiedList(selMacro);
        }

        // Restores the editor binding that was cleared before the edit dialog opened.
        if (file.SelectedMacros.Count == 1)
          MacroEditor.DataContext = file.SelectedMacros[0];
        // Pushes the view-model values to the bound controls so they show the edited macro.
        this.UpdateBindings(BindingUpdateMode.Destination);
      }
    }

    /// <summary>
    /// The click handler is always attached; for None no Enabled binding is made, so the button
    /// stays enabled.
    /// </summary>
    private Button NewButton(string text, ButtonRequresSelection requiresSelection, EventHandler<EventArgs> clickEvent)
    {
      var button = new Button {Text = text};
      button.Click += clickEvent;
      switch (requiresSelection)
      {
        case ButtonRequresSelection.OneOnly:
          button.BindDataContext(c => c.Enabled, (ToolBarFileViewModel m) => m.IsOneMacroSelected, DualBindingMode.TwoWay);
          break;
        case ButtonRequresSelection.OneOrMore:
          button.BindDataContext(c => c.Enabled, (ToolBarFileViewModel m) => m.IsMacroSelected, DualBindingMode.TwoWay);
          break;
      }
      return button;
    }

    private Control CreateMacrosGridView(bool allowMultipleSelection)
    {
      var imageCell = new CustomCell
      {
        CreateCell = args =>
          {
            var imageView = new ImageView();
            // Light or dark preview is chosen when the cell is created, from the dark-mode state
            // at that moment.
            if (HostUtils.RunningInDarkMode)
              imageView.BindDataContext(c => c.Image, (MacroViewModel m) => m.DarkPreviewImage, DualBindingMode.TwoWay);
            else
              imageView.BindDataContext(c => c.Image, (MacroViewModel m) => m.LightPreviewImage, DualBindingMode.TwoWay);
            return imageView;
          }
      };
      var textCell = new TextBoxCell()
      {
        Binding = Binding.Property((MacroViewModel m) => m.Description)
      };
      var gridView = new GridView
      {
        ToolTip = Localization.LocalizeString("Macros in the selected library", this, 1818),
        Height = 150,
        ShowHeader = false,
        AllowMultipleSelection = allowMultipleSelection,
        Columns =
        {
          new GridColumn
          {
            DataCell = imageCell,
            AutoSize = false,
            Width = Drawing.PreviewImageSize.Width
          },
          new GridColumn
          {
            DataCell = textCell,
            Expand = true
          }
        }
      };
      // Grid selection writes back into the file's SelectedMacroItems, which is where Show and the
      // button handlers read the selected macros.
      gridView.BindDataContext(c => c.DataStore, (ToolBarFileViewModel m) => m.Macros, DualBindingMode.TwoWay);
      gridView.BindDataContext(c => c.SelectedItems, (ToolBarFileViewModel m) => m.SelectedMacroItems, DualBindingMode.TwoWay);
      gridView.SelectionChanged += (s, e) =>
      {
        var gv = s as GridView;
        if (gv != null)
        {
          // The editor shows a macro only when exactly one is selected; no selection or several
          // selections clear it.
          MacroEditor.DataContext = (gv.DataContext as ToolBarFileViewModel)?.SelectedMacros.Count == 1 ?
            (gv.DataContext as ToolBarFileViewModel).SelectedMacros[0] : null;
        }
      };
      // When the grid switches to another file, that file's first remembered selected macro is
      // selected and scrolled into view; if it is not in Macros (index -1), nothing happens.
      gridView.DataContextChanged += (s, e) =>
      {
        var gv = s as GridView;
        if (gv != null)
        {
          var file = (gv.DataContext as ToolBarFileViewModel);
          if (file != null && file.SelectedMacros.Count() > 0)
          {
            var i = file.Macros.IndexOf(file.SelectedMacros[0]);
            if (i >= 0)
            {
              gv.SelectRow(i);
              gv.ScrollToRow(i);
            }
          }
        }
      };
      // This check runs once, while the grid is being built.
      if (gridView.SelectedRow >= 0)
      {
        gridView.ScrollToRow(gridView.SelectedRow);
      }

      // Double-click does at most one thing: OK in selection mode, Edit in management mode with
      // single selection, and nothing in management mode with multiple selection.
      if (SelectionRequired)
      {
        // in selection mode, double clicking will work like clicking OK. Since
        // the list can be browsed before selecting...OK starts as disabled
        gridView.CellDoubleClick += (s, e) =>
        {
          ClickOkButton();
        };
      }
      else if (!gridView.AllowMultipleSelection)
      {
        // if multiple selection is off, then double clicking should put us into
        // edit mode.
        gridView.CellDoubleClick += (s, e) =>
        {
          OnEditMacroClicked(s, e);
        };
      }

      return gridView;
    }

    private Control CreateDropDown(Guid ruiFileId, Guid macroId)
    {
      var dd = new ToolBarFilesDropDown(false, true)
      {
        ToolTip = Localization.LocalizeString("Macro libraries", this, 1819)
      };
      dd.SelectedValueChanged += (sender, e) =>
      {
        if (sender is ToolBarFilesDropDown dropdown)
        {
          // Setting the panel's DataContext rebinds every DataContext-bound control to the newly
          // chosen file.
          this.DataContext = dropdown.ViewModel.SelectedFile;
          dropdown.ViewModel.SelectedFile?.OnSelectedFileChanged();
        }
      };
      // Guid.Empty selects the default toolbar file, RuiDefaultRui.Id.
      dd.ViewModel.SelectedId = ruiFileId == Guid.Empty ? RuiDefaultRui.Id : ruiFileId;
      if (dd.ViewModel.SelectedFile != null && macroId != Guid.Empty)
      {
        var macro = dd.ViewModel.SelectedFile.Macros.FirstOrDefault(m => m.Id == macroId);
        // An id with no matching macro sets the selection to null, so nothing starts selected.
        dd.ViewModel.SelectedFile.SelectedMacroItems = macro == null ? null : new object[] { macro };
      }
      // The view model is stored after the initial file and macro are chosen, and later handlers
      // use it.
      _files = dd.ViewModel;
      return RhinoLayout.LabelTableLayout(Localization.LocalizeString("Library", this, 1830), dd, true, RhinoLayout.SpacingType.Dialog);
    }

    private MacroPanel MacroEditor { get; }

    /// <summary>
    /// Show reads the selected macros through this after the dialog closes.
    /// </summary>
    public ToolBarFilesViewModel Files => _files;
  }
}
