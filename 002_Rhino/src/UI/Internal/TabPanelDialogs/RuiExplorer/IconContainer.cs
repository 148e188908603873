/*
 * Builds the Eto panel that edits the toolbar item the IconViewModel reports as current. The panel
 * has a properties row on top and, below a splitter, one form per mouse button with name, button,
 * menu and tooltip text plus a macro script. Every field binds through Model.CurrentBinding, so
 * the controls follow whichever item is current. Context-menu commands change that item inside
 * UIInstance.State.PerformUndoableAction, then raise a change on Model.Current so the bindings
 * reread it. While a name box has focus, edits are copied into sibling fields that held the same
 * text when focus arrived, and each script area's tooltip is rebuilt from a scan of macro prefix
 * characters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Eto;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Result = Rhino.Commands.Result;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

/// <summary>
/// Explorer page whose DataContext is an IconViewModel; Context and Model are two casts of that
/// same object.
/// </summary>
[HotReload("InitializeComponent")]
internal sealed class IconContainer: Panel, IExplorerPage
{
	/// <summary>
	/// Embedded SVG resource names, looked up in the assembly of ImageResources when HintRow builds
	/// the mouse-button icon.
	/// </summary>
	private const string LeftMouseButton = "Rhino.UI.Resources.left_mouse_button.svg";
	private const string RightMouseButton = "Rhino.UI.Resources.right_mouse_button.svg";
	private const string LeftMouseButtonDarkmode = "Rhino.UI.Resources.left_mouse_button_darkmode.svg";
	private const string RightMouseButtonDarkmode = "Rhino.UI.Resources.right_mouse_button_darkmode.svg";

	public string Name => Localization.LocalizeString("Button Editor", 4814);

	public Control GetSearchHighlightControl()
		=> null; // searching this element does not highlight a suitable search indicator group

	public IExplorerModel Context => DataContext as IExplorerModel;

	public IconViewModel Model => DataContext as IconViewModel;

	/// <summary>
	/// Empty, so the page contributes no page actions; its commands come only from
	/// GetContextMenuItems.
	/// </summary>
	public IReadOnlyList<PageAction> Actions { get; } = [];

	/// <summary>
	/// When the name is bound, the text of the button, menu and tooltip might also be bound.
	/// To avoid fighting to set a binding, an upstream that does so is guarded from changing.
	/// </summary>
	private bool UpdateButtonText { get; set; } = false;
	/// <summary>
	/// These flags live on the container, so the handlers of the left and right forms share the
	/// same four values; they are set on GotFocus and reset on LostFocus of a name box.
	/// </summary>
	private bool UpdateMenuText { get; set; } = false;
	private bool UpdateTooltipText { get; set; } = false;
	private bool UpdateName { get; set; } = false;

	private static IToolbarSettings TS => ToolbarSettings.Instance;

	public IconContainer(RuiExplorerViewModel model)
	{
		// DataContext must be set first because Model reads it; PropertiesLayout must exist before
		// InitializeComponent adds it to the layout.
		DataContext = new IconViewModel(model);
		PropertiesLayout = new PropertiesTopRow<ToolbarItem>(Model, true);
		InitializeComponent();
	}

	/// <summary>
	/// Builds a new list on each call; each entry pairs a localized label with a handler that
	/// reports Success or Failure.
	/// </summary>
	public IEnumerable<ToolbarCommand> GetContextMenuItems()
		=> new List<ToolbarCommand>
		{
			new(Localization.LocalizeString("Clear both icons", 4822), ClearBothIcons),
			new(Localization.LocalizeString("Swap left and right macros", 4829), SwapBothMacros),
			new(Localization.LocalizeString("Copy left macro to right", 4831), CopyLeftToRight),
			new(Localization.LocalizeString("Clear left macro", 4979), ClearLeftMacro),
			new(Localization.LocalizeString("Clear right macro", 5371), ClearRightMacro)
		};

	private Result ClearBothIcons()
	{
		// With no current item, the command fails and nothing is changed or raised.
		if (!Model.TryGetCurrent(out var current))
		{
			return Result.Failure;
		}

		UIInstance.State.PerformUndoableAction(() =>
		{
			var light = current.Icon.Light;
			current.Icon.Light = default(EmptyIcon);
			if (light is SvgResourceIcon && current.Icon.Dark is SvgResourceIcon && light.Id == current.Icon.Dark.Id)
			{
				current.Icon.Dark = default(EmptyIcon);
			}
			current.Icon.Dark = (current.Icon.Light is SvgResourceIcon) ? new SvgResourceIcon(current.Icon.Light.Id, true) : default(EmptyIcon);

			return true;
		});
		// Raised after the undoable action so bound controls reread Current and show the edited
		// item.
		Model.RaisePropertyChanged(nameof(Model.Current));

		return Result.Success;
	}

	private Result SwapBothMacros()
	{
		if (!Model.TryGetCurrent(out var current))
		{
			return Result.Failure;
		}

		UIInstance.State.PerformUndoableAction(() =>
		{
			// Both copies are taken before either side is reassigned, so the swap never reads a
			// side it has already overwritten.
			ToolbarMacro left = (ToolbarMacro)current.Left.ReturnCopy(fresh: true, shallow: true);
			ToolbarMacro right = (ToolbarMacro)current.Right.ReturnCopy(fresh: true, shallow: true);

			current.Left = right;
			current.Right = left;

			return true;
		});
		Model.RaisePropertyChanged(nameof(Model.Current));

		return Result.Success;
	}

	private Result CopyLeftToRight()
	{
		if (!Model.TryGetCurrent(out var current))
		{
			return Result.Failure;
		}

		UIInstance.State.PerformUndoableAction(() =>
		{
			current.Right = (ToolbarMacro)current.Left.ReturnCopy(fresh: true, shallow: false);

			return true;
		});
		Model.RaisePropertyChanged(nameof(Model.Current));

		return Result.Success;
	}

	private Result ClearLeftMacro()
	{
		if (!Model.TryGetCurrent(out var current))
		{
			return Result.Failure;
		}

		UIInstance.State.PerformUndoableAction(() =>
		{
			// The left macro is replaced by a new one built from a fresh Guid rather than edited
			// in place.
			current.Left = new(Guid.NewGuid());

			return true;
		});
		Model.RaisePropertyChanged(nameof(Model.Current));

		return Result.Success;
	}

	private Result ClearRightMacro()
	{
		if (!Model.TryGetCurrent(out var current))
		{
			return Result.Failure;
		}

		UIInstance.State.PerformUndoableAction(() =>
		{
			current.Right = new(Guid.NewGuid());

			return true;
		});
		Model.RaisePropertyChanged(nameof(Model.Current));

		return Result.Success;
	}

	private PropertiesTopRow<ToolbarItem> PropertiesLayout { get; }

	/// <summary>
	/// Runs from the constructor, and it is the method named in the HotReload attribute; the
	/// splitter puts the left-button form in Panel1 and the right-button form in Panel2.
	/// </summary>
	public void InitializeComponent()
	{
		PropertiesLayout.BindDataContext(ml => ml.Enabled, (ExplorerViewModel<ToolbarItem> vm) => vm.UserCanEdit);

		var splitter = new Splitter
		{
			Panel1 = MacroEditForm(left: true),
			Panel2 = MacroEditForm(left: false),
			Orientation = Orientation.Horizontal,
			FixedPanel = SplitterFixedPanel.None,
			RelativePosition = 0.5, // Controls the initial position of the divider
			SplitterWidth = 6
		};

		var layout = new DynamicLayout();
		layout.BeginVertical();
		layout.Add(PropertiesLayout, true, false);
		layout.Add(new LabelSeparator { Text = Localization.LocalizeString("Macros", 4740) }, true, false);
		layout.Add(splitter, true, true);

		if (RhinoApp.IsLoggedInAsTelteRaUser && RhinoApp.LoggedInUserName.Contains("dev.user@vendor.example"))
		{
			var innerTextBox = new TextArea
			{
				ReadOnly = true
			};
			innerTextBox.BindDataContext(
				a => a.Text,
				Model.CurrentBinding.Cast<ToolbarItem>().Convert(GetText, null!));
			layout.Add(innerTextBox, false, false);
		}

		layout.EndVertical();
		Content = layout;
	}

	/// <summary>
	/// Formats ids for the read-only diagnostics area; a null item, meaning no selection, yields an
	/// empty box.
	/// </summary>
	private string GetText(ToolbarItem item)
	{
		if (item == null) return string.Empty;

		return $"Item : Id={item.Id} Name={item.Name} Icon={item.Icon.Id}\nLEFT : Id={item.Left.Id},\nRIGHT : Id={item.Right.Id}";
	}

	/// <summary>
	/// string.Equals on two strings is ordinal and case-sensitive, and two nulls count as a match.
	/// </summary>
	private static bool IsMatch(string left, string right)
	{
		if (string.Equals(left, right)) return true;

		return false;
	}

	/// <summary>
	/// Finds the control with ID item-name inside Content by that ID; Content is assigned only at
	/// the end of InitializeComponent, and the focus and text handlers that call this run after
	/// that.
	/// </summary>
	private LocaleTextBox GetNameBox()
		=> (Content as DynamicLayout)!.FindChild<LocaleTextBox>("item-name");

	private TableLayout MacroEditForm(bool left)
	{
		// Each text box binds one property of the left or right macro selected by AsMacro(left).
		var nameBox = new LocaleTextBox(Model.CurrentBinding.AsMacro(left).Cast<IToolbarNode>(), nameof(ToolbarChild.Name)) {
		};
		var buttonTextBox = new LocaleTextBox(Model.CurrentBinding.AsMacro(left).Cast<IToolbarNode>(), nameof(ToolbarChild.ButtonText)) {

		};
		var menuTextBox = new LocaleTextBox(Model.CurrentBinding.AsMacro(left).Cast<IToolbarNode>(), nameof(ToolbarChild.MenuText)) {

		};
		var tooltipTextBox = new LocaleTextBox(Model.CurrentBinding.AsMacro(left).Cast<IToolbarNode>(), nameof(ToolbarChild.TooltipText)) {
			ToolTip = Localization.LocalizeString("Sets the tooltip of", 4775)
		};

		// Editing is switched off for all four boxes whenever the view model's UserCanEdit is
		// false.
		nameBox.BindDataContext(ml => ml.Enabled, (ExplorerViewModel<ToolbarItem> vm) => vm.UserCanEdit);
		buttonTextBox.BindDataContext(ml => ml.Enabled, (ExplorerViewModel<ToolbarItem> vm) => vm.UserCanEdit);
		menuTextBox.BindDataContext(ml => ml.Enabled, (ExplorerViewModel<ToolbarItem> vm) => vm.UserCanEdit);
		tooltipTextBox.BindDataContext(ml => ml.Enabled, (ExplorerViewModel<ToolbarItem> vm) => vm.UserCanEdit);

		nameBox.GotFocus += (_, __) =>
		{
			// Example: name Box, button Box, menu Draw box on focus means typing renames the
			// button text but leaves the menu text alone.
			UpdateButtonText = IsMatch(nameBox.Text, buttonTextBox.Text);
			UpdateMenuText = IsMatch(nameBox.Text, menuTextBox.Text);
			UpdateTooltipText = IsMatch(nameBox.Text, tooltipTextBox.Text);
			// Only the left macro's name can drive the item's own name box.
			UpdateName = left && IsMatch(nameBox.Text, GetNameBox().Text);
		};
		nameBox.TextChanged += (_, __) =>
		{
			if (UpdateButtonText) buttonTextBox.Text = nameBox.Text;
			if (UpdateMenuText) menuTextBox.Text = nameBox.Text;
			if (UpdateTooltipText) tooltipTextBox.Text = nameBox.Text;
			// left is checked again here because the flag is shared with the right form's
			// handlers.
			if (UpdateName && left) GetNameBox().Text = nameBox.Text;
		};
		// Clearing on blur stops later edits in other boxes from being mirrored.
		nameBox.LostFocus += (_, __ ) =>
		{
			UpdateButtonText = false;
			UpdateMenuText = false;
			UpdateTooltipText = false;
			UpdateName = false;
		};

		var area = new TextArea {
			AcceptsReturn = true,
			AcceptsTab = true,
			AllowDrop = false,
			TextAlignment = TextAlignment.Left,
			TextReplacements = TextReplacements.None,
			SpellCheck = false,
			ID = left ? "left-script" : "right-script"
		};
		// Set again in the TextChanged handler below, which keeps the tooltip current once bound
		// script text arrives.
		area.ToolTip = DescribeMacroOptions(area.Text);
		// The binding is kept so the focus-based undo wrapper can use it.
		var textBinding = area.BindDataContext(
			t => t.Text,
			Model.CurrentBinding.AsMacro(left).Child(m => m.Script).Cast<string>());
		area.WrapFocusWithUndo(textBinding);
		area.BindDataContext(ml => ml.Enabled, (ExplorerViewModel<ToolbarItem> vm) => vm.UserCanEdit);

		var label = new StackLayout { Orientation = Orientation.Vertical, Items = { new Label { Text = Localization.LocalizeString("Command", 4741), TextAlignment = TextAlignment.Left }, null! } };

		TableLayout
			formLayout = new TableLayout
			{
				Spacing = new Size(0, 8), Rows = { new TableRow(area) { ScaleHeight = true } }
			},
			layout = new TableLayout { Spacing = new Size(8, 8), Padding = new Padding(4, 4), Rows =
			{
				new TableRow(GetLabel(string.Empty), new TableCell(HintRow(left), scaleWidth: true)),
				new TableRow(GetLabel(Localization.LocalizeString("Name", 4776)), new TableCell(nameBox, scaleWidth: true)),
				new TableRow(GetLabel(Localization.LocalizeString("Button", 4777)), new TableCell(buttonTextBox, scaleWidth: true)),
				new TableRow(GetLabel(Localization.LocalizeString("Menu", 4779)), new TableCell(menuTextBox, scaleWidth: true)),
				new TableRow(GetLabel(Localization.LocalizeString("Tooltip", 4781)), new TableCell(tooltipTextBox, scaleWidth: true)),
				new TableRow(label, new TableCell(formLayout, scaleWidth: true)) { ScaleHeight = true }
			}};

		// The ID tells EditScript which side's macro to open.
		var editIn = new Button { ID = left ? "left-edit" : "right-edit" };
		editIn.Click += EditScript;
		editIn.BindDataContext(e => e.Visible, ButtonVisible(left), DualBindingMode.OneWay);
		editIn.BindDataContext(e => e.Text, EditTextBinding(left), DualBindingMode.OneWay);
		editIn.BindDataContext(ml => ml.Enabled, (ExplorerViewModel<ToolbarItem> vm) => vm.UserCanEdit, DualBindingMode.OneWay);
		area.TextChanged += (_, __) =>
		{
			// OneWay bindings are refreshed on each script change so the button's label and
			// visibility follow the text as it is typed.
			editIn.UpdateBindings(BindingUpdateMode.Destination);
			area.ToolTip = DescribeMacroOptions(area.Text);
		};

		// The edit button sits under the script area in the scaled Command row and does not grow
		// in height.
		formLayout.Rows.Add(new TableRow(editIn) { ScaleHeight = false });
		return layout;
	}

	private void EditScript(object? sender, EventArgs e)
	{
		// Only clicks from a control with a current ToolbarItem go on; any other ID yields an
		// empty script and a silent return.
		if(sender is not Control control) return;
		if (Model.Current is not ToolbarItem item) return;

		string script = control.ID switch
		{
			"left-edit" => item.Left?.Script,
			"right-edit" => item.Right?.Script,
			_ => string.Empty
		};

		if (string.IsNullOrEmpty(script)) return;

		// The || chain stops at the first editor that accepts the script; the combined result is
		// discarded.
		var _ = Model.TryEditScriptInGrasshopper2(script) ||
		Model.TryEditScriptInGrasshopper(script) ||
		Model.TryEditScriptInScriptEditor(script);
	}

	/// <summary>
	/// The button shows only when EditTextBinding produces a label, so scripts no editor recognizes
	/// hide it.
	/// </summary>
	private IndirectBinding<bool> ButtonVisible(bool left)
		=> EditTextBinding(left).Convert(t => !string.IsNullOrEmpty(t), null!);

	private IndirectBinding<string> EditTextBinding(bool left)
		=> Model.CurrentBinding
			.AsMacro(left)
			.Convert(
				macro =>
				{
					// A missing macro or an empty script gives no label and hides the button.
					var script = macro?.Script;
					if (string.IsNullOrEmpty(script)) return null!;
					// Grasshopper 2 is tested before Grasshopper, so a script both checks accept
					// gets the Grasshopper 2 label.
					if (Model.ScriptIsGrasshopper2(script)) return Localization.LocalizeString("Edit in Grasshopper 2", 4747);
					if (Model.ScriptIsGrasshopper(script)) return Localization.LocalizeString("Edit in Grasshopper", 4748);
					if (Model.ScriptIsScriptEditor(script)) return Localization.LocalizeString("Edit in Script Editor", 4749);
					return null!;
				},
				null!
			);

	private static TableCell GetLabel(string text)
		=> new(new Label
		{
			Text = text,
			TextAlignment = TextAlignment.Left,
			VerticalAlignment = VerticalAlignment.Stretch
		});

	/// <summary>
	/// Example: "!_-Line Pause" splits into "!_-Line" and "Pause"; the first sets local, english
	/// and noLocalPrompt before breaking at L, and the second is a bare Pause, giving four notes:
	/// cancels, English names, suppresses dialog, pauses.
	/// </summary>
	private static string DescribeMacroOptions(string script)
	{
		if (string.IsNullOrWhiteSpace(script))
		{
			return string.Empty;
		}

		bool cancelsCommand = false;
		bool scripted = false;
		bool noDialog = false;
		bool transparent = false;
		bool repeats = false;
		bool noPrompt = false;
		bool historyOff = false;
		bool historyOn = false;
		bool commandOption = false;
		bool pauses = false;
		bool noEcho = false;
		// Any semicolon anywhere in the script triggers the comment note.
		bool followsFirstSemicolon = script.Contains(";");
		// Trailing whitespace is trimmed first, so a backslash followed by spaces or a newline
		// still counts.
		bool seamless = script.TrimEnd().EndsWith("\\");

		// A null separator array splits on whitespace, and empty entries are dropped.
		string[] tokens = script.Split((char[])null!, StringSplitOptions.RemoveEmptyEntries);
		foreach (string t in tokens)
		{
			// Per-token flags are merged into the script-wide flags only after the prefix scan
			// ends.
			bool local = false;
			bool english = false;
			bool noLocalPrompt = false;
			bool transparentLocal = false;
			bool repeatLocal = false;
			bool noPromptLocal = false;
			bool historyOffLocal = false;
			bool historyOnLocal = false;
			bool commandOptionLocal = false;

			int i = 0;
			while (i < t.Length)
			{
				char c = t[i];
				if (c == '!')
				{
					// "!&" is consumed as one two-character marker, so it does not also set local.
					if (i + 1 < t.Length && t[i + 1] == '&')
					{
						commandOptionLocal = true;
						i++;
					}
					else
					{
						local = true;
					}
				}
				else if (c == '\'')
				{
					transparentLocal = true;
				}
				else if (c == '_')
				{
					english = true;
				}
				else if (c == '-')
				{
					noLocalPrompt = true;
				}
				else if (c == '*')
				{
					repeatLocal = true;
				}
				else if (c == '~')
				{
					noPromptLocal = true;
				}
				else if (c == '%')
				{
					historyOffLocal = true;
				}
				else if (c == '#')
				{
					historyOnLocal = true;
				}
				else if (c == ' ')
				{
					// ignore
				}
				else
				{
					// The first character that is not a known prefix ends the scan, leaving i at
					// the start of the remainder.
					break;
				}

				i++;
			}

			// Example: a lone "!" ends with i equal to the length, so it is not a command literal.
			bool isCommandLiteral = i < t.Length && char.IsLetter(t[i]);
			// Cancel and command-option markers count even without a following command name; every
			// other flag needs a letter after the prefixes.
			cancelsCommand |= local;
			commandOption |= commandOptionLocal;

			if (!isCommandLiteral)
			{
				continue;
			}

			noDialog |= noLocalPrompt;
			scripted |= english;
			transparent |= transparentLocal;
			repeats |= repeatLocal;
			noPrompt |= noPromptLocal;
			historyOff |= historyOffLocal;
			historyOn |= historyOnLocal;

			// The whole rest of the token is compared, so "_Pause" matches but "Pause2" does not.
			string commandName = t.Substring(i);
			if (commandName.Equals("Pause", StringComparison.OrdinalIgnoreCase)
				|| commandName.Equals("MultiPause", StringComparison.OrdinalIgnoreCase))
			{
				pauses = true;
			}
			else if (commandName.Equals("NoEcho", StringComparison.OrdinalIgnoreCase))
			{
				noEcho = true;
			}
		}

		// Notes follow this fixed order, not the order in the script.
		var notes = new List<string>();
		if (cancelsCommand) notes.Add(Localization.LocalizeString("Cancels any running command.", 5382));
		if (commandOption) notes.Add(Localization.LocalizeString("Disables history locking for the session.", 5383));
		if (scripted) notes.Add(Localization.LocalizeString("Runs commands using their English names.", 5384));
		if (noDialog) notes.Add(Localization.LocalizeString("Suppresses the command dialog.", 5385));
		if (transparent) notes.Add(Localization.LocalizeString("Runs transparently, inside the active command.", 5386));
		if (repeats) notes.Add(Localization.LocalizeString("Repeats automatically without pressing Enter.", 5387));
		if (noPrompt) notes.Add(Localization.LocalizeString("Hides command options for cleaner feedback.", 5388));
		if (historyOff) notes.Add(Localization.LocalizeString("Disables history recording for the next command.", 5389));
		if (historyOn) notes.Add(Localization.LocalizeString("Enables history recording for the next command.", 5390));
		if (pauses) notes.Add(Localization.LocalizeString("Pauses for input.", 5391));
		if (noEcho) notes.Add(Localization.LocalizeString("Does not echo commands to the command history.", 5392));
		if (followsFirstSemicolon) notes.Add(Localization.LocalizeString("Ignores commented text after a semicolon.", 5393));
		if (seamless) notes.Add(Localization.LocalizeString("Runs without a trailing Enter.", 5394));

		// One note per line; with no markers the tooltip is empty.
		return string.Join(Environment.NewLine, notes);
	}

	private static StackLayout HintRow(bool left)
		=> new StackLayout
		{
			Orientation = Orientation.Horizontal,
			Spacing = 4,
			Items =
			{
				new ImageView
				{
					// One of four icons is picked by side and theme; dark mode is read once, when
					// the row is built.
					Image = (left, HostUtils.RunningInDarkMode) switch
					{
						(true, false) => ImageResources.CreateEtoIcon(LeftMouseButton, typeof(ImageResources).Assembly, 10, 16),
						(true, true) => ImageResources.CreateEtoIcon(LeftMouseButtonDarkmode, typeof(ImageResources).Assembly, 10, 16),
						(false, false) => ImageResources.CreateEtoIcon(RightMouseButton, typeof(ImageResources).Assembly, 10, 16),
						(false, true) => ImageResources.CreateEtoIcon(RightMouseButtonDarkmode, typeof(ImageResources).Assembly, 10, 16)
					}
				},
				new Label{ TextAlignment = TextAlignment.Left,
				Text = left ? Localization.LocalizeString("Left mouse button", 4750) :
							  Localization.LocalizeString("Right mouse button", 4751) }
			}
		};
}
