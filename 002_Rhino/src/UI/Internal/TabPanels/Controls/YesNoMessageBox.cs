/*
 * Asks a Yes/No question in a modal dialog attached to its owner window, unless the warning
 * identified by warningKey is turned off. In that case Show answers Yes at once without displaying
 * anything. No is the starting result, the default button and the Escape button, so pressing Enter
 * or Escape answers No.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using static Rhino.UI.EtoExtensions;
using TableLayout = Eto.Forms.TableLayout;

namespace Rhino.UI.Internal.TabPanels.Controls;

/// <summary>
/// Displays a modal message box with Yes and No buttons
/// </summary>
internal class YesNoMessageBox : Dialog<DialogResult>
{
	public static DialogResult Show(
		Control owner,
		string title,
		string message1,
		string message2,
		string warningKey)
	{
		if (!TabPanelSettings.DisplayWarning(warningKey))
		{
			return DialogResult.Yes;
		}
		// The dialog is disposed as soon as the modal call returns its result.
		using var cmd = new YesNoMessageBox(owner, title, message1, message2, warningKey);
		return cmd.ShowModal(owner);
	}

	protected YesNoMessageBox(
		Control owner,
		string title,
		string message1,
		string message2,
		string warningKey)
	{
		Title = title;

		ShowInTaskbar = false;
		AutoSize = true;
		Resizable = false;
		Result = DialogResult.No;
		Closeable = false;
		BackgroundColor = TabPanelColors.BackgroundColor;

		// A null owner falls back to the main window. Owner is only set when the control is
		// actually a Window.
		owner ??= RhinoEtoApp.MainWindow;
		if (owner is Window window)
		{
			Owner = window;
		}

		DisplayMode = DialogDisplayMode.Attached;

		Button noButton;
		Button yesButton;

		yesButton = new Button {Text = Localization.LocalizeString("Yes", 2063)};
		yesButton.Click += (s, e) => Close(DialogResult.Yes);

		noButton = new Button { Text = Localization.LocalizeString("No", 2062) };
		DefaultButton = noButton;
		AbortButton = noButton;
		noButton.Click += (s, e) => Close(DialogResult.No);

		// DefaultButton here is the No button, so the row reads Yes then No, right-aligned behind
		// an empty stretching cell.
		Content = new RhinoDialogPanel
		{
			Content = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog)
			{
				Rows =
				{
					new QuestionPanel(warningKey, message1, message2),
					new TableLayout
					{
						Spacing = new Size(5, 5),
						Rows =
						{
							new TableRow(null, yesButton, DefaultButton)
						}
					}
				}
			}
		};

		this.UseRhinoStyle();
	}
}
