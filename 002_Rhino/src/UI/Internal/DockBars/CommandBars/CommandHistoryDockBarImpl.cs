/*
 * Shows a docked command panel with a command history above an input strip, and BuildUI rebuilds
 * that strip. With no active command, the strip shows a fixed "Command:" label, the command line
 * and a history stepper, with autocomplete on. While a command runs, it shows the command's
 * prompt, its options as clickable labels and the command line in a wrapping layout, with
 * autocomplete off. The history control is bound to the document in OnLoadComplete, right before
 * the first build.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.DialogPanels;
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
  class CommandHistoryDockBarImpl : CommandBasePanel
  {
    readonly CommandHistoryControl _commandHistory;
    readonly StaticAlignedLabel _commandPrompt;
    readonly Stepper _historyStepper;
    readonly Panel _input;

    public override Guid DockBarId => typeof(CommandHistoryDockBar).GUID;
    internal override Label CommandPrompt => _commandPrompt;
    internal CommandHistoryControl CommandHistory => _commandHistory;

    public CommandHistoryDockBarImpl(uint windowRuntimeSerialNumber)
      : base(windowRuntimeSerialNumber)
    {
      _commandHistory = new CommandHistoryControl();
      _commandPrompt = new StaticAlignedLabel();
      _historyStepper = new Stepper();
      _input = new Panel();

      // A zero minimum width lets the panel shrink freely while still keeping at least 40 in
      // height for the input strip.
      MinimumSize = new Size(0, 40);

      CommandLineInput.ShowBorder = false;
      CommandLineInput.Style = "mac-no-focusring";
      CommandLineInput.Cursor = Cursors.Arrow;

      // The menu gets a lambda rather than the number itself, so DocumentSerialNumber is read when
      // the menu is used, not at construction.
      _commandHistory.ContextMenu = CreatePopupMenu(_commandHistory.HistoryText, ()=> DocumentSerialNumber);

      this.ApplyTheme(_commandPrompt, c => c.Font = HostUtils.RunningOnWindows ? EtoFonts.NormalBoldFont : EtoFonts.SmallBoldFont);
      this.ApplyTheme(_input, t => t.BackgroundColor = ThemeSettings.Content.List.Enabled.Background);
      this.ApplyTheme(CommandLineInput, t => t.BackgroundColor = ThemeSettings.Content.List.Enabled.Background);

      Content = new TableLayout()
      {
        Spacing = new Size(1, 1),
        Rows =
        {
          new TableRow() { Cells =  { _commandHistory }, ScaleHeight = true },
          _input,
        }
      };
    }
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      SetStyleOverrides();
    }
    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);

      // Binds the history view to this panel's document, then builds the input strip for the
      // current command state.
      _commandHistory.SetDocument(DocumentSerialNumber);

      BuildUI();
    }
    protected override void BuildUI()
    {
      if (!IsActiveCommand)
        BuildPromptUI();
      else
        BuildOptionsUI();
    }
    /// <summary>
    /// Sets the same platform-dependent bold font chosen through ApplyTheme in the constructor,
    /// applied again when the control loads.
    /// </summary>
    private void SetStyleOverrides()
    {
      _commandPrompt.Font = HostUtils.RunningOnWindows ? EtoFonts.NormalBoldFont : EtoFonts.SmallBoldFont;
    }

    void BuildOptionsUI()
    {
      // Captured before rebuilding so the wrapping layout wraps at the panel's current width.
      var width = Width;

      AutoComplete.Enabled = false;

      // With prompt "Radius", default "5" and no options, the text becomes "Radius <5>:"; with
      // options the colon is left off, because BuildOptions ends with "):".
      var promptText = ActiveCommand?.Prompt ?? string.Empty;
      if (!string.IsNullOrEmpty(ActiveCommand?.Default))
        promptText = $"{promptText} <{ActiveCommand?.Default}>";
      if ((ActiveCommand?.Options?.Count ?? 0) == 0 && !string.IsNullOrEmpty(promptText))
        promptText = $"{promptText}:";

      _commandPrompt.Text = promptText;
      // Removes the shared label from the layout it was last placed in so it can be added to the
      // new one.
      _commandPrompt.Detach();

      var options = BuildOptions(ActiveCommand?.Options);
      var layout = new WrappingLayout() { Spacing = new Size(2, 2), MaxWidth = width };

      layout.Add(_commandPrompt);
      foreach (var option in options)
        layout.Add(option);
      layout.Add(CommandLineInput, true);

      _input.Content = layout;
    }
    void BuildPromptUI()
    {
      AutoComplete.Enabled = true;

      _commandPrompt.Text = LOC.STR("Command:");

      var subLayout = new TableLayout();
      subLayout.Spacing = new Size(2, 2);
      subLayout.Rows.Add(
        new TableRow(
          _commandPrompt,
          new TableLayout(
            null,
            CommandLineInput,
            null)));

      _input.Content = new TableLayout()
      {
        Spacing = new Size(2, 2),
        Rows =
        {
          new TableRow()
          {
            Cells =
            {
              new TableCell(subLayout, true),
              _historyStepper
            }
          },
        }
      };
    }

    /// <summary>
    /// Yields nothing for a null or empty list; otherwise "(", each option label with 3x3 spacer
    /// panels between them, then "):". For options A=1 and B the sequence is "(", "A=1", spacer,
    /// "B", "):".
    /// </summary>
    IEnumerable<Control> BuildOptions(List<OptionInfo> options)
    {
      if (options == null || options.Count == 0)
        yield break;

      yield return new Label { Text = "(" };
      for (var j = 0; j < options.Count; j++)
      {
        if (j > 0)
          yield return new Panel { Size = new Size(3, 3) };

        var option = options[j];
        var text = option.LocalNameWithMnemonic;
        var optionValue = option.Value;
        if (!string.IsNullOrEmpty(optionValue))
          text += "=" + optionValue;
        var control = new HoverLabel
        {
          Text = text,
          Cursor = Cursors.Pointer,
          AlwaysShowMnemonic = true
        };
        // A click posts the option's LocalName, not the displayed text with its value, as the
        // token.
        control.MouseDown += (sender, e) =>
        {
          PostTokenEvent(option.LocalName, false, false);
        };
        yield return control;
      }
      yield return new Label { Text = "):" };
    }

    uint GetDocumentSerialNumber() { return DocumentSerialNumber; }

    /// <summary>
    /// Recolors and underlines on hover and restores the font and link color on leave.
    /// </summary>
    class HoverLabel : Label
    {
      public HoverLabel() { }

      Font _lastFont;
      protected override void OnMouseEnter(MouseEventArgs e)
      {
        base.OnMouseEnter(e);
        TextColor = ThemeSettings.Content.Link.EnabledHover.Text;
        // Kept from the first hover only, so repeated hovers rebuild from the undecorated font and
        // leaving restores it.
        if (_lastFont == null) _lastFont = Font;
        Font = new Font(_lastFont.Typeface, _lastFont.Size, FontDecoration.Underline);
      }
      protected override void OnMouseLeave(MouseEventArgs e)
      {
        base.OnMouseLeave(e);
        TextColor = ThemeSettings.Content.Link.Enabled.Text;
        if (_lastFont != null) Font = _lastFont;
      }
    }
  }
}
