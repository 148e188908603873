/*
 * Creates a view model over the toolbar controller and document, shows the button wizard, and
 * turns its boolean result into a command Result.
 */
using Eto.Forms;
using Rhino.Commands;

namespace Rhino.UI.Internal.TabPanels.Controls;

internal sealed partial class NewToolBarButtonWizard : WizardDialog
{
	internal static Result Show(RhinoDoc doc, ToolBarController controller, Control parent)
	{
		var viewModel = new NewToolbarButtonViewModel(controller, doc);

		var wizard = new NewToolBarButtonWizard(doc, viewModel);

		// On Mac the wizard runs modally with no owner; elsewhere it is semi-modal over parent.
		// True maps to Success, false to Cancel.
		if (IsMac)
			return wizard.ShowModal(null) ? Result.Success : Result.Cancel;

		return wizard.ShowSemiModal(doc, parent) ? Result.Success : Result.Cancel;
	}

	internal NewToolbarButtonViewModel ViewModel { get; }

	protected override bool FinishWizard()
	{
		return base.FinishWizard();
	}
}
