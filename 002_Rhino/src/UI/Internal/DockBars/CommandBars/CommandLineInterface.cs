/*
 * Renders the command line as an Eto panel that switches between a plain "Command:" prompt and an
 * active-command layout of prompt, clickable options and input box. BuildUI is the central
 * rebuild: it clears the input, detaches the shared history stepper, picks BuildPromptUI or
 * BuildOptionsUI, and then reloads the history matches. OnSizeChanged chooses the orientation and
 * triggers rebuilds. UpdatePromptOnly is a cheaper path that only replaces the prompt text, and it
 * is allowed only while the layout cached by BuildOptionsUI still matches the orientation, width
 * and row count. The history stepper moves an index from -1, meaning the user's own typed text, up
 * through the matched history values. OptionInfo copies a CommandLineOption into plain values and
 * derives the display text, mnemonic and toggle-button suitability that BuildOptions and
 * ExecuteOption rely on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.DockBars.CommandBars;
using Runtime = Rhino.Runtime;

/// <summary>
/// The prompt label, stepper and input panel are single instances reused across every rebuild, so
/// each rebuild must detach them from their old layout before adding them to a new one.
/// </summary>
class CommandLineInterface : CommandBasePanel
{
    /// <summary>
    /// Label used for options when UseButtons is false; on hover it underlines itself and, unless
    /// system colors are in use, switches to the hover text color.
    /// </summary>
    class HoverLabel : Label
    {
        /// <summary>
        /// Base font captured on the first mouse enter and restored on leave, so the underlined
        /// font is never kept once the pointer leaves.
        /// </summary>
        Font _lastFont;
        CommandLineInterface _host;

        public HoverLabel(CommandLineInterface host)
        {
            _host = host;
            Cursor = Cursors.Pointer;
            AlwaysShowMnemonic = true;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            if (!_host.UseSystemThemeColors)
                TextColor = CommandTheme.CommandHoverTextColor;

            // Captures the font only once, so a second enter does not take the already underlined
            // font as its base.
            _lastFont = _lastFont ?? Font;
            Font = new Font(_lastFont.Typeface, _lastFont.Size, FontDecoration.Underline);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            if (!_host.UseSystemThemeColors)
                TextColor = CommandTheme.CommandTextColor;

            // Stays null only when a leave arrives without any earlier enter, in which case the
            // font is left alone.
            if (_lastFont != null)
                Font = _lastFont;
        }
    }

    /// <summary>
    /// Used only when the dock location is not top, bottom, left or right; for example, a floating
    /// width of 150 gives vertical and 300 gives horizontal.
    /// </summary>
    const int MinimumHorizontalWidth = 200;

    readonly StaticAlignedLabel _commandPrompt = new StaticAlignedLabel();
    readonly Stepper _historyStepper = new Stepper();
    readonly Panel _input = new Panel();
    Orientation _orientation;
    /// <summary>
    /// Text that was in the input box before the user first stepped into history; it is shown again
    /// when stepping back down to index -1.
    /// </summary>
    string _typedText;

    /// <summary>
    /// A value of -1 means the input shows the user's own text; 0 to Count-1 index into
    /// _historyValues.
    /// </summary>
    int _historyIndex = -1;
    IReadOnlyList<string> _historyValues = System.Array.Empty<string>();
    /// <summary>
    /// Width that last triggered a rebuild from OnSizeChanged; null before the first one.
    /// </summary>
    int? _lastWidth;
    /// <summary>
    /// Created lazily by the docked branch of BuildOptionsUI, reused by later builds and disposed
    /// in Dispose.
    /// </summary>
    OverflowPanel _overflowPanel;

    // Cache of the last layout for "prompt-only" updates (i.e. when <Return> is pressed with an empty
    // input or an unattended command prints a prompt). When layouting is needed for more visible changes,
    // it should set this field back to null.
    WrappingLayout _promptOnlyLayout;
    /// <summary>
    /// Orientation in effect when the cached layout was built; UpdatePromptOnly refuses to run once
    /// it differs.
    /// </summary>
    Orientation _promptOnlyOrientation;
    // The rest of this information is cached in order to determine whether it's correct to update the existing
    // command UI or whether the UI should be rebuilt entirely that is a little more expensive but rare. Initially
    // these values are set when the WrappingLayout is created in BuildOptionsUI. If any change, then we fallback
    // to a full rebuild of the command UI even if the prompt changed.
    bool _promptOnlyFitsOnOneRow;
    /// <summary>
    /// Width the cached layout was built at; any change to Width makes UpdatePromptOnly return
    /// false.
    /// </summary>
    int _promptOnlyWidth;
    // These values are set in the UpdatePromptOnly against a single-row label that is measured to find out whether
    // the same number of rows as the existing layout (single-row) is what should currently be expected.
    Label _measurePrompt;

    /// <summary>
    /// When <c>true</c>, buttons are shown in the command UI for command options.
    /// When <c>false</c>, text direct options are shown in the command UI.
    /// </summary>
    public bool UseButtons { get; set; }

    /// <summary>
    /// Function to return the available size. If no function is specified, up to 4 times the height is
    /// taken up for command options. Otherwise, the available size is queried to determine how many rows
    /// to lay the options out in.
    /// </summary>
    public Func<SizeF?> GetAvailableSize { get; set; }

    // The command line interface currently is the only command bar which customizes the fonts and
    // colors. So this is the only place where such behavior is specified. To reduce risk when
    // overhauling the command line interface to use a more native-looking UI, this flag can be
    // set to ensure system colors and fonts are used instead.
    internal bool UseSystemThemeColors { get; set; }

    /// <summary>
    /// When true, BuildPromptUI leaves AutoCompleteEnabled unchanged instead of switching it on.
    /// </summary>
    internal bool AutoCompleteSuppressed { get; set; }

    /// <summary>
    /// Exposes the bold prompt label to the base class through the Label type.
    /// </summary>
    internal override Eto.Forms.Label CommandPrompt => _commandPrompt;

    protected override Font AutoCompleteFont => CommandTheme.CommandFont;

    /// <summary>
    /// Floating or vertical layouts get 2 on every side; a docked horizontal layout gets only a
    /// left inset, 4 on Windows and 5 elsewhere.
    /// </summary>
    Padding PromptPadding
    {
        get
        {
            if (IsFloating || _orientation == Orientation.Vertical)
                return new Padding(2);

            return Runtime.HostUtils.RunningOnWindows ? new Padding(4, 0, 0, 0) : new Padding(5, 0, 0, 0);
        }
    }

    /// <summary>
    /// Fonts are always applied, but theme colors only when UseSystemThemeColors is false. The
    /// prompt label is matched by reference and gets the bold font, and any widget type not handled
    /// here goes to the base class.
    /// </summary>
    protected override void ApplyStyles(object widget, string style)
    {
        if (widget is Label label)
        {
            if (!UseSystemThemeColors)
                label.TextColor = CommandTheme.CommandTextColor;
            label.Font = label == _commandPrompt ? CommandTheme.BoldCommandFont : CommandTheme.CommandFont;
        }
        else if (widget is TextBox textBox)
        {
            if (!UseSystemThemeColors)
                textBox.TextColor = CommandTheme.CommandTextColor;
            textBox.Font = CommandTheme.CommandFont;
        }
        else if (widget is TextArea textArea)
        {
            if (!UseSystemThemeColors)
            {
                textArea.BackgroundColor = CommandTheme.CommandBackgroundColor;
                textArea.TextColor = CommandTheme.CommandTextColor;
            }
            textArea.Font = CommandTheme.CommandFont;
        }
        else
        {
            base.ApplyStyles(widget, style);
        }
    }

    /// <summary>
    /// Makes the inherited input box blend into the bar with no border, no focus ring, a
    /// transparent background and an arrow cursor, and subscribes the stepper once for the panel's
    /// lifetime.
    /// </summary>
    public CommandLineInterface(uint windowRuntimeSerialNumber, Guid dockBarId) : base(windowRuntimeSerialNumber, dockBarId)
    {
        MinimumSize = new Size(0, 20);
        CommandLineInput.ShowBorder = false;
        CommandLineInput.Width = 60;
        CommandLineInput.Style = "mac-no-focusring";
        CommandLineInput.Cursor = Cursors.Arrow;
        // Pending EtoProtoype change - TextArea does not override Color.Transparent like TextBox and needs to customize here.
        CommandLineInput.BackgroundColor = Colors.Transparent;

        _historyStepper.Style = "noborder";
        _historyStepper.ToolTip = Localization.LocalizeString("Step through the values entered before", 4805);
        _historyStepper.Step += HistoryStepper_Step;

        // _input stays the only content; each builder swaps _input.Content rather than this
        // panel's Content.
        Content = _input;
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        SetStyles();
        // Removing before adding keeps a second load from attaching the handler twice; OnUnLoad
        // removes it again.
        CommandTheme.CommandThemeChanged -= OnCommandThemeChanged;
        CommandTheme.CommandThemeChanged += OnCommandThemeChanged;
    }

    void OnCommandThemeChanged(object sender, EventArgs e)
    {
        SetStyles();
    }

    protected override void OnUnLoad(EventArgs e)
    {
        base.OnUnLoad(e);

        CommandTheme.CommandThemeChanged -= OnCommandThemeChanged;
    }

    protected override void OnLoadComplete(EventArgs e)
    {
        base.OnLoadComplete(e);
        // The first build waits until loading completes; later builds come from size changes and
        // from the base class.
        BuildUI();
    }

    protected override void BuildUI()
    {
        // Read before the rebuild because replacing the content can drop focus; the focus is
        // restored at the end if it was held here.
        var focused = CommandLineInput.HasFocus || HasFocus;

        // Clear out the text -- this is necessary when showing the prompt for the next
        // command and something has been typed in the command line.
        CommandLineInput.Text = string.Empty;
        CommandLineInput.PlaceholderText = string.Empty;

        // Word wrap is used only in vertical mode, where the prompt has its own row; horizontal
        // keeps it on one line so the wrapping layout and UpdatePromptOnly measure a single-row
        // width.
        _commandPrompt.Wrap = _orientation == Orientation.Vertical ? WrapMode.Word : WrapMode.None;

        // The stepper may still sit in the previous table, and it must be detached before
        // WithHistoryStepper can place it in a new one.
        _historyStepper.Detach();

        if (!IsActiveCommand)
            BuildPromptUI();
        else
            BuildOptionsUI();

        // Each rebuild starts history at index -1 with matches fetched for the current state.
        UpdateHistoryStepper();

        // Detaching content apparently (?) causes a loss of focus. In the past, we'd BuildUI when no focused was present.
        if (focused)
            SetFocusToCommandLine();
    }

    /// <summary>
    /// Zero in vertical mode, which shows no stepper. Otherwise it is the preferred width rounded
    /// up plus the 2-pixel table spacing; for example, 17.3 becomes 18 + 2 = 20.
    /// </summary>
    int HistoryStepperWidth =>
        _orientation == Orientation.Vertical ? 0 : (int)Math.Ceiling(_historyStepper.GetPreferredSize().Width) + 2;

    /// <summary>
    /// In vertical mode the content is returned unwrapped; in horizontal mode it goes in an
    /// expanding cell with the stepper in a fixed cell at the right.
    /// </summary>
    Control WithHistoryStepper(Control content)
    {
        if (_orientation == Orientation.Vertical)
            return content;

        return new TableLayout
        {
            Spacing = new Size(2, 2),
            Rows =
            {
                new TableRow(new TableCell(content, true), _historyStepper)
            }
        };
    }

    void UpdateHistoryStepper()
    {
        // Matches are filtered by the accepted command types and by whether the bare command
        // prompt is showing (no active command).
        _historyValues = CommandLineHistory.GetMatches(GetAcceptedCommandTypes(), isCommandPrompt: !IsActiveCommand);
        _historyIndex = -1;
        _typedText = null;

        UpdateHistoryStepperDirections();
    }

    /// <summary>
    /// Up stays enabled while a higher index exists and Down while the index is 0 or more. For
    /// example, with 3 values, index 2 allows only Down, and index -1 with 0 values allows neither.
    /// </summary>
    void UpdateHistoryStepperDirections()
    {
        var direction = StepperValidDirections.None;
        if (_historyIndex + 1 < _historyValues.Count)
            direction |= StepperValidDirections.Up;
        if (_historyIndex >= 0)
            direction |= StepperValidDirections.Down;

        _historyStepper.ValidDirection = direction;
    }

    void HistoryStepper_Step(object sender, StepperEventArgs e)
    {
        // Up raises the index and Down lowers it; the result is range-checked before anything
        // changes.
        var newHistoryIndex = e.Direction == StepperDirection.Up
            ? _historyIndex + 1
            : _historyIndex - 1;

        // An index of -1 is valid and brings back the user's own text.
        var isValidHistoryIndex = newHistoryIndex >= -1 && newHistoryIndex < _historyValues.Count;
        if (!isValidHistoryIndex)
            return;

        // The input is saved only when leaving -1, so recalled values never overwrite it. For
        // example, typing "Li" and pressing Up saves "Li" and shows value 0, Up shows value 1, and
        // two Downs restore "Li".
        if (_historyIndex < 0)
            _typedText = CommandLineInput.Text;

        _historyIndex = newHistoryIndex;
        // Falls back to an empty string if nothing was saved.
        var historyValue = newHistoryIndex >= 0 ? _historyValues[newHistoryIndex] : _typedText ?? string.Empty;
        RecallCommandLineText(historyValue);

        UpdateHistoryStepperDirections();
    }

    protected override void OnHistoryChanged()
    {
        base.OnHistoryChanged();
        // The history list changed, so the matches are reloaded and the position goes back to -1.
        UpdateHistoryStepper();
    }

    void SetStyles()
    {
        TriggerStyleChanged();

        // Button mode gets one pixel of padding at the top and bottom; text mode gets none.
        if (UseButtons)
            _input.Padding = new Padding(0, 1);
        else
            _input.Padding = Padding.Empty;

        // Whether in a dialog or a docked frame, the background should adopt the command background color when
        // not explicitly set to use the operating system theme colores.
        if (!UseSystemThemeColors)
        {
            BackgroundColor = CommandTheme.CommandBackgroundColor;
            // The overflow panel exists only after a docked options build; when it is first
            // created it takes the current color itself.
            if (_overflowPanel != null)
            {
                _overflowPanel.OverflowBackgroundColor = CommandTheme.CommandBackgroundColor;
            }
        }
    }

    /// <summary>
    /// Example: a prompt of "Select curve" with default "5" and no options gives "Select curve
    /// &lt;5&gt;:". With options no colon is added, because BuildOptions ends with its own "):" or
    /// ":" bracket.
    /// </summary>
    string GetPromptText()
    {
        var promptText = ActiveCommand?.Prompt ?? string.Empty;
        var defaultValue = ActiveCommand?.DefaultDisplayString;
        if (!string.IsNullOrEmpty(defaultValue))
            promptText += " <" + defaultValue + ">";

        var optionsCount = ActiveCommand?.Options?.Count;
        // A null ActiveCommand or null Options counts as zero options; an empty prompt never gets
        // the colon.
        if ((optionsCount is null || optionsCount is 0) && !string.IsNullOrEmpty(promptText))
        {
            promptText += ":";
        }

        return promptText;
    }

    /// <summary>
    /// Returning false tells the caller to do a full rebuild, and true means only the prompt text
    /// was replaced. It needs a loaded cached layout, which BuildOptionsUI keeps only for commands
    /// with no options, built at the current orientation and width.
    /// </summary>
    protected override bool UpdatePromptOnly()
    {
        if (_promptOnlyLayout is not { Loaded: true } layout
            || _orientation != _promptOnlyOrientation
            || _promptOnlyWidth != Width)
        {
            return false;
        }

        var promptText = GetPromptText();
        // In vertical mode the prompt has its own wrapping row, so no single-row fit check is
        // needed there.
        if (_orientation == Orientation.Vertical)
        {
            if (_input.Content == _overflowPanel)
            {
                // Overflow Panel has the prompt and it needs to be updated here
                return false;
            }
        }
        else
        {
            // A separate non-wrapping label is created once, so the new text can be measured
            // without touching the visible prompt.
            _measurePrompt ??= new Label { Wrap = WrapMode.None };
            _measurePrompt.Font = _commandPrompt.Font;
            _measurePrompt.Text = promptText;
            var promptSize = _measurePrompt.GetPreferredSize().Width;
            // Checks whether the new prompt plus the input box still fits on one row. A change in
            // either direction from the cached row count forces a rebuild, because the existing
            // layout would be arranged wrongly.
            var fitsOnOneRow = layout.FitsOnOneRow(new[] { promptSize, CommandLineInput.GetPreferredSize().Width });
            if (fitsOnOneRow != _promptOnlyFitsOnOneRow)
            {
                // Enough room for the prompt to fit on a single row changed.
                return false;
            }
        }

        CommandLineInput.Text = string.Empty; // Force text to be cleared
        _commandPrompt.Text = promptText;

        // To my knowledge, this path is only used when an Enter is encountered
        // in which case previous values were entered.
        UpdateHistoryStepper();

        return true;
    }

    /// <summary>
    /// Lays out the prompt, options and input in a WrappingLayout, records the values
    /// UpdatePromptOnly checks, and then hosts the layout in a floating, sidebar or overflow
    /// container.
    /// </summary>
    void BuildOptionsUI()
    {
        // Width is read once, so MaxWidth and the cached _promptOnlyWidth agree.
        var width = Width;
        // Autocomplete is turned off while a command waits for input; BuildPromptUI turns it back
        // on.
        AutoCompleteEnabled = false;

        var promptText = GetPromptText();
        var optionsCount = ActiveCommand?.Options?.Count ?? 0;

        _commandPrompt.Text = promptText;
        // Detached because the reused label may still belong to the previous layout.
        _commandPrompt.Detach();

        // With type hints enabled the hint appears as placeholder text; otherwise it becomes the
        // tooltip.
        if (CommandUI.Features.HasFlag(CommandUIFeatures.TypeHints))
        {
            CommandLineInput.PlaceholderText = GetHintText();
            CommandLineInput.ToolTip = string.Empty;
        }
        else
        {
            CommandLineInput.PlaceholderText = string.Empty;
            CommandLineInput.ToolTip = GetHintText();
        }

        // BuildOptions is a lazy iterator, so its controls are created as the loop below
        // enumerates them.
        var children = BuildOptions(ActiveCommand?.Options);

        // MaxWidth leaves room for the stepper and is clamped at zero; for example, a width of 500
        // with a stepper width of 20 gives 480.
        var layout = new WrappingLayout
        {
            Spacing = new Size(2, 2),
            MaxWidth = Math.Max(0, width - HistoryStepperWidth), // Don't show too close to the stepper
            Padding = PromptPadding
        };

        layout.Add(_commandPrompt, false, false, false);

        // In vertical mode the prompt gets its own row and every non-bracket option ends its row.
        var forceNewRow = _orientation == Orientation.Vertical;
        if (forceNewRow)
        {
            layout.NewRow();
        }

        foreach (var option in children)
        {
            // Brackets never stretch and never start a new row, so in vertical mode the trailing
            // ":" shares the last row with the input box. Only spacers are passed with skipIfFirst
            // set.
            var canStretch = option.Tag is not "bracket";
            layout.Add(
                option,
                expand: forceNewRow && UseButtons && canStretch,
                skipIfFirst: option.Tag as string == "spacer");

            if (forceNewRow && canStretch)
                layout.NewRow();
        }

        // The input box goes last and is the only control that always expands.
        layout.Add(CommandLineInput, true, true, false);

        // Cached only when there are no options, because the prompt-only path updates just the
        // label text and would leave option controls stale.
        _promptOnlyLayout = optionsCount == 0 ? layout : null;
        _promptOnlyOrientation = _orientation;
        // UpdatePromptOnly compares its own fit check against this single-row flag.
        _promptOnlyFitsOnOneRow = layout.RowCount == 1;
        _promptOnlyWidth = width;

        var content = WithHistoryStepper(layout);

        // Floating: the content sits between two empty table rows.
        if (IsFloating)
            _input.Content = new TableLayout(null, content, null);
        else if (IsSideBar)
        {
            layout.Width = 1; // Force wrapping
            // The sidebar layout is forced to wrap, so it can grow tall; a borderless transparent
            // Scrollable lets it scroll.
            _input.Content = new Scrollable
            {
                Content = new TableLayout(content, null),
                Border = BorderType.None,
                BackgroundColor = Colors.Transparent
            };
        }
        else
        {
            // Created once; its lambdas read GetAvailableSize and OverflowContainer at call time,
            // so later changes to those are still picked up.
            if (_overflowPanel is null)
            {
                _overflowPanel = new OverflowPanel
                {
                    GetAvailableSize = () => GetAvailableSize?.Invoke(),
                    GetContainer = () => OverflowContainer,
                    OverflowBackgroundColor = CommandTheme.CommandBackgroundColor
                };
            }

            _overflowPanel.Content = new TableLayout(null, content, null);
            _input.Content = _overflowPanel;
        }
    }

    void BuildPromptUI()
    {
        // Clearing the cache makes UpdatePromptOnly return false until the next options build.
        _promptOnlyLayout = null;

        if (!AutoCompleteSuppressed)
            AutoCompleteEnabled = true;

        CommandLineInput.ToolTip = string.Empty;

        // Vertical mode shows no prompt label and no stepper, only a centered input with a
        // localized placeholder.
        if (_orientation == Orientation.Vertical)
        {
            CommandLineInput.PlaceholderText = Localization.LocalizeString("Command", 3708);
            _input.Content = new TableLayout(null, CommandLineInput, null) { Padding = 2 };
        }
        else
        {
            CommandLineInput.PlaceholderText = null;
            _commandPrompt.Text = Localization.LocalizeString("Command:", 3707);
            var layout = new TableLayout
            {
                Padding = PromptPadding,
                Spacing = new Size(2, 2),
                Rows =
                {
                    new TableRow(_commandPrompt, new TableLayout(null, CommandLineInput, null))
                }
            };

            _input.Content = new TableLayout(null, WithHistoryStepper(layout), null);
        }
    }

    /// <summary>
    /// The "bracket" tag is what BuildOptionsUI reads to keep these controls from stretching or
    /// ending a row.
    /// </summary>
    static Label CreateBracket(string text)
    {
        var label = new Label { Text = text, Tag = "bracket" };
        label.Font = CommandTheme.CommandFont;
        return label;
    }

    /// <summary>
    /// Yields the option controls in order. Horizontal options A and B give "(", A, spacer, B,
    /// "):"; vertical gives A, B, ":". Null or empty options yield nothing.
    /// </summary>
    IEnumerable<Control> BuildOptions(List<OptionInfo> options)
    {
        if (options is null || options.Count == 0)
            yield break;

        var horizontal = _orientation == Orientation.Horizontal;

        if (horizontal)
        {
            yield return CreateBracket("(");
        }

        for (var i = 0; i < options.Count; i++)
        {
            if (i > 0 && horizontal)
            {
                yield return new Panel { Size = new Size(3, 3), Tag = "spacer" };
            }

            var option = options[i];
            // Name with the & mnemonic marker inserted, so Eto underlines the accelerator
            // character.
            var optionText = option.LocalNameWithMnemonic;
            var optionValue = option.Value;

            if (UseButtons)
            {
                if (!string.IsNullOrEmpty(optionValue))
                {
                    // Buttons show "Name: value", while text labels below show "Name=value".
                    optionText += ": " + optionValue;
                }

                var button = new HoverButton(true)
                {
                    Text = optionText,
                    ShowBorder = true,
                    BorderRadius = 0,
                    Padding = Padding.Empty + 2,
                    BorderThickness = 1,
                };
                button.Font = CommandTheme.CommandFont;
                button.TextColor = CommandTheme.CommandTextColor;
                // The theme element is fetched through a function rather than stored.
                button.ButtonState.GetThemeElement = () => ThemeSettings.Frame.CommandButton;

                if (option.OptionType == CommandLineOptionType.List)
                {
                    // Clicking on a list option displays all of the possible values
                    if (option.ListValues?.Length > 2)
                    {
                        button.Click += (sender, e) =>
                        {
                            var menu = new ContextMenu();
                            foreach (var value in option.ListValues)
                            {
                                // The item is checked when its value equals the value shown on the
                                // button.
                                var item = new CheckMenuItem
                                {
                                    Text = value,
                                    Tag = value,
                                    Checked = value == optionValue,
                                };
                                item.Click += (d, h) =>
                                {
                                    // Posts "LocalName=value" to select the value directly, with
                                    // Enter on an empty result.
                                    PostTokenEvent(option.LocalName + "=" + value, notify: false,
                                        append: false, enterOnEmptyResult: true);
                                };
                                menu.Items.Add(item);
                            }
                            menu.Show(button, new PointF(0, button.Height));
                        };
                        yield return button;
                        continue;
                    }
                }

                // Toggle-capable buttons reflect the current state as checked; both branches use
                // the same click handler.
                if (option.CanUseToggleButton)
                {
                    button.Checked = option.CurrentToggleValue;
                    button.Click += (sender, e) => ExecuteOption(option);
                }
                else
                {
                    button.Click += (sender, e) => ExecuteOption(option);
                }

                yield return button;
            }
            else
            {
                if (!string.IsNullOrEmpty(optionValue))
                {
                    optionText += "=" + optionValue;
                }

                var label = new HoverLabel(this) { Text = optionText,  };
                label.Font = CommandTheme.CommandFont;
                // The option fires on MouseDown rather than on a full click.
                label.MouseDown += (sender, e) => ExecuteOption(option);
                yield return label;
            }
        }

        if (horizontal)
        {
            yield return CreateBracket("):");
        }
        else
        {
            yield return CreateBracket(":");
        }
    }

    /// <summary>
    /// For a toggle with exactly two values, this posts "Name=" plus the opposite value. With
    /// OptionValues {Off, On} and the current value true, it posts "Name=Off". Every other option
    /// posts only its name.
    /// </summary>
    void ExecuteOption(OptionInfo option)
    {
        var eventString = option.LocalName;
        if (option.OptionType == CommandLineOptionType.Toggle
            && option.OptionValues?.Length == 2)
        {
            var toggleValue = option.CurrentToggleValue ?
                option.OptionValues?[0] :
                option.OptionValues?[1];

            // An empty opposite value falls back to posting the bare name.
            if (!string.IsNullOrEmpty(toggleValue))
                eventString = option.LocalName + "=" + toggleValue;
        }

        PostTokenEvent(eventString, notify: false, append: false, enterOnEmptyResult: true);
    }

    /// <summary>
    /// Docking top or bottom forces horizontal, docking left or right forces vertical, and anything
    /// else is decided by width. A rebuild happens when the orientation changes or when a positive
    /// width differs from the last one; for example, a width of 0 with the same orientation does
    /// nothing.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);

        var w = Width;
        var orientation = DockLocation switch
        {
            ControlBarDockLocation.Bottom or ControlBarDockLocation.Top => Orientation.Horizontal,
            ControlBarDockLocation.Left or ControlBarDockLocation.Right => Orientation.Vertical,
            _ => w < MinimumHorizontalWidth ? Orientation.Vertical : Orientation.Horizontal
        };

        if (orientation != _orientation || _lastWidth != w && w > 0)
        {
            _orientation = orientation;
            _lastWidth = w;
            BuildUI();
        }
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);

        if (disposing)
        {
            // The overflow panel may not be in the control tree when _input holds other content,
            // so it is disposed directly here.
            _overflowPanel?.Dispose();
            _overflowPanel = null;
        }
    }
}

/// <summary>
/// Copies an option's state once in the constructor; all setters are private. LocalNameWithMnemonic
/// and Value are derived on each read.
/// </summary>
class OptionInfo
{
    public OptionInfo(CommandLineOption option)
    {
        OptionType = option.OptionType;
        LocalName = option.LocalName;

        var englishName = option.EnglishName ?? string.Empty;
        // Strips a trailing "[[...]]" suffix; for example, "Mode[[M]]" finds "[[" at 4 and becomes
        // "Mode". A name that starts with "[[" is kept whole because the index must be above zero.
        var accelIndex = englishName.EndsWith("]]", StringComparison.Ordinal) ? englishName.LastIndexOf("[[", StringComparison.Ordinal) : -1;
        EnglishName = accelIndex > 0 ? englishName.Substring(0, accelIndex) : englishName;

        // Read for every type; Bool uses it as a fallback in Value.
        StringOptionValue = option.StringOptionValue;

        if (OptionType == CommandLineOptionType.Color)
        {
            ColorOptionValue = option.ColorOptionValue.ToEto();
            AllowAlpha = option.AllowAlpha;
        }
        if (OptionType == CommandLineOptionType.Bool)
        {
            SimpleOptionValue = option.SimpleOptionValue;
        }
        if (OptionType == CommandLineOptionType.Toggle)
        {
            // A null current toggle value is treated as false.
            CurrentToggleValue = false;
            if (option.CurrentToggleValue != null)
            {
                if (option.CurrentToggleValue.Value)
                    CurrentToggleValue = true;
            }
            option.ToggleValues(false, out var offValue, out var onValue);

            // In the inverse case the current value is flipped and the values are swapped, so
            // index 1 is always On or Yes. For example, off="Yes", on="No" and current=true
            // (meaning "No") give {No, Yes} and false, which still shows "No" with the button
            // unchecked.
            var usable = DetermineCanUseToggleButton(onValue, offValue, out var isInverse);
            if (usable)
            {
                CanUseToggleButton = true;
                if (isInverse)
                {
                    CurrentToggleValue = !CurrentToggleValue;
                    OptionValues = new[] { onValue, offValue };
                }
                else
                    OptionValues = new[] { offValue, onValue };
            }
            else
            {
                // An unusable pair keeps the off-then-on order, and CanUseToggleButton stays
                // false.
                CanUseToggleButton = false;
                OptionValues = new[] { offValue, onValue };
            }
        }
        if (OptionType == CommandLineOptionType.List)
        {
            ListValues = option.ListOptions(false);
            CurrentListOptionIndex = option.CurrentListOptionIndex;
        }
        if (OptionType == CommandLineOptionType.Number)
        {
            NumericUpperLimit = option.NumericUpperLimit;
            NumericLowerLimit = option.NumericLowerLimit;
            IsIntegerNumberValue = option.IsIntegerNumberValue;
            NumericFormat = option.NumericFormat;
        }
        // The numeric value is read for every type but formatted only for Number.
        CurrentNumericValue = option.CurrentNumericValue;
        if (OptionType == CommandLineOptionType.Number)
        {
            NumericValueString = FormatNumericValue();
        }

        Varies = option.Varies;
        AcceleratorChar = option.AcceleratorChar;
        AcceleratorIndex = option.AcceleratorIndex;
    }

    /// <summary>
    /// That exact sentinel value yields null, so Value shows an empty string. Format 1 uses the
    /// active document's formatter and falls through when no document exists. Integers are floored,
    /// so 2.7 gives "2" and -2.3 gives "-3"; anything else uses invariant culture, so 0.5 gives
    /// "0.5".
    /// </summary>
    private string FormatNumericValue()
    {
        const double no_value = -1.23432101234321e+308;
        var val = CurrentNumericValue;
        if (val == no_value)
        {
            return null;
        }
        else if (NumericFormat == 1)
        {
            var doc = RhinoDoc.ActiveDoc;
            if (doc != null)
                return doc.FormatNumber(val);
        }
        if (IsIntegerNumberValue)
        {
            var intVal = (int)Math.Floor(val);
            return intVal.ToString(CultureInfo.InvariantCulture);
        }
        return val.ToString(CultureInfo.InvariantCulture);
    }

    public CommandLineOptionType OptionType { get; private set; }
    public string LocalName { get; private set; }
    public string EnglishName { get; private set; }
    public Color? ColorOptionValue { get; private set; }
    public bool AllowAlpha { get; private set; }

    /// <summary>
    /// The localized name without the -- prepended
    /// </summary>
    public string LocalNiceName => CommandUI.GetNiceName(LocalNameWithMnemonic);

    public string SimpleOptionValue { get; private set; }
    public string StringOptionValue { get; private set; }

    public bool CurrentToggleValue { get; private set; }
    public string[] OptionValues { get; private set; }

    public string[] ListValues { get; private set; }

    public double CurrentNumericValue { get; private set; }
    public double NumericUpperLimit { get; private set; }
    public double NumericLowerLimit { get; private set; }
    public bool IsIntegerNumberValue { get; private set; }
    public int NumericFormat { get; private set; }

    public string NumericValueString { get; private set; }
    public bool Varies { get; private set; }

    public int CurrentListOptionIndex { get; private set; }
    public int AcceleratorIndex { get; private set; }
    public char AcceleratorChar { get; private set; }

    // Content for use in a UI taking into account markup
    public string LocalNameWithMnemonic
    {
        get
        {
            // A literal & is doubled so it is not read as a mnemonic marker.
            var localName = LocalName.Replace("&", "&&");

            // When the character at AcceleratorIndex matches AcceleratorChar (or no char is set),
            // the marker goes there; for example, "Chamfer" with index 0 and 'C' gives "&Chamfer".
            if (AcceleratorIndex >= 0 && localName.Length > AcceleratorIndex)
            {
                if (AcceleratorChar == 0 ||
                    char.ToLower(localName[AcceleratorIndex]) == char.ToLower(AcceleratorChar) ||
                    char.ToLowerInvariant(localName[AcceleratorIndex]) == char.ToLowerInvariant(AcceleratorChar))
                {
                    // Only show the mnemonic if it actually matches the character
                    // Otherwise it can look really weird to see things like "(&c)hamfer")
                    return localName.Insert(AcceleratorIndex, "&");
                }
            }
            // Otherwise the character is searched for case-insensitively: "Radius" with 'd' gives
            // "Ra&dius", and with 'x' gives "Radius(&x)".
            if (AcceleratorChar != 0)
            {
                var idx = localName.IndexOf(AcceleratorChar.ToString(), StringComparison.CurrentCultureIgnoreCase);
                if (idx >= 0)
                    localName = localName.Insert(idx, "&");
                else
                {
                    localName = localName + "(&" + AcceleratorChar.ToString() + ")";
                }
            }
            return localName;
        }
    }

    public string Value
    {
        get
        {
            // A Toggle returns OptionValues[1] when it is true and at least two values exist,
            // otherwise [0]. A List needs an index inside ListValues. Null results become an empty
            // string below.
            string value = OptionType switch
            {
                CommandLineOptionType.Color => GetColorStringValue(),
                CommandLineOptionType.Bool => SimpleOptionValue ?? StringOptionValue ?? string.Empty,
                CommandLineOptionType.Number => NumericValueString,
                CommandLineOptionType.Toggle => CurrentToggleValue && OptionValues?.Length > 1 ? OptionValues?[1] : OptionValues?[0],
                CommandLineOptionType.List => CurrentListOptionIndex >= 0 && ListValues?.Length > CurrentListOptionIndex ? ListValues?[CurrentListOptionIndex] : null,
                _ => string.Empty,
            };

            // Varies replaces only a non-empty value; an empty value stays empty.
            if (Varies && !string.IsNullOrEmpty(value))
                return VariesText;

            return value ?? string.Empty;
        }
    }

    /// <summary>
    /// With AllowAlpha, a translucent (255,0,0,128) gives "255,0,0,128", while an opaque red gives
    /// "255,0,0".
    /// </summary>
    string GetColorStringValue()
    {
        if (!ColorOptionValue.HasValue) return string.Empty;
        var c = ColorOptionValue.Value;
        if (AllowAlpha && c.Ab != 255)
        {
            return $"{c.Rb},{c.Gb},{c.Bb},{c.Ab}";
        }
        return $"{c.Rb},{c.Gb},{c.Bb}";
    }

    /// <summary>
    /// Set only for Toggle options; other types leave it false.
    /// </summary>
    public bool CanUseToggleButton { get; private set; }

    /// <summary>
    /// A pair is usable when it is localized Off/On or No/Yes, compared case-insensitively in the
    /// current culture. isInverse is true only for reversed pairs such as off="Yes", on="No".
    /// </summary>
    bool DetermineCanUseToggleButton(string onValue, string offValue, out bool isInverse)
    {
        // usable if on/off are in fact on/off
        var result = string.Equals(offValue, s_offValue, StringComparison.CurrentCultureIgnoreCase) &&
                     string.Equals(onValue, s_onValue, StringComparison.CurrentCultureIgnoreCase);

        // or yes/no
        result |= string.Equals(onValue, s_yesValue, StringComparison.CurrentCultureIgnoreCase) &&
                  string.Equals(offValue, s_noValue, StringComparison.CurrentCultureIgnoreCase);
        if (result)
        {
            isInverse = false;
            return result;
        }

        // usable and inverted if off/on are really on/off or yes/no
        isInverse = string.Equals(offValue, s_yesValue, StringComparison.CurrentCultureIgnoreCase) &&
                     string.Equals(onValue, s_noValue, StringComparison.CurrentCultureIgnoreCase);
        isInverse |= string.Equals(offValue, s_onValue, StringComparison.CurrentCultureIgnoreCase) &&
                     string.Equals(onValue, s_offValue, StringComparison.CurrentCultureIgnoreCase);
        result |= isInverse;

        return result;
    }

    /// <summary>
    /// These localized strings are looked up once, when the type is first initialized.
    /// </summary>
    static string s_onValue = Localization.LocalizeCommandOptionValue("On", 4319);
    static string s_offValue = Localization.LocalizeCommandOptionValue("Off", 4321);
    static string s_yesValue = Localization.LocalizeCommandOptionValue("Yes", 4322);
    static string s_noValue = Localization.LocalizeCommandOptionValue("No", 4418);

    /// <summary>
    /// Shared text that Value shows in place of any non-empty value when Varies is set.
    /// </summary>
    public static string VariesText { get; } = Localization.LocalizeCommandOptionValue("Varies", 4093);
}
