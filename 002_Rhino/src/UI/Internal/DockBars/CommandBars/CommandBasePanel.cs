using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
  /// <summary>
  /// Shared part of the command prompt panels: the input box with its autocomplete list, the
  /// prompt and options of the running command, and the hand-off of what is typed to the native
  /// command line. Derived panels only lay the pieces out (BuildUI).
  /// </summary>
  abstract class CommandBasePanel : Panel, ICommandDockBar
  {
    readonly Guid _dockBarId;
    AutoCompletePopup _autoComplete;

    /// <summary>
    /// Key in a control's Properties naming its same-size group; MakeChildrenSameSize gives each
    /// group the width of its widest member.
    /// </summary>
    protected static readonly object SameSizeProperty = new object();

    protected CommandBasePanel(uint windowRuntimeSerialNumber)
      : this(windowRuntimeSerialNumber, Guid.Empty)
    {
    }

    protected CommandBasePanel(uint windowRuntimeSerialNumber, Guid dockBarId)
    {
      WindowRuntimeSerialNumber = windowRuntimeSerialNumber;
      _dockBarId = dockBarId;
      CommandLineInput = new TextBox();
      CommandLineInput.KeyDown += CommandLineKeyDown;
      CommandLineInput.KeyUp += CommandLineKeyUp;
      CommandLineInput.TextChanged += (s, e) => OnCommandTextChanged();
    }

    #region Where the panel lives

    /// <summary>
    /// The id given at construction; panels made with the window serial number only override it.
    /// </summary>
    public virtual Guid DockBarId => _dockBarId;

    public uint WindowRuntimeSerialNumber { get; }

    /// <summary>
    /// Read through the window every time, 0 when the window has no document.
    /// </summary>
    public uint DocumentSerialNumber => MRDocumentModelWindowControllerMap.Document(WindowRuntimeSerialNumber)?.RuntimeSerialNumber ?? 0u;

    protected RhinoDoc Document => RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber);

    /// <summary>
    /// Where this window has the dock bar; a bar with no placement counts as floating.
    /// </summary>
    protected ControlBarDockLocation DockLocation =>
      TabPanelDockBars.FromDockBarId(DockBarId)?.PlacementFromSerialNumber(WindowRuntimeSerialNumber)?.DockLocation ?? ControlBarDockLocation.Floating;

    internal bool IsFloating => TabPanelDockBars.IsFloating(DockLocation);

    protected virtual bool IsSideBar => TabPanelDockBars.IsDockedOnSide(DockLocation);

    /// <summary>
    /// When set, the dock bar is hidden once the command ends.
    /// </summary>
    internal bool HideWhenInactive { get; set; }

    /// <summary>
    /// When set and floating, the window is given the height the new layout asks for.
    /// </summary>
    internal bool AutosizeWhenFloating { get; set; }

    /// <summary>
    /// Set by derived panels while they resize, so a rebuild keeps what the user is typing.
    /// </summary>
    protected bool IsSizing { get; set; }

    /// <summary>
    /// The control the overflow list of options is kept inside.
    /// </summary>
    protected Control OverflowContainer => this;

    protected static Size DefaultSpacing => RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel);

    #endregion

    #region Prompt and command

    internal abstract Label CommandPrompt { get; }

    internal TextBox CommandLineInput { get; }

    /// <summary>
    /// The prompt and options last given by BuildUI(CommandInfo); null at the command prompt.
    /// </summary>
    protected CommandInfo ActiveCommand { get; private set; }

    public bool IsActiveCommand => ActiveCommand?.IsActiveCommand == true;

    protected string GetActiveCommandName()
    {
      var id = Document?.ActiveCommandId ?? Guid.Empty;
      return id == Guid.Empty ? string.Empty : Rhino.Commands.Command.LookupCommandName(id, false) ?? string.Empty;
    }

    /// <summary>
    /// What may be typed: the word "Command" at the command prompt; while a command runs, the
    /// kinds of value it accepts, for example "number or point".
    /// </summary>
    protected string GetHintText()
    {
      if (!IsActiveCommand)
        return Localization.LocalizeString("Command", 3708);
      var types = GetAcceptedCommandTypes();
      var hints = new List<string>();
      if (types.HasFlag(UnsafeNativeMethods.AcceptedCommandValue.Number))
        hints.Add(LOC.STR("number"));
      if (types.HasFlag(UnsafeNativeMethods.AcceptedCommandValue.Point) || types.HasFlag(UnsafeNativeMethods.AcceptedCommandValue.SnapPoint))
        hints.Add(LOC.STR("point"));
      if (types.HasFlag(UnsafeNativeMethods.AcceptedCommandValue.Vector))
        hints.Add(LOC.STR("vector"));
      if (types.HasFlag(UnsafeNativeMethods.AcceptedCommandValue.StringInput))
        hints.Add(LOC.STR("text"));
      if (types.HasFlag(UnsafeNativeMethods.AcceptedCommandValue.OptionList))
        hints.Add(LOC.STR("option"));
      return string.Join(LOC.STR(" or "), hints);
    }

    protected UnsafeNativeMethods.AcceptedCommandValue GetAcceptedCommandTypes() => UnsafeNativeMethods.CRhCommandPromptWatcher_GetAcceptedValues();

    /// <summary>
    /// Lays the panel out for ActiveCommand.
    /// </summary>
    protected abstract void BuildUI();

    /// <summary>
    /// Refreshes only the prompt text when the layout allows it; false asks for a full BuildUI.
    /// </summary>
    protected virtual bool UpdatePromptOnly() => false;

    #endregion

    #region Input

    protected virtual Font AutoCompleteFont => CommandLineInput.Font;

    /// <summary>
    /// Created on first use; a click on an item runs it.
    /// </summary>
    protected AutoCompletePopup AutoComplete
    {
      get
      {
        if (_autoComplete == null)
        {
          _autoComplete = new AutoCompletePopup(CommandLineInput, () => AutoCompleteFont);
          _autoComplete.Click += (s, e) =>
          {
            CommandLineInput.Text = _autoComplete.SelectedText;
            DoExecute();
          };
        }
        return _autoComplete;
      }
    }

    protected bool AutoCompleteEnabled
    {
      get => AutoComplete.Enabled;
      set => AutoComplete.Enabled = value;
    }

    /// <summary>
    /// Enter runs what was typed, Escape cancels.
    /// </summary>
    protected void CommandLineKeyDown(object sender, KeyEventArgs e)
    {
      if (e.Handled)
        return;
      switch (e.Key)
      {
        case Keys.Enter:
          DoExecute();
          e.Handled = true;
          break;
        case Keys.Escape:
          DoCancel();
          e.Handled = true;
          break;
      }
    }

    /// <summary>
    /// Key releases need nothing; panels that route keys from other controls forward them here
    /// with the key presses.
    /// </summary>
    protected void CommandLineKeyUp(object sender, KeyEventArgs e)
    {
    }

    protected virtual void OnCommandTextChanged()
    {
      AutoComplete.Show();
    }

    protected virtual void OnHistoryChanged()
    {
    }

    protected void SetFocusToCommandLine()
    {
      CommandLineInput.Focus();
    }

    /// <summary>
    /// Puts a value from the history in the input with the caret after it.
    /// </summary>
    protected void RecallCommandLineText(string text)
    {
      CommandLineInput.Text = text ?? string.Empty;
      CommandLineInput.CaretIndex = CommandLineInput.Text.Length;
    }

    /// <summary>
    /// Sends a token to the native command line, as if it were typed; an empty token sends Enter
    /// when enterOnEmptyResult is set.
    /// </summary>
    protected void PostTokenEvent(string token, bool notify, bool append, bool enterOnEmptyResult = false)
    {
      if (string.IsNullOrEmpty(token) && enterOnEmptyResult)
        UnsafeNativeMethods.CRhCommandPromptWatcher_PostEnterEscapeEvent(false);
      else
        UnsafeNativeMethods.CRhCommandPromptWatcher_PostTokenEvent(token, notify, append);
    }

    /// <summary>
    /// Sends the typed text, or Enter when nothing is typed, and records the text in the history.
    /// </summary>
    internal protected virtual void DoExecute()
    {
      if (_autoComplete != null)
      {
        _autoComplete.Finish();
        _autoComplete.Hide();
      }
      var text = CommandLineInput.Text?.Trim() ?? string.Empty;
      CommandLineInput.Text = string.Empty;
      if (text.Length == 0)
      {
        UnsafeNativeMethods.CRhCommandPromptWatcher_PostEnterEscapeEvent(false);
        return;
      }
      CommandLineHistory.Add(text, !IsActiveCommand);
      OnHistoryChanged();
      PostTokenEvent(text, false, !IsActiveCommand);
    }

    /// <summary>
    /// Clears the input and sends Escape.
    /// </summary>
    internal protected virtual void DoCancel()
    {
      _autoComplete?.Hide();
      CommandLineInput.Text = string.Empty;
      UnsafeNativeMethods.CRhCommandPromptWatcher_PostEnterEscapeEvent(true);
    }

    #endregion

    #region Layout helpers

    /// <summary>
    /// The control centred in its row, in the named same-size group.
    /// </summary>
    protected static Control NewCenteredItem(Control control, string sameSizeGroup)
    {
      control.Properties[SameSizeProperty] = sameSizeGroup;
      return new StackLayout
      {
        HorizontalContentAlignment = HorizontalAlignment.Center,
        Items = { control }
      };
    }

    /// <summary>
    /// Gives the controls of each same-size group inside the container the preferred width of the
    /// widest of them.
    /// </summary>
    protected static void MakeChildrenSameSize(Container container)
    {
      var all = container.Children.Where(c => c.Properties.ContainsKey(SameSizeProperty)).ToList();
      foreach (var group in all.GroupBy(c => c.Properties[SameSizeProperty]))
      {
        var width = (int)Math.Ceiling(group.Max(c => c.GetPreferredSize().Width));
        foreach (var control in group)
          control.Width = width;
      }
    }

    #endregion

    #region ICommandDockBar

    /// <summary>
    /// Adds text to the input, as if typed, and moves the caret after it.
    /// </summary>
    public virtual void Append(string text)
    {
      RecallCommandLineText(CommandLineInput.Text + text);
      SetFocusToCommandLine();
    }

    /// <summary>
    /// Shows the prompt and options of the running command.
    /// </summary>
    public virtual void BuildUI(CommandInfo command)
    {
      ActiveCommand = command;
      if (!UpdatePromptOnly())
        BuildUI();
      if (AutosizeWhenFloating && IsFloating && ParentWindow is Window window)
        window.ClientSize = new Size(window.ClientSize.Width, (int)Math.Ceiling(GetPreferredSize().Height));
    }

    public void EndCommand()
    {
      ActiveCommand = null;
      BuildUI();
      if (HideWhenInactive)
        TabPanelDockBars.Show(DocumentSerialNumber, DockBarId, false);
    }

    public string GetPrompt() => CommandPrompt?.Text ?? string.Empty;

    public bool SetFocus(bool activatingMainWindow)
    {
      if (!Loaded)
        return false;
      SetFocusToCommandLine();
      return true;
    }

    public IntPtr PrepareForKeyInput()
    {
      SetFocusToCommandLine();
      return CommandLineInput.NativeHandle;
    }

    /// <summary>
    /// Backspace and Delete remove a character before or after the caret, Escape cancels.
    /// </summary>
    public bool EditKey(CommandLineEditKey key)
    {
      switch (key)
      {
        case CommandLineEditKey.Backspace:
        case CommandLineEditKey.Delete:
          AutoComplete.DeleteAtCaret(key == CommandLineEditKey.Delete);
          return true;
        case CommandLineEditKey.Escape:
          DoCancel();
          return true;
      }
      return false;
    }

    #endregion

    /// <summary>
    /// Context menu of a command history text: copy, select all and clear the document's history.
    /// </summary>
    internal static ContextMenu CreatePopupMenu(TextArea historyText, Func<uint> documentSerialNumber)
    {
      var copy = new ButtonMenuItem { Text = LOC.STR("Copy") };
      copy.Click += (s, e) =>
      {
        var text = string.IsNullOrEmpty(historyText.SelectedText) ? historyText.Text : historyText.SelectedText;
        new Clipboard().Text = text ?? string.Empty;
      };
      var selectAll = new ButtonMenuItem { Text = LOC.STR("Select All") };
      selectAll.Click += (s, e) => historyText.SelectAll();
      var clear = new ButtonMenuItem { Text = LOC.STR("Clear") };
      clear.Click += (s, e) => DialogPanels.CommandHistoryViewModel.Get(documentSerialNumber())?.Clear();
      return new ContextMenu(copy, selectAll, new SeparatorMenuItem(), clear);
    }
  }
}
