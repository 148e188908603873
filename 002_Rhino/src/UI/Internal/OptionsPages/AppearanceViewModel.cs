/*
 * Backs the Appearance options page. Each public property reads and writes the application's
 * appearance, file or native command-line settings directly, and the compare-first setters raise a
 * change notification only when the value differs. Initialize copies the current values into the
 * _original fields at construction, and again on macOS each time the page is shown. OnCancel
 * writes those copies back, OnDefaults copies default values over the current state, and OnApply
 * only reports a pending language change. The Run*Script methods drive the same properties from
 * the command line through nested GetOption prompts, where a non-Success result from a sub-prompt
 * ends the whole command, and RunScript chooses the Windows or Mac prompt tree by platform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Rhino.ApplicationSettings;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Annotations;

namespace Rhino.UI.Internal.OptionsPages;

/// <summary>
/// Apart from the application settings it edits, its own state is the snapshot fields, the cached
/// language lists, the current language id, the host and the document serial number.
/// </summary>
public class AppearanceViewModel : ViewModel
{
  /// <summary>
  /// Localized once when the type is initialized and shared by every instance; several scripts
  /// print it when a prompt returns a result they do not handle.
  /// </summary>
  public static string invalidOption = Localization.LocalizeString("Invalid command option", 2276);

  /// <summary>
  /// no and yes are the off and on labels of the Boolean toggles in RunWindowsScript, so a false
  /// value is shown as No.
  /// </summary>
  public static string no = (string)Localization.LocalizeCommandOptionValue("No", 752);
  public static string yes = (string)Localization.LocalizeCommandOptionValue("Yes", 753);

  /// <summary>
  /// hide and show are the off and on labels of the toggles in RunVisibleScript, so a false value
  /// is shown as Hide.
  /// </summary>
  public static string hide = (string)Localization.LocalizeCommandOptionValue("Hide", 772);
  public static string show = (string)Localization.LocalizeCommandOptionValue("Show", 773);

  /// <summary>
  /// Serial number of the document the page was opened for; Document resolves it on each access
  /// instead of holding the document itself.
  /// </summary>
  uint m_docsn;

  /// <summary>
  /// Most _original fields are filled by Initialize and written back by OnCancel, so they hold the
  /// values from construction or from the last macOS page show.
  /// </summary>
  private string _originalFontName;
  /// <summary>
  /// Both ids start at 1033 only until Initialize overwrites them; LanguageIndex updates the
  /// current id, and OnApply compares the two to decide whether to show the restart message.
  /// </summary>
  private int _originalLanguageId = 1033;
  private int _currentLanguageId = 1033;

  /// <summary>
  /// Lazily built caches for Languages and HelpLanguageChoices; null means the list has not been
  /// built yet.
  /// </summary>
  private List<Language> _languages;
  private List<Language> _help_languages;
  private string _originalTemplateDir;
  /// <summary>
  /// Held in the same units as CommandTextSize, that is, the stored font size divided by 10.
  /// </summary>
  private int _originalCommandTextSize;
  private Color _originalBackgroundColor;
  private Color _originalTextColor;
  private Color _originalHoverColor;

  private bool _originalEchoPromptsToHistory;
  private bool _originalAutocompleteCommands;
  private bool _originalUseFuzzyAutocomplete;

  private int _originalArrowIconShaftSize;
  private int _originalArrowIconHeadSize;

  private bool _originalShowMenu;
  /// <summary>
  /// Also read by the ShowCommandPrompt setter, which writes this position back when the prompt is
  /// shown while it is already visible.
  /// </summary>
  private CommandPromptPosition _originalCommandPromptPosition;
  private bool _originalShowStatusBar;
  private bool _originalShowViewportTitles;
  private bool _originalShowTitleBar;
  private bool _originalShowFullPath;
  private bool _originalShowCrosshairs;
  private bool _originalViewportTabsAtStart;

  /// <summary>
  /// Takes the snapshot at once, so a later cancel restores the settings as they were when this
  /// model was created.
  /// </summary>
  public AppearanceViewModel(OptionsPageHost host, uint doc_sn)
  {
    Host = host;
    m_docsn = doc_sn;
    Initialize();
  }

  /// <summary>
  /// Options host whose Children become extra options in RunWindowsScript; RunMacScript also passes
  /// it to the colors model.
  /// </summary>
  private OptionsPageHost Host { get; }
  
  
  /// <summary>
  /// Integer division drops the remainder of the stored font size: 105 is kept as 10, and OnCancel
  /// then writes it back as 100.
  /// </summary>
  void Initialize()
  {
    // Save initial settings
    _originalCommandTextSize = AppearanceSettings.CommandPromptFontSize / 10;
    // Colors are kept as Eto colors here and converted back with ToSystemDrawing in OnCancel.
    _originalBackgroundColor = AppearanceSettings.CommandPromptBackgroundColor.ToEto();
    _originalTextColor = AppearanceSettings.CommandPromptTextColor.ToEto();
    _originalHoverColor = AppearanceSettings.CommandPromptHypertextColor.ToEto();

    _originalEchoPromptsToHistory = AppearanceSettings.EchoPromptsToHistoryWindow;
    // The autocomplete flags come from native calls rather than AppearanceSettings; false is the
    // same flag the properties pass when they read the current value.
    _originalAutocompleteCommands = UnsafeNativeMethods.CRhinoAppSettings_GetAutocompleteCommands(false);
    _originalUseFuzzyAutocomplete = UnsafeNativeMethods.CRhinoAppSettings_GetFuzzyAutocomplete(false);

    _originalArrowIconShaftSize = AppearanceSettings.DirectionArrowIconShaftSize;
    _originalArrowIconHeadSize = AppearanceSettings.DirectionArrowIconHeadSize;

    _originalShowMenu = AppearanceSettings.MenuVisible;
    _originalCommandPromptPosition = AppearanceSettings.CommandPromptPosition;
    _originalShowStatusBar = AppearanceSettings.ShowStatusBar;
    _originalShowViewportTitles = AppearanceSettings.ShowViewportTitles;
    _originalShowTitleBar = AppearanceSettings.ShowTitleBar;
    _originalShowFullPath = AppearanceSettings.ShowFullPathInTitleBar;
    _originalShowCrosshairs = AppearanceSettings.ShowCrosshairs;
    _originalViewportTabsAtStart = AppearanceSettings.ViewportTabsVisibleAtStart;

    // Both ids receive the same value, so OnApply shows no language message until LanguageIndex
    // changes the current id.
    _originalLanguageId = _currentLanguageId = AppearanceSettings.LanguageIdentifier;
    _originalTemplateDir = FileSettings.TemplateFolder;

    AppearanceSettingsState appearanceSettingsState = AppearanceSettings.GetCurrentState();
    // The assignment goes through the SelectedFontName setter, which writes only when the name
    // differs case-insensitively from the stored one; here it is the same value, so normally
    // nothing is written.
    SelectedFontName = _originalFontName = appearanceSettingsState.CommandPromptFontName;
  }
  
  /// <summary>
  /// The property setters have already written every change, so applying only needs to warn that a
  /// language change waits for a restart; a language set and then set back counts as no change.
  /// </summary>
  public void OnApply()
  {
    if (_originalLanguageId != _currentLanguageId)
    {
      Eto.Forms.MessageBox.Show(
        Localization.LocalizeString(
          "You have changed the language used to display Rhino's user interface.\n\nThis change will not take effect until you restart Rhino.",
          2776),
        Localization.LocalizeString("Language Selection Changed",
          2777),
        Eto.Forms.MessageBoxType.Information);
    }
  }
  /// <summary>
  /// Starts from the current state and copies selected fields from the default state, so any field
  /// not copied here keeps its current value; the whole state is then written in one
  /// UpdateFromState call.
  /// </summary>
  public void OnDefaults()
  {
    AppearanceSettingsState settingsState = AppearanceSettings.GetCurrentState();
    AppearanceSettingsState defaultState = AppearanceSettings.GetDefaultState();

    settingsState.CommandPromptFontSize = defaultState.CommandPromptFontSize;
    settingsState.CommandPromptBackgroundColor = defaultState.CommandPromptBackgroundColor;
    settingsState.CommandPromptTextColor = defaultState.CommandPromptTextColor;
    settingsState.CommandPromptHypertextColor = defaultState.CommandPromptHypertextColor;
    settingsState.DirectionArrowIconShaftSize = defaultState.DirectionArrowIconShaftSize;
    settingsState.DirectionArrowIconHeadSize = defaultState.DirectionArrowIconHeadSize;
    settingsState.MenuVisible = defaultState.MenuVisible;
    settingsState.ShowStatusBar = defaultState.ShowStatusBar;
    settingsState.ShowViewportTitles = defaultState.ShowViewportTitles;
    settingsState.ShowTitleBar = defaultState.ShowTitleBar;
    settingsState.ShowFullPathInTitleBar = defaultState.ShowFullPathInTitleBar;
    settingsState.ShowCrosshairs = defaultState.ShowCrosshairs;
    settingsState.ViewportTabsVisibleAtStart = defaultState.ViewportTabsVisibleAtStart;
    // The prompt font is taken from the default state's DefaultFontFaceName, not from its
    // CommandPromptFontName.
    settingsState.CommandPromptFontName = defaultState.DefaultFontFaceName;
    settingsState.EchoPromptsToHistoryWindow = defaultState.EchoPromptsToHistoryWindow;
    
    // Here the native getters are called with true, whereas Initialize and the properties pass
    // false; each result is written straight back through the matching setter.
    UnsafeNativeMethods.CRhinoAppSettings_SetFuzzyAutocomplete(UnsafeNativeMethods.CRhinoAppSettings_GetFuzzyAutocomplete(true));
    UnsafeNativeMethods.CRhinoAppSettings_SetAutocompleteCommands(UnsafeNativeMethods.CRhinoAppSettings_GetAutocompleteCommands(true));

    AppearanceSettings.UpdateFromState(settingsState);
    
    // The template folder belongs to the file settings, so it is reset through a separate
    // get-modify-update round trip.
    FileSettingsState fileSettingsState = FileSettings.GetCurrentState();
    FileSettingsState fileSettingsStateDefault = FileSettings.GetDefaultState();
    fileSettingsState.TemplateFileDir = fileSettingsStateDefault.TemplateFileDir;
    FileSettings.UpdateFromState(fileSettingsState);
  }
  /// <summary>
  /// Writes the snapshot back through AppearanceSettings and FileSettings directly, bypassing the
  /// view model setters and their change notifications; only the font goes through
  /// SelectedFontName.
  /// </summary>
  public void OnCancel()
  {
    // Undoes the division by 10 from Initialize: a snapshot of 10 is written as 100.
    AppearanceSettings.CommandPromptFontSize = _originalCommandTextSize * 10;
    AppearanceSettings.CommandPromptBackgroundColor = _originalBackgroundColor.ToSystemDrawing();
    AppearanceSettings.CommandPromptTextColor = _originalTextColor.ToSystemDrawing();
    AppearanceSettings.CommandPromptHypertextColor = _originalHoverColor.ToSystemDrawing();

    AppearanceSettings.EchoPromptsToHistoryWindow = _originalEchoPromptsToHistory;
    AppearanceSettings.DirectionArrowIconShaftSize = _originalArrowIconShaftSize;
    AppearanceSettings.DirectionArrowIconHeadSize = _originalArrowIconHeadSize;

    AppearanceSettings.MenuVisible = _originalShowMenu;
    AppearanceSettings.CommandPromptPosition = _originalCommandPromptPosition;
    AppearanceSettings.ShowStatusBar = _originalShowStatusBar;
    AppearanceSettings.ShowViewportTitles = _originalShowViewportTitles;
    AppearanceSettings.ShowTitleBar = _originalShowTitleBar;
    AppearanceSettings.ShowFullPathInTitleBar = _originalShowFullPath;
    AppearanceSettings.ShowCrosshairs = _originalShowCrosshairs;
    AppearanceSettings.ViewportTabsVisibleAtStart = _originalViewportTabsAtStart;

    FileSettings.TemplateFolder = _originalTemplateDir;
    SelectedFontName = _originalFontName;
  }
  public void OnShowPage()
  {
    // Reload settings in case a user cancelled a different page and any changes were discarded.
    if (HostUtils.RunningOnOSX)
    {
      Initialize();
    }
  }

  #region scripting
  /// <summary>
  /// Prompts for a font name and offers the current font as the default string. Pressing Enter
  /// leaves the font unchanged, and a blank or unknown name prints a message; both of these also
  /// end with Success. Only results other than a string, nothing or cancel print invalidOption and
  /// prompt again.
  /// </summary>
  public Result RunCommandPromptFontScript(RhinoDoc doc, Rhino.Commands.RunMode mode)
  {
    GetString go = new GetString();
    go.SetCommandPrompt(Localization.LocalizeString("Command prompt font name", 2632));
    go.AcceptNothing(true);
    go.AcceptString(true);

    // bFirstPass is cleared before each prompt, so the loop ends after one answer unless the
    // default branch sets it again.
    bool bFirstPass = true;
    string sFontName = SelectedFontName;
    while (bFirstPass)
    {
      // The default string is refreshed from SelectedFontName on every pass, so a repeated prompt
      // offers the font as it is currently stored.
      go.SetDefaultString(SelectedFontName);
      bFirstPass = false;
      switch (go.Get())
      {
        case GetResult.Cancel:
          return Result.Cancel;
        case GetResult.String:
          sFontName = go.StringResult();
          // Both ends are trimmed, so "  abc " becomes "abc", and an answer made only of spaces
          // becomes empty and is reported as blank.
          sFontName = sFontName.TrimStart();
          sFontName = sFontName.TrimEnd();
          if (string.IsNullOrEmpty(sFontName))
            RhinoApp.WriteLine(
              Localization.LocalizeString("Font name can not be blank",
                2633));
          else if (!IsValidFontName(sFontName))
          {
            sFontName = "";
            RhinoApp.WriteLine(
              Localization.LocalizeString("Invalid font name", 2634));
          }
          else
          {
            // The setter writes the name only if it differs case-insensitively from the current
            // font.
            SelectedFontName = sFontName;
          }
          break;
        case GetResult.Nothing:
          // bFirstPass is already false, so continue leaves the loop and the method returns
          // Success with the font unchanged.
          continue;
        default:
          // Setting the flag makes the while loop prompt again instead of ending.
          bFirstPass = true;
          RhinoApp.WriteLine(invalidOption);
          continue;
      }
    }

    return Result.Success;
  }
  
  /// <summary>
  /// Loops on GetOption while options are picked, copying each picked integer into the matching
  /// property, which writes the setting at once. Enter returns Nothing and Esc returns Cancel; any
  /// other result prints invalidOption and leaves the loop with Success.
  /// </summary>
  public Result RunDirArrowScript(RhinoDoc doc, Rhino.Commands.RunMode mode)
  {
    GetOption go = new GetOption();
    go.SetCommandPrompt(Localization.LocalizeString("Choose direction arrow option",
      2635));
    go.AcceptNothing(true);
    go.AcceptString(false);
    // The true and 1 arguments give the option a lower limit of 1, so a size below 1 cannot be
    // entered here.
    var shaftSizeOption = new OptionInteger(ArrowIconShaftSize, true, 1);
    int shaftSize = go.AddOptionInteger(Localization.LocalizeCommandOptionName("ShaftSize", 482), ref shaftSizeOption,
      Localization.LocalizeString("Direction arrow shaft size", 2637));
    var headSizeOption = new OptionInteger(ArrowIconHeadSize, true, 1);
    int headSize = go.AddOptionInteger(Localization.LocalizeCommandOptionName("ArrowHeadSize", 483), ref headSizeOption,
      Localization.LocalizeString("Direction arrow head size", 2639));

    // Starting at Option lets the first prompt run; every later pass happens only if the last
    // result was an option pick.
    GetResult res = GetResult.Option;
    while (GetResult.Option == res)
    {
      res = go.Get();
      switch (res)
      {
        case GetResult.Cancel:
          return Result.Cancel;
        case GetResult.Nothing:
          return Result.Nothing;
        case GetResult.Option:
          // The picked option's Index is compared with the indices AddOption returned to find
          // which setting was chosen.
          CommandLineOption opt = go.Option();
          if (opt == null)
            return Result.Failure;
          if (shaftSize == opt.Index)
            ArrowIconShaftSize = shaftSizeOption.CurrentValue;
          else if (headSize == opt.Index)
            ArrowIconHeadSize = headSizeOption.CurrentValue;
          continue;
        default:
          RhinoApp.WriteLine(invalidOption);
          // break leaves res at a value other than Option, so the while loop ends and Success is
          // returned.
          break;
      }
    }

    return Result.Success;
  }

  /// <summary>
  /// Uses the same loop shape as RunDirArrowScript: Font opens the font-name prompt and PointSize
  /// sets CommandTextSize. A non-Success result from the font prompt, such as Cancel, ends this
  /// prompt with that result, while Enter there returns Success and comes back here.
  /// </summary>
  public Result RunCommandPromptFontAndSizeScript(RhinoDoc doc, Rhino.Commands.RunMode mode)
  {
    GetOption go = new GetOption();
    go.SetCommandPrompt(Localization.LocalizeString("Choose command prompt font option",
      2640));
    go.AcceptNothing(true);
    int font = go.AddOption(Localization.LocalizeCommandOptionName("Font", 484));
    // Sizes are limited to 6 through 999; entering 12 sets CommandTextSize to 12, which is stored
    // as 120.
    var fontSizeOption = new OptionInteger(CommandTextSize, 6, 999);
    int fontSize = go.AddOptionInteger(Localization.LocalizeCommandOptionName("PointSize", 485), ref fontSizeOption,
      Localization.LocalizeString("Command prompt font point size", 2643));

    GetResult res = GetResult.Option;
    while (GetResult.Option == res)
    {
      res = go.Get();
      switch (res)
      {
        case GetResult.Cancel:
          return Result.Cancel;
        case GetResult.Nothing:
          return Result.Nothing;
        case GetResult.Option:
          CommandLineOption opt = go.Option();
          if (opt == null)
            return Result.Failure;
          if (font == opt.Index)
          {
            Result ret = RunCommandPromptFontScript(doc, mode);
            if (ret != Result.Success)
              return ret;
          }
          else if (fontSize == opt.Index)
            CommandTextSize = fontSizeOption.CurrentValue;
          continue;
        default:
          RhinoApp.WriteLine(invalidOption);
          break;
      }
    }

    return Result.Success;
  }

  /// <summary>
  /// Font descends into RunCommandPromptFontAndSizeScript, and the three color options write the
  /// Eto color properties. Colors are converted to System.Drawing for the options and back to Eto
  /// when assigned.
  /// </summary>
  public Result RunCommandPromptScript(RhinoDoc doc, Rhino.Commands.RunMode mode)
  {
    GetOption go = new GetOption();
    go.SetCommandPrompt(Localization.LocalizeString("Choose command prompt option",
      2644));
    go.AcceptNothing(true);
    go.AcceptString(false);
    int font = go.AddOption(Localization.LocalizeCommandOptionName("Font", 486));
    // Each color option starts from the color stored when this prompt opens; a picked color is
    // applied at once through its setter.
    var backgroundColorOption = new OptionColor(BackgroundColor.ToSystemDrawing());
    int background =
      go.AddOptionColor(Localization.LocalizeCommandOptionName("BackgroundColor", 487), ref backgroundColorOption);
    var textColorOption = new OptionColor(TextColor.ToSystemDrawing());
    int text = go.AddOptionColor(Localization.LocalizeCommandOptionName("TextForegroundColor", 488), ref textColorOption);
    var hoverColorOption = new OptionColor(HoverColor.ToSystemDrawing());
    int hover = go.AddOptionColor(Localization.LocalizeCommandOptionName("ActiveHypertextColor", 490),
      ref hoverColorOption);

    GetResult res = GetResult.Option;
    while (GetResult.Option == res)
    {
      res = go.Get();
      switch (res)
      {
        case GetResult.Cancel:
          return Result.Cancel;
        case GetResult.Nothing:
          return Result.Nothing;
        case GetResult.Option:
          CommandLineOption opt = go.Option();
          if (opt == null)
            return Result.Failure;
          if (font == opt.Index)
          {
            // A Cancel returned from either nested level comes back up through here, so Esc in the
            // nested font prompt ends this command as well.
            Result ret = RunCommandPromptFontAndSizeScript(doc, mode);
            if (ret != Result.Success)
              return ret;
          }
          else if (background == opt.Index)
            BackgroundColor = backgroundColorOption.CurrentValue.ToEto();
          else if (text == opt.Index)
            TextColor = textColorOption.CurrentValue.ToEto();
          else if (hover == opt.Index)
            HoverColor = hoverColorOption.CurrentValue.ToEto();
          continue;
        default:
          RhinoApp.WriteLine(invalidOption);
          break;
      }
    }

    return Result.Success;
  }

  /// <summary>
  /// Each toggle is applied as soon as it is picked, except the command prompt. That one is held in
  /// the local commandprompt and written only after Enter ends the loop. Esc returns Cancel and
  /// leaves the prompt visibility untouched, while the other toggles already applied stay applied.
  /// </summary>
  public Result RunVisibleScript(RhinoDoc doc, Rhino.Commands.RunMode mode)
  {
    GetOption go = new GetOption();
    go.SetCommandPrompt(Localization.LocalizeString("Choose item to show or hide",
      2649));
    go.AcceptNothing(true);
    go.AcceptString(false);
    // Local copy, so toggling the prompt several times leads to a single ShowCommandPrompt write
    // at the end.
    bool commandprompt = ShowCommandPrompt;
    var menuOption = new OptionToggle(ShowMenu, AppearanceViewModel.hide, AppearanceViewModel.show);
    int menu = go.AddOptionToggle(Localization.LocalizeCommandOptionName("Menu", 491), ref menuOption);
    var commandpromptOption = new OptionToggle(commandprompt, AppearanceViewModel.hide, AppearanceViewModel.show);
    int prompt = go.AddOptionToggle(Localization.LocalizeCommandOptionName("CommandPrompt", 502), ref commandpromptOption);
    var statusOption = new OptionToggle(ShowStatusBar, AppearanceViewModel.hide, AppearanceViewModel.show);
    int status = go.AddOptionToggle(Localization.LocalizeCommandOptionName("StatusBar", 503), ref statusOption);
    var viewportTitlesOption = new OptionToggle(ShowViewportTitles, AppearanceViewModel.hide, AppearanceViewModel.show);
    int viewportTitles = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ViewportTitles", 504),
      ref viewportTitlesOption);
    var windowTitleOption = new OptionToggle(ShowTitleBar, AppearanceViewModel.hide, AppearanceViewModel.show);
    int windowTitle = go.AddOptionToggle(Localization.LocalizeCommandOptionName("WindowTitle", 591),
      ref windowTitleOption);
    var crosshairsOption = new OptionToggle(ShowCrosshairs, AppearanceViewModel.hide, AppearanceViewModel.show);
    int crosshairs = go.AddOptionToggle(Localization.LocalizeCommandOptionName("Crosshairs", 592), ref crosshairsOption);
    var viewportTabsOption = new OptionToggle(ViewportTabsAtStart, AppearanceViewModel.hide, AppearanceViewModel.show);
    int viewportTabs = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ViewportTabs", 593),
      ref viewportTabsOption);

    // Results other than Cancel, Nothing and Option match no case in the switch, so the loop
    // simply prompts again.
    bool res = false;
    while (!res)
    {
      GetResult get_rc = go.Get();
      switch (get_rc)
      {
        case GetResult.Cancel:
          return Result.Cancel;
        case GetResult.Nothing:
          res = true;
          break;
        case GetResult.Option:
          CommandLineOption opt = go.Option();
          if (opt == null)
            return Result.Failure;
          if (menu == opt.Index)
            ShowMenu = menuOption.CurrentValue;
          else if (prompt == opt.Index)
            commandprompt = commandpromptOption.CurrentValue;
          else if (status == opt.Index)
            ShowStatusBar = statusOption.CurrentValue;
          else if (viewportTitles == opt.Index)
            ShowViewportTitles = viewportTitlesOption.CurrentValue;
          else if (windowTitle == opt.Index)
            ShowTitleBar = windowTitleOption.CurrentValue;
          else if (crosshairs == opt.Index)
            ShowCrosshairs = crosshairsOption.CurrentValue;
          else if (viewportTabs == opt.Index)
            ViewportTabsAtStart = viewportTabsOption.CurrentValue;
          break;
      }
    }

    // The ShowCommandPrompt setter writes and raises a change even when the value is unchanged;
    // writing true while the prompt is visible moves it to the position saved by Initialize.
    ShowCommandPrompt = commandprompt;
    return Result.Success;
  }
  
  /// <summary>
  /// Windows entry point: fixed options open the prompt, arrow and visibility sub-prompts, three
  /// toggles set echo and autocomplete, and one extra option is added per child page of the host. A
  /// non-Success result from a sub-prompt or a child page ends the command with that result.
  /// </summary>
  public Result RunWindowsScript(RhinoDoc doc, Rhino.Commands.RunMode mode)
  {
    GetOption go = new GetOption();
    go.SetCommandPrompt(Localization.LocalizeString("Choose appearance option", 2657));
    go.AcceptNothing(true);
    go.AcceptString(false);

    int commandPromptOption = go.AddOption(Localization.LocalizeCommandOptionName("CommandPrompt", 594));
    int dirArrow = go.AddOption(Localization.LocalizeCommandOptionName("DirectionArrow", 604));
    int visible = go.AddOption(Localization.LocalizeCommandOptionName("Visibility", 610));
    var promptsOption = new OptionToggle(EchoPromptsToHistory, AppearanceViewModel.no, AppearanceViewModel.yes);
    int prompts = go.AddOptionToggle(Localization.LocalizeCommandOptionName("EchoPrompts", 611), ref promptsOption);
    var autocompleteOption = new OptionToggle(AutocompleteCommands, AppearanceViewModel.no, AppearanceViewModel.yes);
    int autocomplete = go.AddOptionToggle(Localization.LocalizeCommandOptionName("AutocompleteCommands", 612),
      ref autocompleteOption);
    var fuzzyonOption = new OptionToggle(UseFuzzyAutocomplete, AppearanceViewModel.no, AppearanceViewModel.yes);
    int fuzzyon = go.AddOptionToggle(Localization.LocalizeCommandOptionName("FuzzyAutocomplete", 613),
      ref fuzzyonOption);

    // count and pageCount are reused later by the page lookup in the option dispatch.
    int count;
    int pageCount = Host.Children.Count();
    // The two lists are parallel: entry i holds the option index returned for child i and that
    // child page, and the else branch below uses them to route a pick.
    List<int> pageOptionIndices = new List<int>(pageCount);
    List<OptionsDialogPage> pageOptions = new List<OptionsDialogPage>(pageCount);

    for (count = 0; pageCount > count; count++)
    {
      // Each child page becomes an option that carries both its English and its localized title.
      pageOptionIndices.Add(go.AddOption(new LocalizeStringPair(Host.Children[count].EnglishPageTitle, Host.Children[count].LocalPageTitle)));
      // The direct cast throws InvalidCastException if a child is not an OptionsDialogPage.
      pageOptions.Add((OptionsDialogPage)Host.Children[count]);
    }

    GetResult res = GetResult.Option;
    while (GetResult.Option == res)
    {
      res = go.Get();
      switch (res)
      {
        case GetResult.Cancel:
          return Result.Cancel;
        case GetResult.Nothing:
          return Result.Nothing;
        case GetResult.Option:
          CommandLineOption opt = go.Option();
          if (opt == null)
            return Result.Failure;
          if (commandPromptOption == opt.Index)
          {
            Result rc = RunCommandPromptScript(doc, mode);
            if (rc != Result.Success)
              return rc;
          }
          else if (dirArrow == opt.Index)
          {
            // RunDirArrowScript returns Nothing on Enter, so leaving that sub-prompt with Enter
            // also ends this command.
            Result rc = RunDirArrowScript(doc, mode);
            if (rc != Result.Success)
              return rc;
          }
          else if (visible == opt.Index)
          {
            // RunVisibleScript returns Success on Enter, so after it finishes this prompt is shown
            // again.
            Result rc = RunVisibleScript(doc, mode);
            if (rc != Result.Success)
              return rc;
          }
          else if (prompts == opt.Index)
            EchoPromptsToHistory = promptsOption.CurrentValue;
          else if (autocomplete == opt.Index)
            AutocompleteCommands = autocompleteOption.CurrentValue;
          else if (fuzzyon == opt.Index)
            UseFuzzyAutocomplete = fuzzyonOption.CurrentValue;
          else
          {
            // Scans the parallel lists for the picked index and stops at the first match; if pages
            // A and B were given indices 7 and 8, picking 8 runs B's RunScript.
            pageCount=pageOptionIndices.Count;
            bool previousLoopFoundPage = false;
            for (count = 0; pageCount > count && !previousLoopFoundPage; count++)
            {
              if (pageOptionIndices[count] == opt.Index)
              {
                previousLoopFoundPage = true;

                Result rc = pageOptions[count].RunScript(doc, mode);
                if (rc != Result.Success)
                  return rc;
              }
            }

            // An index that matches no page prints invalidOption; the loop still continues because
            // res is Option.
            if (!previousLoopFoundPage)
              RhinoApp.WriteLine(invalidOption);
          }
          // break leaves the switch with res still Option, so the prompt repeats after every
          // handled pick.
          break;

        default:
          {
            // Unexpected result from go.Get(): report a bad option and stop.
            RhinoApp.WriteLine(invalidOption);
          }
          // res is no longer Option at this point, so the loop ends and Success is returned.
          break;
      }
    }

    return Result.Success;
  }
  
  
  
  /// <summary>
  /// Mac entry point: picks dispatch to the colors, containers and toolbars view models created
  /// below for this document. Any result other than Cancel, Nothing or Option returns Failure
  /// instead of printing a message.
  /// </summary>
  public Result RunMacScript(RhinoDoc doc, Rhino.Commands.RunMode mode)
  {
    //On Mac, the scripting mechanism changes some options on subpages, so we need to instantiate
    //our ViewModels.
    ColorsViewModel colorsViewModel = new ColorsViewModel(Host, doc.RuntimeSerialNumber);
    // The colors model is tied to the document by its serial number, while the containers and
    // toolbars models receive the document itself.
    ContainersViewModel containersViewModel = new ContainersViewModel(doc);
    ToolBarsViewModel toolBarsViewModel = new ToolBarsViewModel(doc);
    
    GetOption go = new GetOption();
    go.SetCommandPrompt(Localization.LocalizeString("Choose appearance option",
      2657));
    go.AcceptNothing(true);
    go.AcceptString(false);
    
    int colorsOption = go.AddOption(Localization.LocalizeCommandOptionName("Colors", 2930));
    int containersOption = go.AddOption(Localization.LocalizeCommandOptionName("Containers", 2931));
    int toolBarsOption = go.AddOption(Localization.LocalizeCommandOptionName("Toolbars", 2932));
    
    int visibilityOption = -1;

    GetResult res = GetResult.Option;
    while (GetResult.Option == res)
    {
      res = go.Get();
      switch (res)
      {
        case GetResult.Cancel:
          return Result.Cancel;
        case GetResult.Nothing:
          return Result.Nothing;
        case GetResult.Option:
          CommandLineOption opt = go.Option();
          if (opt == null)
            return Result.Failure;
          if (colorsOption == opt.Index)
          {
            Result rc = colorsViewModel.RunScript(doc, mode);
            if (rc != Result.Success)
              return rc;
          }
          else if (containersOption == opt.Index)
          {
            Result rc = containersViewModel.RunScript(doc, mode);
            if (rc != Result.Success)
              return rc;
          }
          else if (toolBarsOption == opt.Index)
          {
            Result rc = toolBarsViewModel.RunScript(doc, mode);
            if (rc != Result.Success)
              return rc;
          }
          
          else if (visibilityOption == opt.Index)
          {
            Result rc = RunVisibleScript(doc, mode);
            if (rc != Result.Success)
              return rc;
          }

          // Reached after any handled option; res is still Option, so the prompt repeats.
          continue;

        default:
          return Result.Failure;
      }
    }

    return Result.Success;
  }

  /// <summary>
  /// Platform split: Windows gets the flat options list with its child pages, and every other
  /// platform gets the Mac menu.
  /// </summary>
  public Result RunScript(RhinoDoc doc, Rhino.Commands.RunMode mode)
  {
    if(HostUtils.RunningOnWindows)
      return RunWindowsScript(doc, mode);
    return RunMacScript(doc, mode);
  }
  /// <summary>
  /// Uses an exact, case-sensitive match against the quartet names, unlike the case-insensitive
  /// comparison in the SelectedFontName setter; returns false when the list is empty.
  /// </summary>
  public bool IsValidFontName(string fontName)
  {
    foreach (FontQuartet fontQuartet in FontQuartets)
    {
      if (fontQuartet.QuartetName == fontName)
        return true;
    }

    return false;
  }
  #endregion
  /// <summary>
  /// Read from the shared annotation functions on each access and not cached here.
  /// </summary>
  public List<FontQuartet> FontQuartets => UI.Annotations.Functions.FontQuartets;

  /// <summary>
  /// Each get reads the name from a fresh settings state.
  /// </summary>
  public string SelectedFontName
  {
    get => AppearanceSettings.GetCurrentState().CommandPromptFontName;
    set
    {
      // Because the comparison ignores case, a change only in letter case, such as abc to ABC, is
      // not written and raises no notification.
      if (!string.Equals(value, SelectedFontName, StringComparison.OrdinalIgnoreCase))
      {
        // The CommandTextSize setter uses the same native call; here it receives the name and 0.
        UnsafeNativeMethods.CRhinoAppearanceSettings_CommandPromptFontFaceNameSet(value, 0);
        RaisePropertyChanged(nameof(SelectedFontName));
      }
    }
  }
  /// <summary>
  /// Built once by pairing two parallel native arrays, locale ids and display names, by position;
  /// the result stays cached in _languages for the life of this object.
  /// </summary>
  public List<Language> Languages
  {
    get
    {
      if (_languages != null)
        return _languages;

      Localization.GetLanguages(out SimpleArrayInt locales, out ClassArrayString rhinoLocaleNames);
      int count;
      int language_count = locales.Count;
      _languages = new List<Language>(language_count);
      int[] locale_array = locales.ToArray();
      string[] name_array = rhinoLocaleNames.ToArray();
      for (count = 0; language_count > count; count++)
        _languages.Add(new Language(locale_array[count], name_array[count]));
      return _languages;
    }
  }

  /// <summary>
  /// Entry 0 is always a synthetic choice with locale 0 labelled as the display language, followed
  /// by one entry per help language id, so the list holds count plus one entries.
  /// </summary>
  public List<Language> HelpLanguageChoices
  {
    get
    {
      if (_help_languages != null)
        return _help_languages;

      IReadOnlyList<int> helpLanguages = HelpLanguages.LanguageIdentifiers;
      _help_languages = new List<Language>(helpLanguages.Count + 1);
      _help_languages.Add(new Language(0, Localization.LocalizeString("Same as display language", 5540)));
      foreach (int id in helpLanguages)
      {
        _help_languages.Add(new Language(id, HelpLanguages.DisplayName(id)));
      }

      return _help_languages;
    }
  }

  /// <summary>
  /// Maps the stored help language id to its position in HelpLanguageChoices; an id not in the list
  /// maps to 0, the same-as-display entry. The setter ignores out-of-range or unchanged indices and
  /// raises no notification.
  /// </summary>
  public int HelpLanguageIndex
  {
    get
    {
      int id = AppearanceSettings.HelpLanguageIdentifier;
      var choices = HelpLanguageChoices;
      for (int i = 0; i < choices.Count; i++)
      {
        if (id == choices[i].Locale)
          return i;
      }

      return 0;
    }
    set
    {
      if (value < 0 || value >= HelpLanguageChoices.Count)
        return;
      if (value == HelpLanguageIndex)
        return;

      AppearanceSettings.HelpLanguageIdentifier = HelpLanguageChoices[value].Locale;
    }
  }

  /// <summary>
  /// Returns the position of the current language, or else the position of locale 1033, or else 0.
  /// With locales [1031, 1033, 1036], a current id of 1036 gives 2 and a current id of 1041 gives
  /// 1.
  /// </summary>
  public int LanguageIndex
  {
    get
    {
      int count;
      int language_count = Languages.Count();
      int initial_index = 0;
      for (count = 0; language_count > count; count++)
      {
        if (_currentLanguageId == Languages[count].Locale)
          return count;
        if (1033 == Languages[count].Locale)
          initial_index = count;
      }

      return initial_index;
    }
    set
    {
      // The old default folder must be read before LanguageIdentifier changes, because it is
      // computed from the language being replaced.
      string oldTemplateFolder = FileSettings.DefaultTemplateFolderForLanguageID(AppearanceSettings.LanguageIdentifier);
      // value is used as an index without a range check, so it must be a valid position in
      // Languages.
      AppearanceSettings.LanguageIdentifier = _currentLanguageId = Languages[value].Locale;
      // Update the template folder to match the new language
      if (string.IsNullOrEmpty(FileSettings.TemplateFolder) ||
          FileSettings.TemplateFolder == oldTemplateFolder)
      {
        // A template folder the user set to anything other than the old language's default is left
        // unchanged.
        FileSettings.TemplateFolder = FileSettings.DefaultTemplateFolderForLanguageID(AppearanceSettings.LanguageIdentifier);
      }
    }
  }

  /// <summary>
  /// Exposes the stored font size divided by 10 with integer division, so 120 reads as 12; the
  /// setter multiplies by 10, so 12 is written as 120.
  /// </summary>
  public int CommandTextSize
  {
    get => AppearanceSettings.CommandPromptFontSize / 10;
    set
    {
      if (value != CommandTextSize)
      {
        // A null name is passed together with the scaled size; SelectedFontName uses the same
        // native call to pass the name.
        UnsafeNativeMethods.CRhinoAppearanceSettings_CommandPromptFontFaceNameSet(null, value * 10);
        RaisePropertyChanged(nameof(CommandTextSize));
      }
    }
  }
  
  /// <summary>
  /// The three color properties compare Eto colors and convert to System.Drawing colors only when
  /// writing.
  /// </summary>
  public Color BackgroundColor
  {
    get => AppearanceSettings.CommandPromptBackgroundColor.ToEto();
    set
    {
      if (value != BackgroundColor)
      {
        AppearanceSettings.CommandPromptBackgroundColor = value.ToSystemDrawing();
        RaisePropertyChanged(nameof(BackgroundColor));
      }
    }
  }

  public Color TextColor
  {
    get => AppearanceSettings.CommandPromptTextColor.ToEto();
    set
    {
      if (value != TextColor)
      {
        AppearanceSettings.CommandPromptTextColor = value.ToSystemDrawing();
        RaisePropertyChanged(nameof(TextColor));
      }
    }
  }

  public Color HoverColor
  {
    get => AppearanceSettings.CommandPromptHypertextColor.ToEto();
    set
    {
      if (HoverColor != value)
      {
        AppearanceSettings.CommandPromptHypertextColor = value.ToSystemDrawing();
        RaisePropertyChanged(nameof(HoverColor));
      }
    }
  }
  
  public bool EchoPromptsToHistory
  {
    get => AppearanceSettings.EchoPromptsToHistoryWindow;
    set
    {
      if (value != AppearanceSettings.EchoPromptsToHistoryWindow)
      {
        AppearanceSettings.EchoPromptsToHistoryWindow = value;
        RaisePropertyChanged(nameof(EchoPromptsToHistory));
      }
    }
  }

  /// <summary>
  /// Autocomplete values are read and written through native calls, using the same false flag that
  /// Initialize uses.
  /// </summary>
  public bool AutocompleteCommands
  {
    get => UnsafeNativeMethods.CRhinoAppSettings_GetAutocompleteCommands(false);
    set
    {
      if (value != AutocompleteCommands)
      {
        UnsafeNativeMethods.CRhinoAppSettings_SetAutocompleteCommands(value);
        RaisePropertyChanged(nameof(AutocompleteCommands));
      }
    }
  }

  public bool UseFuzzyAutocomplete
  {
    get => UnsafeNativeMethods.CRhinoAppSettings_GetFuzzyAutocomplete(false);
    set
    {
      if (value != UseFuzzyAutocomplete)
      {
        UnsafeNativeMethods.CRhinoAppSettings_SetFuzzyAutocomplete(value);
        RaisePropertyChanged(nameof(UseFuzzyAutocomplete));
      }
    }
  }

  
  public int ArrowIconShaftSize
  {
    get => AppearanceSettings.DirectionArrowIconShaftSize;
    set
    {
      if (value != ArrowIconShaftSize)
      {
        AppearanceSettings.DirectionArrowIconShaftSize = value;
        RaisePropertyChanged(nameof(ArrowIconShaftSize));
      }
    }
  }

  public int ArrowIconHeadSize
  {
    get => AppearanceSettings.DirectionArrowIconHeadSize;
    set
    {
      if (value != ArrowIconHeadSize)
      {
        AppearanceSettings.DirectionArrowIconHeadSize = value;
        RaisePropertyChanged(nameof(ArrowIconHeadSize));
      }
    }
  }
  
  public bool ShowMenu
  {
    get => AppearanceSettings.MenuVisible;
    set
    {
      if (value != ShowMenu)
      {
        AppearanceSettings.MenuVisible = value;
        RaisePropertyChanged(nameof(ShowMenu));
      }
    }
  }
  /// <summary>
  /// Visible means any position other than Hidden. Setting false hides the prompt, and setting true
  /// while hidden puts it at Top. Setting true while already visible writes the position saved by
  /// Initialize, which can move the prompt. The setter always raises a change notification.
  /// </summary>
  public bool ShowCommandPrompt
  {
    get => CommandPromptPosition.Hidden != AppearanceSettings.CommandPromptPosition;
    set
    {
      if (false == value)
        AppearanceSettings.CommandPromptPosition = CommandPromptPosition.Hidden;
      else if (CommandPromptPosition.Hidden == AppearanceSettings.CommandPromptPosition)
        AppearanceSettings.CommandPromptPosition = CommandPromptPosition.Top;
      else
      {
        AppearanceSettings.CommandPromptPosition = _originalCommandPromptPosition;
      }
      RaisePropertyChanged(nameof(ShowCommandPrompt));
    }
  }
  public bool ShowStatusBar
  {
    get => AppearanceSettings.ShowStatusBar;
    set
    {
      if (value != ShowStatusBar)
      {
        AppearanceSettings.ShowStatusBar = value;
        RaisePropertyChanged(nameof(ShowStatusBar));
      }
    }
  }
  public bool ShowViewportTitles
  {
    get => AppearanceSettings.ShowViewportTitles;
    set
    {
      if (value != ShowViewportTitles)
      {
        AppearanceSettings.ShowViewportTitles = value;
        RaisePropertyChanged(nameof(ShowViewportTitles));
      }
    }
  }
  public bool ShowTitleBar
  {
    get => AppearanceSettings.ShowTitleBar;
    set
    {
      if (value != ShowTitleBar)
      {
        AppearanceSettings.ShowTitleBar = value;
        RaisePropertyChanged(nameof(ShowTitleBar));
      }
    }
  }
  public bool ShowFullPath
  {
    get => AppearanceSettings.ShowFullPathInTitleBar;
    set
    {
      if (value != ShowFullPath)
      {
        AppearanceSettings.ShowFullPathInTitleBar = value;
        RaisePropertyChanged(nameof(ShowFullPath));
      }
    }
  }
  public bool ShowCrosshairs
  {
    get => AppearanceSettings.ShowCrosshairs;
    set
    {
      if (value != ShowCrosshairs)
      {
        AppearanceSettings.ShowCrosshairs = value;
        RaisePropertyChanged(nameof(ShowCrosshairs));
      }
    }
  }
  public bool ViewportTabsAtStart
  {
    get => AppearanceSettings.ViewportTabsVisibleAtStart;
    set
    {
      if (value != ViewportTabsAtStart)
      {
        AppearanceSettings.ViewportTabsVisibleAtStart = value;
        RaisePropertyChanged(nameof(ViewportTabsAtStart));
      }
    }
  }
  
  /// <summary>
  /// Direct pass-throughs to CommandPanels with no change notification.
  /// </summary>
  internal CommandPromptLocation CommandPromptLocation
  {
    get => CommandPanels.PromptLocation;
    set => CommandPanels.PromptLocation = value;
  }

  internal CommandPromptStyle CommandPromptStyle
  {
    get => CommandPanels.PromptStyle;
    set => CommandPanels.PromptStyle = value;
  }
  
  /// <summary>
  /// Pairs a locale id with its display text; ToString returns the text so list controls show the
  /// name.
  /// </summary>
  public class Language : ViewModel
  {
    public Language (int locale, string text)
    {
      Locale = locale;
      Text = text;
    }
    
    public override string ToString ()
    {
      return Text;
    }
    
    public int Locale { get; }
    public string Text { get; }
  }
  
  /// <summary>
  /// Looks the document up from the stored serial number on every access.
  /// </summary>
  public RhinoDoc Document => RhinoDoc.FromRuntimeSerialNumber(m_docsn);
}
