/*
 * When floating, this dock bar acts as a command search box, and once a command is running it
 * hands its work to the CommandOptionsDockBar. While floating inside a command, Append and BuildUI
 * hide this bar and forward to the options bar, which is found through CommandUI. Losing focus,
 * cancelling, executing or pressing Escape clears the typed text and hides the floating bar.
 * Handlers added in OnLoad are removed in OnUnLoad, and a settings change hides the bar once the
 * presentation style is no longer the floating command bar.
 */
using System.Runtime.InteropServices;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
  [RhinoPanelStyle(PanelStyles.CommandIcon | PanelStyles.CommandName | PanelStyles.CommandHistory | PanelStyles.SearchString | PanelStyles.CommandPrompt | PanelStyles.AutoCompleteList | PanelStyles.OptionsList)]
  [Guid("60488dd9-fbc1-4941-aa07-baab0d3b19cc")]
  class CommandSearchDockBar : CommandGraphicalInterface, ICommandDockBar
  {
    public override Guid DockBarId => typeof(CommandSearchDockBar).GUID;

    public CommandSearchDockBar(uint windowRuntimeSerialNumber)
      : base(windowRuntimeSerialNumber)
    {
      this.UseRhinoStyle();
      // Losing focus hides the floating bar through DoHide, unless focus moved into the
      // autocomplete list.
      CommandLineInput.LostFocus += CommandLineInput_LostFocus;
    }

    protected override Eto.Forms.Control CreateSideBarContent()
    {
      return null;
    }

    /// <summary>
    /// Does nothing when docked; when floating, it clears the search text before hiding so the next
    /// show starts with an empty box.
    /// </summary>
    private void DoHide()
    {
      if (IsFloating)
      {
        CommandLineInput.Text = string.Empty;
        HideIfFloating();
      }
    }

    private void CommandLineInput_LostFocus(object sender, EventArgs e)
    {
      // Focus moving into the autocomplete list still counts as typing, so the bar stays open.
      if (HasAutoComplete && AutoComplete.HasFocus)
        return;

      DoHide();
    }

    public override void Append(string text)
    {
      // While floating during a command, output goes to the options dock bar instead; if that bar
      // is not found, the text is dropped.
      if (IsFloating && Rhino.Commands.Command.InCommand())
      {
        HideIfFloating();
        var dockBar = GetOptionsDockBar();
        dockBar?.Append(text);
      }
      else
        base.Append(text);
    }

    internal ICommandDockBar? GetOptionsDockBar()
    {
      // Looked up by document serial number and the options bar's GUID; the result can be null.
      return CommandUI.GetDockBarControl<CommandOptionsDockBar>(DocumentSerialNumber, typeof(CommandOptionsDockBar).GUID);
    }

    internal protected override void DoCancel()
    {
      // The base call runs first, so the command is cancelled or run before DoHide clears the
      // text.
      base.DoCancel();
      DoHide();
    }

    internal protected override void DoExecute()
    {
      base.DoExecute();
      DoHide();
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
    }

    public override void BuildUI(CommandInfo? command)
    {
      // Same hand-off as Append: a running command's UI is built in the options dock bar while
      // this floating bar hides.
      if (IsFloating && Rhino.Commands.Command.InCommand())
      {
        HideIfFloating();
        var dockBar = GetOptionsDockBar();
        dockBar?.BuildUI(command);
      }
      else
        base.BuildUI(command);
    }

    protected override void BuildUI()
    {
      if (!IsFloating)
      {
        base.BuildUI();
      }
      else
      {
        // Save this state off when it shrinks if it has focus
        // Rhino changes the sizes of child windows and resets focus
        // and so we save it and give it back for now
        var controlHasFocus = CommandLineInput.HasFocus;
        // Captured before clearing because BuildPromptUI also empties the text box.
        var searchText = CommandLineInput.Text;

        // The text is cleared before the prompt is rebuilt, and is given back only while the box
        // keeps focus.
        CommandLineInput.Text = string.Empty;
        BuildPromptUI();

        // Give back our focus and the text being typed
        if (controlHasFocus)
        {
          RecallCommandLineText(searchText);
          CommandLineInput.Focus();
        }
      }
    }

    protected override void BuildPromptUI()
    {
      // The rebuild is skipped while sizing, and the current content stays in place.
      if (IsSizing)
        return;

      AutoComplete.Enabled = true;
      CommandLineInput.Text = string.Empty;
      CommandLineInput.PlaceholderText = Localization.LocalizeString("Command", 3708);
      CommandLineInput.ToolTip = string.Empty;
      if (Runtime.HostUtils.RunningOnWindows && !IsFloating)
        CommandLineInput.ShowBorder = false;

      // A floating bar gets 10 pixels of horizontal padding, a docked bar on Windows gets none,
      // and a docked bar elsewhere gets 1.
      Padding = IsFloating ? new Eto.Drawing.Padding(10, 0) : Runtime.HostUtils.RunningOnWindows ? new Eto.Drawing.Padding(0) : new Eto.Drawing.Padding(1, 0);

      // The input box sits between two empty cells in a single row.
      var layout = new Eto.Forms.TableLayout(new Eto.Forms.TableRow[] {
            null,  CommandLineInput,  null
        });

      Content = layout;
    }

    protected override void BuildOptionsUI()
    {
      if (Runtime.HostUtils.RunningOnWindows && !IsFloating)
        CommandLineInput.ShowBorder = true;

      base.BuildOptionsUI();
      // Left padding is added only when a prompt is shown: 4 on Windows, 5 elsewhere.
      Padding = string.IsNullOrEmpty(CommandPrompt.Text) ? Eto.Drawing.Padding.Empty : Runtime.HostUtils.RunningOnWindows ? new Eto.Drawing.Padding(4, 0, 0, 0) : new Eto.Drawing.Padding(5, 0, 0, 0);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Each subscription here is paired with an unsubscription in OnUnLoad.
      Rhino.RhinoApp.SettingsSaved += OnAppSettingsChanged;
      CommandPanels.CurrentPresentationStyleChanged += OnAppSettingsChanged;
      Rhino.RhinoApp.EscapeKeyPressed += OnEscapeKeyPressed;
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      Rhino.RhinoApp.SettingsSaved -= OnAppSettingsChanged;
      CommandPanels.CurrentPresentationStyleChanged -= OnAppSettingsChanged;
      Rhino.RhinoApp.EscapeKeyPressed -= OnEscapeKeyPressed;
    }

    private void OnEscapeKeyPressed(object? sender, EventArgs e)
    {
      // Escape hides the bar only when it is floating.
      HideIfFloating();
    }

    private void OnAppSettingsChanged(object? sender, EventArgs e)
    {
      // Switching to any other style hides this bar and then recalculates the layout.
      if (CommandPanels.CurrentPresentationStyle != CommandPanels.PresentationStyles.FloatingCommandBar)
      {
        TabPanelDockBars.Show(DocumentSerialNumber, DockBarId, false);
        TabPanelDockBars.RecalculateRhinoLayout(DocumentSerialNumber);
      }
    }
  }
}
