/*
 * Handles a named-parameter hook for DWG/DXF export options by building a view model from the
 * arguments, then choosing a path by its UiType: a scripted run, a scripted scheme edit, a
 * scheme-editing dialog, or a modal command dialog that hosts this panel. The panel binds a scheme
 * dropdown and two checkboxes two-way to the view model, and its Edit schemes button is passed to
 * the dialog as its button options. Whichever path runs, settings are written back, and the
 * current option and a success flag are set on the same arguments.
 */
using Eto.Forms;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using System;

namespace Rhino.UI.Internal
{
  class ExportAcadDialog : Panel
  {

    internal static void HookProc(object sender, NamedParametersEventArgs args)
    {
      var vm = new ExportAcadUIViewModel(args);

      var result = Result.Success;
      // For UiType 3 the edit dialog's return is not read, so result stays Success; any value
      // outside 1 to 3 falls through to the dropdown dialog.
      if (vm.UiType == 1) // script auto
      {
        result = vm.SimpleScriptedMode();
      }
      else if (vm.UiType == 2) // script edit schemes
      {
        result = vm.ScriptEditAcadSchemes();
      }
      else if (vm.UiType == 3) // user edit schemes
      {
        var dialog = new ExportAcadEditSchemesDialog(vm);
        dialog.ShowModal(RhinoEtoApp.MainWindow);
      }
      else // normal with the scheme dropdown
      {
        var export_dialog = new ExportAcadDialog(vm);
        var dialog = new CommandDialog
        {
          Title = Localization.LocalizeString("DWG/DXF Export Options", 1315),
          ShowHelpButton = true,
          ButtonOptions = export_dialog.m_editschemes,
          Content = export_dialog,
          HelpURL = vm.HelpURL
        };
        dialog.SetPositionType(export_dialog.GetType());

        result = dialog.ShowModal(RhinoEtoApp.MainWindow);
      }
      // This runs after every branch, so settings are written even when the dialog is cancelled;
      // only "success" carries the outcome.
      vm.WriteToSettings();
      vm.CurrentOption.SetNamedParameters(args);
      args.Set("success", result == Result.Success);
    }

    void UpdateDropdown()
    {
      // The data store is assigned again after schemes are edited so the list is rebuilt, and
      // UpdateBindings re-applies the bound selected index.
      m_dropdown.DataStore = ViewModel.UIDwgOptionsTable;
      m_dropdown.UpdateBindings();
    }

    void EditSchemesClicked(object sender, EventArgs e)
    {
      var dialog = new ExportAcadEditSchemesDialog(ViewModel);
      dialog.ShowModal(this);
      // Schemes may have been added or removed in the edit dialog, so the dropdown list is
      // reloaded.
      UpdateDropdown();
    }

    RhinoDialogTableLayout SchemeDropDown()
    {
      // The button is created here, so SchemeDropDown must run before HookProc reads
      // m_editschemes; the constructor ensures this.
      m_editschemes = new Button { Text = Localization.LocalizeString("Edit schemes...", 1710) };
      m_editschemes.Click += EditSchemesClicked;

      m_dropdown = new DropDown();
      m_dropdown.DataStore = ViewModel.UIDwgOptionsTable;
      // The binding is by index, so UIOptionIndex must match a position in UIDwgOptionsTable.
      m_dropdown.SelectedIndexBinding.BindDataContext((ExportAcadUIViewModel m) => m.UIOptionIndex, DualBindingMode.TwoWay);

      RhinoDialogTableLayout tableLayout = new RhinoDialogTableLayout(true);
      tableLayout.Rows.Add(new TableLayout()
      {
        Rows =
            {
                new TableRow(m_dropdown, null)
            }
      });
      return tableLayout;
    }

    Button m_editschemes = null;
    DropDown m_dropdown = null;
    private ExportAcadUIViewModel ViewModel { get; }

    ExportAcadDialog(ExportAcadUIViewModel vm)
    {
      // DataContext is set before any control is built, so each BindDataContext resolves against
      // this view model.
      DataContext = ViewModel = vm;

      var show_skipped_checkbox = new CheckBox
      {
        Text = Localization.LocalizeString("Show skipped objects dialog", 1711)
      };
      show_skipped_checkbox.CheckedBinding.BindDataContext((ExportAcadUIViewModel m) => m.ShowSkipped, DualBindingMode.TwoWay);

      var show_dialog_checkbox = new CheckBox
      {
        Text = Localization.LocalizeString("Always use these settings and don't show this dialog again", 3537)
      };
      show_dialog_checkbox.CheckedBinding.BindDataContext((ExportAcadUIViewModel m) => m.DontShowDialog, DualBindingMode.TwoWay);

      var layout = new RhinoDialogTableLayout(true);
      {
        layout.Rows.Add(new LabelSeparator { Text = Localization.LocalizeString("Export Scheme", 3830) });
        layout.Rows.Add(SchemeDropDown());
        layout.Rows.Add(show_skipped_checkbox);
        layout.Rows.Add(show_dialog_checkbox);
      }

      Content = layout;
    }

  }
}
