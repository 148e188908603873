using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;

namespace Rhino.UI.Internal.TabPanels.Controls
{
	/// <summary>
	/// A step by step wizard to configure a new <see cref="ToolBarButton"/> in a <see cref="ToolBarController"/>.
	/// </summary>
	sealed partial class NewToolBarButtonWizard : WizardDialog
	{
		/// <summary>
		/// Shows the configuration dialog.
		/// </summary>
		/// <param name="doc">The document that the toolbar is configured to run the macro in.</param>
		/// <param name="controller">The toolbar to create the button in.</param>
		/// <param name="parent">A parent control to tether the dialog to.</param>
		internal static Result Show(RhinoDoc doc, ToolBarController controller, Control parent)
		{
			// A fresh view model is made on every call, so no field entered in an earlier wizard
			// run carries into this one.
			var viewModel = new NewToolbarButtonViewModel();
			var wizard = new NewToolBarButtonWizard();
			wizard.SetViewModel(viewModel);
			wizard.RelativeOf = parent?.ResolveParentWindow();
			wizard.Run();

			// A null result means the wizard was left without finishing; nothing is created or
			// saved in that case.
			if (wizard.Result == null)
				return Result.Failure;

			var button = ToolBarButton.Create();
			button.MethodEnum = wizard.ViewModel.CommandType.Value;
			if (wizard.ViewModel.Macro?.Macro != null)
				button.MacroBits = wizard.ViewModel.Macro.Macro;
			// The command serial number is copied only for the WindowsCommand method type; for
			// other types any chosen command is ignored.
			if (wizard.ViewModel.CommandType.Value == ToolBarButton.MethodType.WindowsCommand && wizard.ViewModel.Command?.Command != null)
				button.CommandIndex = wizard.ViewModel.Command.Command.m_command.m_command_serial_number;
			if (wizard.ViewModel.Alias != null)
				button.AliasIndex = wizard.ViewModel.Alias.CommandAlias.m_alias_id;
			if (wizard.ViewModel.ToolSeparator != null)
				button.ToolSeparator = wizard.ViewModel.ToolSeparator.Value;

			// The visibility is read, changed and then assigned back, so the new flags reach the
			// button only through that final assignment.
			var visibility = button.Visibility;
			visibility.DockBarIconsVisible = wizard.ViewModel.VisibleInIconBar.Value;
			visibility.DockBarLabelsVisible = wizard.ViewModel.VisibleInLabelBar.Value;
			visibility.ToolWindowTabIconsVisible = wizard.ViewModel.VisibleInIconTab.Value;
			visibility.ToolWindowTabLabelsVisible = wizard.ViewModel.VisibleInLabelTab.Value;
			button.Visibility = visibility;

			if (!string.IsNullOrEmpty(wizard.ViewModel.KeyboardHook))
				GlobalHotKeys.Instance.RemoveAlias(wizard.ViewModel.KeyboardHook);
			// The button is added only when a macro name was entered, yet the controller is saved
			// either way.
			if (!string.IsNullOrEmpty(wizard.ViewModel.MacroName))
				controller.Buttons.AddDistinct(wizard.ViewModel.MacroName, button);
			controller.Save(doc);
			return Result.Success;
		}

		/// <summary>
		/// The view model of the dialog.
		/// </summary>
		/// <value>The view model of the dialog.</value>
		internal NewToolbarButtonViewModel ViewModel {
			get { return (NewToolbarButtonViewModel)CurrentStep.ViewModel; }
		}

		/// <inheritdoc/>
		protected override bool FinishWizard()
		{
			// Finishing is refused while the macro name is empty or whitespace, so a successful
			// run always carries a non-blank name.
			return !string.IsNullOrWhiteSpace(ViewModel.MacroName);
		}
	}
}
