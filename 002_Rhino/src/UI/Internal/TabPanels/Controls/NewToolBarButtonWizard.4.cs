using System;
using System.Linq;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Forms;
using Rhino.UI.Interfaces;

namespace Rhino.UI.Internal.TabPanels.Controls
{
	/// <summary>
	/// Wizard control used to create a new toolbar button
	/// </summary>
	internal sealed partial class NewToolBarButtonWizard : WizardDialog
	{
		/// <summary>
		/// Shows a <see cref="NewToolBarButtonWizard"/> with the associated Rhino Document, Panel, and parent control
		/// </summary>
		internal static Result Show(RhinoDoc doc, ToolBarController controller, Control parent)
		{
			var wizard = new NewToolBarButtonWizard(doc, controller);
			return WizardDialog.Show(wizard, doc, ContextMenuHelpers.GetDialogOwner(parent));
		}

		/// <summary>
		/// Holds the wizard's inputs that FinishWizard checks.
		/// </summary>
		internal NewToolbarButtonViewModel ViewModel { get; }

		/// <summary>
		/// Called when the user finishes the wizard and tried to exit the wizard dialog.
		/// Override this method to run your end code.
		/// </summary>
		/// <returns>true if the wizard should continue, false if this needs to return to the current page</returns>
		protected override Boolean FinishWizard()
		{
			// The check uses <=, so the name needs at least four characters; a three-character
			// label is rejected.
			const int LengthRequired = 3;
			const string GreaterThan3 = "Label needs to be more than 3 characters.";
			const string ScriptEmpty = "Your script is empty, please add a valid URL.";
			const string ScriptNotValid = "Your script is not a valid URL, please insert a valid URL.";
			const string ScriptBehaviorEmpty = "Your script behavior is empty, please add a script behavior.";
			const string CommandEmpty = "Your command is empty, please add a command name.";
			const string CommandNotFound = "Command doesn't exist, please input an existing command.";

			// Quick check to make sure we can use
			if (ViewModel.Name.Length <= LengthRequired)
			{
				// Every failed check shows a message and returns false so the user stays on the
				// current page.
				MessageBox.Show(GreaterThan3, "Error", MessageBoxButtons.OKCancel);
				return false;
			}

			// 0 means a link, 1 a script behaviour and 2 a command; any other index blocks
			// finishing without a message.
			switch (ViewModel.TypeOfButtonIndex)
			{
				default:
					return false;
				case 0:
				{
					// The script is trimmed first, so input that is only whitespace counts as
					// empty.
					String script = ViewModel.Script?.Trim();

					if (String.IsNullOrEmpty(script))
					{
						MessageBox.Show(ScriptEmpty, "Error", MessageBoxButtons.OKCancel);
						return false;
					}

					// Only absolute URIs pass; a relative path such as "docs/page" is rejected.
					if (!Uri.TryCreate(script, UriKind.Absolute, out Uri uri))
					{
						MessageBox.Show(ScriptNotValid, "Error", MessageBoxButtons.OKCancel);
						return false;
					}

					break;
				}
				case 1:
				{
					if (ViewModel.ScriptBehaviorSelectedItem == null || ViewModel.ScriptBehaviorSelectedItem.IsNullOrWhiteSpace())
					{
						MessageBox.Show(ScriptBehaviorEmpty, "Error", MessageBoxButtons.OKCancel);
						return false;
					}

					break;
				}
				case 2:
				{
					var command = ViewModel.Command;
					if (String.IsNullOrEmpty(command))
					{
						MessageBox.Show(CommandEmpty, "Error", MessageBoxButtons.OKCancel);
						return false;
					}

					// The command must match an entry in the suggestion list exactly, including
					// case, because Contains does an exact match.
					if (!ViewModel.RhinoCommandSuggestions.Contains(command))
					{
						MessageBox.Show(CommandNotFound, "Error", MessageBoxButtons.OKCancel);
						return false;
					}

					break;
				}
			}

			// The handle is created only after every check passes, so a rejected page leaves no
			// button behind.
			var toolbarController = ViewModel.GetHandle();

			// sync controllers
			toolbarController.DirtyContentCollectionControls();

			var fullFilePath = ViewModel.BitmapPath;

			// A bitmap is loaded only when a path was chosen; otherwise the button keeps its
			// current bitmap.
			if (!String.IsNullOrEmpty(fullFilePath))
				toolbarController.Bitmap = CommandHelpers.GetToolBarBitmap(doc, fullFilePath, Panel.Id);
			
			// Run the method that the user has given to us
			if (ActionHelper != null)
				ActionHelper(toolbarController);

			return true;
		}
	}
}
