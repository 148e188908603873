/*
 * Hosts a modal wizard that shows one page at a time in a framed content area under a caption,
 * with Back, Next/Finish and Cancel buttons along the bottom. Every page change goes through the
 * CurrentPage setter, which notifies the old and new page, swaps the content, and refreshes the
 * caption and button states from the new page. Next moves forward while the page reports a next
 * page, and otherwise closes with Success. Cancel closes with Cancel. On a Success close, the
 * subclass's FinishWizard decides whether the dialog may actually close.
 */
using System;
using Eto.Forms;
using Rhino.Commands;
using Command = Eto.Forms.Command;
using Rhino.Resources;
using Rhino.UI.Controls;
using static Rhino.UI.EtoExtensions;
using static Rhino.UI.Localization;
using static Rhino.UI.RhinoEtoApp;
using Size = Eto.Drawing.Size;

namespace Rhino.UI.Internal.TabPanels.Controls;

internal abstract class WizardDialog : Dialog<Result>
{
	private NewWizardPage _currentPage;

	private NewWizardPage RootPage { get; }

	private CaptionPanel Caption { get; }
	private Panel ContentPanel { get; }

	/// <summary>
	/// The buttons and the content panel must exist before CurrentPage is assigned, because its
	/// setter writes to them. Assigning the root page last also performs the first caption and
	/// button refresh.
	/// </summary>
	protected WizardDialog(NewWizardPage startPage)
	{
		RootPage = startPage;

		Maximizable = false;
		Minimizable = false;
		Closeable = false;
		ShowInTaskbar = true;
		MinimumSize = new Size(400, 200);
		Resizable = true;
		Padding = 0;

		Caption = new CaptionPanel();
		ContentPanel = new BasePanel(false) {Padding = RhinoLayout.Padding(RhinoLayout.PaddingType.Dialog)};
		InitializeButtons();
		InitializeMainContent();

		CurrentPage = RootPage;
	}

	private Button NextOrFinishButton { get; set; }

	private Button BackButton { get; set; }

	private Button CancelButton { get; set; }

	private object assembly => typeof(WizardDialog).Assembly;

	protected NewWizardPage CurrentPage
	{
		get => _currentPage;
		set
		{
			// Reassigning the same page does nothing, so a page never receives a hide and show
			// pair for itself.
			if (_currentPage == value)
			{
				return;
			}

			// The old page is told it is hidden before the swap, and the new page is told it is
			// shown only after it sits in the content panel.
			_currentPage?.OnShowPage(this, false);
			_currentPage = value;
			ContentPanel.Content = _currentPage;
			_currentPage?.OnShowPage(this, true);

			Caption.Text.Text = _currentPage?.Title;
			Caption.Description.Text = _currentPage?.Description;

			// The label switches to Finish on a page without a next page, or when there is no page
			// at all. Next is enabled only if the page allows advancing, and is disabled when the
			// page is null.
			NextOrFinishButton.Text = _currentPage?.HasNextPage() == true
				? LocalizeString("Next >", assembly, 2598)
				: LocalizeString("Finish", assembly, 2595);
			NextOrFinishButton.Enabled = CurrentPage?.CanAdvanceToNextPage() ?? false;

			BackButton.Enabled = _currentPage?.PreviousPage != null;
		}
	}

	private void InitializeMainContent()
	{
		this.UseRhinoStyle();

		var frame = new Panel
		{
			ID = "frame",
			Padding = 1,
			BackgroundColor = TabPanelColors.TextColor(false),
			Content = ContentPanel
		};

		var content = new BasePanel(false)
		{
			Padding = 20
		};

		content.Content = new TableLayout
		{
			Padding = 0,
			Spacing = Size.Empty,
			Rows =
			{
				new TableRow(new TableCell(Caption, true)),
				new TableRow(new TableCell(frame, true))
				{
					ScaleHeight = true
				},
				CreateButtonTable()
			}
		};

		Content = content;
	}

	/// <summary>
	/// Reruns button setup against the current page: commands are rebuilt and the Next/Finish text
	/// and Back state are refreshed. The existing Button instances are reused because of the
	/// null-coalescing assignments.
	/// </summary>
	protected void UpdateButtons()
	{
		InitializeButtons();
	}

