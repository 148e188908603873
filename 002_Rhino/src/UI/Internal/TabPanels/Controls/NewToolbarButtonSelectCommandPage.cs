/*
 * Wizard page that picks an existing macro for the button's left or right click. It uses a
 * single-selection macro list panel fed by the wizard's file controller. Selecting a row stores
 * the macro through SetSelectedMacro, and double-clicking a row also moves the wizard forward.
 * Next is refused with a message box until the side being edited has a macro.
 */
using System.Linq;
using Eto.Forms;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class NewToolbarButtonSelectCommandPage : NewToolbarButtonBaseWizardPage
  {

    internal NewToolbarButtonSelectCommandPage(bool isRightClickPage, NewWizardPage previousPage, NewToolbarButtonViewModel viewModel) : base(isRightClickPage, previousPage, viewModel)
    {
      Padding = 0;
      Title = IsRightClickPage ?  Localization.LocalizeString("Right click command", this) : Localization.LocalizeString("Left click command", this);
      Description = isRightClickPage ? Localization.LocalizeString("Select a command to execute when the button is clicked on using the right mouse.", this) : Localization.LocalizeString("Select a command to execute when the button is clicked on using the left mouse.", this);
      
      
      var content = new WizardPageContentTableLayout();

      var control = new NewToolbarButtonListMacrosPanel(viewModel.FileController, false);
      
      control.MacrosGridView.SelectionChanged += (s, e) =>
      {
        // A cleared selection, or an item that is not a MacroViewModel, passes null for this side.
        ViewModel?.SetSelectedMacro(IsRightClickPage, control.MacrosGridView.SelectedItem as MacroViewModel);
      };
      
      control.MacrosGridView.CellDoubleClick += (s, e) =>
      {
        if (ViewModel == null)
        {
          return;
        }

        if (control.MacrosGridView.SelectedItem is MacroViewModel item)
        {
          // The macro is stored again before advancing, so CanAdvanceToNextPage finds it even if
          // SelectionChanged did not run first.
          ViewModel.SetSelectedMacro(IsRightClickPage, item);
          Wizard?.MoveToNextPage();
        }
      };

      content.Rows.Add(new TableRow(new TableCell(control, true))
        { ScaleHeight = true });
      Content = content;

    }

    internal override bool CanAdvanceToNextPage()
    {
      // Checks RightMacro or LeftMacro according to the page side. A null at any step counts as no
      // macro selected.
      if ((IsRightClickPage ? ViewModel?.RightMacro?.Macro : ViewModel?.LeftMacro?.Macro) != null)
      {
        return true;
      }

      global::Eto.Forms.MessageBox.Show(ParentWindow, Localization.LocalizeString( "Select a macro from the list before clicking next.", this), Localization.LocalizeString("No Macro Selected", this));

      return false;
    }

    internal override NewWizardPage GetNextPage() { 
      return RightOrFinalNextPage;
    }
  }

  
}
