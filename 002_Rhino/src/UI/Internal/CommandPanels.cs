namespace Rhino.UI
{
  /// <summary>
  /// Where the command prompt sits. The names come from both the Appearance page and the saved
  /// window layouts, which read them back by name ignoring case.
  /// </summary>
  public enum CommandPromptLocation
  {
    Commandline,
    SeparatePanel,
    SideBar,
    Sidebar = SideBar,
    CommandHistory,
    Popout,
    // the places the Eto command bars dock to
    Top,
    DockableBottom,
    Docked,
    Tabs
  }

  /// <summary>
  /// How the command prompt shows the options of the running command.
  /// </summary>
  public enum CommandPromptStyle
  {
    Links,
    Buttons,
    Graphical,
    Popout,
    Sidebar,
    // the Eto command bars' ways of drawing the prompt
    EtoForms,
    DiagnosticString,
    ImGui
  }

  /// <summary>
  /// The command prompt's placement and style as the Appearance page sets them, kept in the
  /// application's settings so they apply again at the next start.
  /// </summary>
  static class CommandPanels
  {
    static PersistentSettings Settings => PersistentSettings.RhinoAppSettings.AddChild("CommandPanels");

    /// <summary>
    /// True when the command prompt is drawn by the Eto command panels rather than the host's own
    /// command window.
    /// </summary>
    public static bool UseEtoCommandUI => Settings.GetBool(nameof(UseEtoCommandUI), false);

    /// <summary>Raised when the Appearance page moves the prompt or changes its style.</summary>
    public static event EventHandler PromptLocationChanged;
    public static event EventHandler PromptStyleChanged;

    public static CommandPromptLocation PromptLocation
    {
      get => Settings.GetEnumValue(nameof(PromptLocation), CommandPromptLocation.Commandline);
      set { Settings.SetEnumValue(nameof(PromptLocation), value); PromptLocationChanged?.Invoke(null, EventArgs.Empty); }
    }

    public static CommandPromptStyle PromptStyle
    {
      get => Settings.GetEnumValue(nameof(PromptStyle), CommandPromptStyle.Links);
      set { Settings.SetEnumValue(nameof(PromptStyle), value); PromptStyleChanged?.Invoke(null, EventArgs.Empty); }
    }
  }
}