	private void InitializeButtons()
	{
		NextOrFinishButton ??= new Button();
		// When the current page has no next page, or is null, the button acts as Finish. Closing
		// with Success routes through OnClosing, which calls FinishWizard.
		NextOrFinishButton.Command = new Command((s, e) =>
		{
			var hasNext = CurrentPage?.HasNextPage();
			if (hasNext is not true)
			{
				Close(Result.Success);
				return;
			}

			MoveToNextPage();
		});
		NextOrFinishButton.Text = CurrentPage?.HasNextPage() == true
			? LocalizeString("Next >", assembly, 2598)
			: LocalizeString("Finish", assembly, 2595);

		BackButton ??= new Button();
		BackButton.Text = LocalizeString("< Back", assembly, 2596);
		BackButton.Command = new Command((s, e) => { ReturnToPreviousPage(); });
		BackButton.Enabled = CurrentPage?.PreviousPage != null;

		CancelButton ??= new Button();
		CancelButton.Text = LocalizeString("Cancel", assembly, 2597);
		CancelButton.Command = new Command((s, e) => { Close(Result.Cancel); });

		// Escape triggers Cancel and Enter triggers Next/Finish.
		AbortButton = CancelButton;
		DefaultButton = NextOrFinishButton;
	}

	private TableLayout CreateButtonTable()
	{
		var buttonTable = new TableLayout
		{
			Padding = new Eto.Drawing.Padding(0, 20, 0, 0),
			Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog)
		};

		// The leading null cell absorbs the spare width, which pushes the three buttons to the
		// right edge.
		buttonTable.Rows.Add(
		                     new TableRow(
		                                  null,
		                                  BackButton,
		                                  NextOrFinishButton,
		                                  CancelButton));

		return buttonTable;
	}

	internal void MoveToNextPage()
	{
		// Does nothing unless the page allows advancing and has a next page. CurrentPage is
		// dereferenced without a null check, so it must be set.
		if (!CurrentPage.CanAdvanceToNextPage() || !CurrentPage.HasNextPage())
		{
			return;
		}

		CurrentPage = CurrentPage.GetNextPage();
	}

	/// <summary>
	/// Returns false and leaves the page unchanged when there is no current page or it has no
	/// previous page.
	/// </summary>
	internal bool ReturnToPreviousPage()
	{
		if (CurrentPage?.PreviousPage == null)
		{
			return false;
		}

		CurrentPage = CurrentPage.PreviousPage;
		return true;
	}

	protected abstract bool FinishWizard();

	/// <summary>
	/// Vetoes the close only when the result is Success and FinishWizard returns false, which keeps
	/// the wizard open. A Cancel close, or a close already cancelled by the base handler, passes
	/// through without calling FinishWizard.
	/// </summary>
	protected sealed override void OnClosing(System.ComponentModel.CancelEventArgs e)
	{
		base.OnClosing(e);
		if (e.Cancel || Result != Result.Success || FinishWizard())
		{
			return;
		}

		e.Cancel = true;
	}

	protected sealed override void OnLoadComplete(EventArgs e)
	{
		base.OnLoadComplete(e);

		if (!Resizable)
		{
			return;
		}

		// Only resizable wizards call LocalizeAndRestore, passing the root page's type.
		this.LocalizeAndRestore(RootPage.GetType());
	}

	/// <summary>
	/// Stacks a bold title line over an italic description line, with 10 px between them and 20 px
	/// of padding below.
	/// </summary>
	protected class CaptionPanel : Panel
	{
		internal CaptionPanel()
		{
			Padding = new Eto.Drawing.Padding(0, 0, 0, 20);
			Text = new StaticAlignedLabel
			{
				TextAlignment = TextAlignment.Left,
				VerticalAlignment = VerticalAlignment.Center,
				Font = EtoFonts.GetUiFont(Fonts.Style.Bold, Fonts.Size.Small)
			};
			Description = new StaticAlignedLabel
			{
				TextAlignment = TextAlignment.Left,
				VerticalAlignment = VerticalAlignment.Center,
				Font = EtoFonts.GetUiFont(Fonts.Style.Italic, Fonts.Size.Small)
			};

			Content = new TableLayout
			{
				Padding = 0,
				Spacing = new Size(0, 10),
				Rows = {Text, Description}
			};
		}

		internal StaticAlignedLabel Text { get; }
		internal StaticAlignedLabel Description { get; }
	}
}
