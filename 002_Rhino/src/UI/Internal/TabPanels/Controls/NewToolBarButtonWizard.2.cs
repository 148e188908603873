/*
 * Runs a wizard for adding a toolbar button: Show wraps a view model of the document and
 * controller in the dialog, and finishing the wizard asks that view model to create the button.
 */
using Eto.Forms;
using Eto.Drawing;
using Rhino.Commands;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    sealed partial class NewToolBarButtonWizard : WizardDialog
    {
        internal static Result Show(RhinoDoc doc, ToolBarController controller, Control parent)
        {
            var vm = new NewToolbarButtonViewModel(doc, controller);
            var wizard = new NewToolBarButtonWizard(vm);

            return wizard.ShowForm(parent);
        }

        internal NewToolbarButtonViewModel ViewModel { get; }

        protected override bool FinishWizard()
        {
            return ViewModel.NewButton();
        }

    }
}
