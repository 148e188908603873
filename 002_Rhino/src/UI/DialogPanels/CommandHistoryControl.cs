using CommandBars = Rhino.UI.Internal.DockBars.CommandBars;
using System;
using Eto.Forms;
using Rhino.UI.Internal.DockBars;

namespace Rhino.UI.DialogPanels
{
  class CommandHistoryControl : Panel
  {
    TextArea _historyText;
    CommandHistoryViewModel _viewModel;
    public TextArea HistoryText => _historyText;
    internal bool UseSystemThemeColors { get; set; }

    public CommandHistoryControl()
    {
      CreateContent();
    }

    void CreateContent()
    {
      _historyText = new Eto.Forms.TextArea
      {
        Border = BorderType.None,
        ReadOnly = true,
        Style = "mac-addtabstops wpf-textarea-keep-selection-on-right-click wpf-textarea-show-readonly-caret",
      };
      // Keeps the newest history line in view: every text change, including the empty append on
      // resize, scrolls to the bottom.
      _historyText.TextChanged += (sender, e) => _historyText.ScrollToEnd();
      _historyText.TextBinding.BindDataContext<CommandHistoryViewModel>(m => m.CommandText);
      _historyText.KeyDown += _historyText_KeyDown;
      // The document serial number is read lazily each time the menu needs it; with no view model
      // or document it falls back to 0.
      _historyText.ContextMenu = CommandBars.CommandBasePanel.CreatePopupMenu(_historyText, () => _viewModel?.Document?.RuntimeSerialNumber ?? 0);
      Content = _historyText;
    }

    private void _historyText_KeyDown(object sender, KeyEventArgs e)
    {
      // RH-44708 Commands can sometimes reach back through the UI, and get new input.
      // This happens because the UI is technically a slave of the RhinoApp editor,
      // which has control of the keyboard. Resending the key press to the app works here
      if (e.IsChar)
      {
        // The keystroke goes back to the application as text; false means no Enter is appended, so
        // only the typed character is forwarded.
        RhinoApp.SendKeystrokes(e.KeyChar.ToString(), false);
        e.Handled = true;
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // fire this when loaded to make sure 
      // it's references to widgets are loaded at the conetent
      DataContext = _viewModel;
      SetStyles();

      // Removing before adding keeps the handler attached exactly once when the control is loaded
      // more than once.
      CommandBars.CommandTheme.CommandThemeChanged -= OnThemeChanged;
      CommandBars.CommandTheme.CommandThemeChanged += OnThemeChanged;
    }

    void OnThemeChanged(object sender, EventArgs e)
    {
      SetStyles();
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);

      // make sure binding don't stick around when unloaded
      DataContext = null;
      CommandBars.CommandTheme.CommandThemeChanged -= OnThemeChanged;
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      // Fix for RH-56218 Add empty string to force redraw
      _historyText.Append(string.Empty, true);
      SetStyles();
    }

    void SetStyles()
    {
      // single line widget should be system theme color.
      // Multi lines should have a background for contrast.
      if (UseSystemThemeColors == false)
      {
        // Anything taller than 18 pixels counts as a multi-line history and takes the command
        // theme colours; shorter ones use the frame colours.
        _historyText.BackgroundColor = Height > 18 ? CommandBars.CommandTheme.CommandBackgroundColor : ThemeSettings.Content.Background;
        _historyText.TextColor = Height > 18 ? CommandBars.CommandTheme.CommandTextColor : ThemeSettings.Frame.Button.Enabled.Text;
      }

      // The font follows the command theme even when system colours are kept.
      _historyText.Font = CommandBars.CommandTheme.CommandFont;
    }

    public void SetDocument(uint documentSerialNumber)
    {
      _viewModel = CommandHistoryViewModel.Get(documentSerialNumber);
      // Rebinds at once, so a panel that is already loaded switches to the other document's
      // history without reloading.
      DataContext = _viewModel;
    }
  }
}
