/*
 * A reusable, topmost, non-focusable popup that shows tooltip rows for a toolbar node. Callers
 * pass the node to SetVisibility, which stores it as DataContext. OnDataContextChanged then
 * rebuilds the rows from the node's macros, aliases and shortcuts. ShowTimer calls Show after the
 * configured delay, and the hide path clears state and rows. Modifier keys passed through
 * UpdateArgs rebuild the rows with modifier-specific hints. The extra section appears only once
 * ShowCount reaches 3. Close does nothing and OnClosing cancels, so one form per UIInstance is
 * shown and hidden rather than recreated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.OptionsPages;


namespace Rhino.UI.Internal.TabPanelForms
{
  sealed class ToolTipForm : MenuForm
  {
    /// <summary>
    /// Matches runs of macro prefix and punctuation characters, spaces included, so macros compare
    /// by bare command text. For example, "! _Pan" becomes "Pan" and "! _Zoom _Extents" becomes
    /// "ZoomExtents".
    /// </summary>
    const string MacroRegex = "[! _?`'^%&*@#-]+";
    /// <summary>
    /// Blocks only show requests in SetVisibility; hide requests still go through.
    /// </summary>
    public bool PreventShowing { get; set; }
    UITimer ShowTimer { get; }
    UITimer HideTimer { get; }
    /// <summary>
    /// Null until InitLayout has assigned a ToolTipFormContents as Content.
    /// </summary>
    ToolTipFormContents Contents => FindChild<ToolTipFormContents>();
    private UIInstance Instance { get; }
    /// <summary>
    /// Each Hide is queued with AsyncInvoke, so the tooltips are hidden on a later UI pass, not
    /// before this method returns.
    /// </summary>
    public static void HideAll()
    {
      foreach (var instance in UIInstance.Instances.Values)
      {
        var reference = instance;
        Application.Instance.AsyncInvoke(() => reference.ToolTip.Hide(null, EventArgs.Empty));
      }
    }
    public static bool AnyVisible()
    {
      foreach (var item in UIInstance.Instances.Values)
      {
        if (item.ToolTip.Visible)
          return true;
      }
      return false;
    }
    /// <summary>
    /// UITimer takes seconds, so a 500 ms setting becomes an Interval of 0.5.
    /// </summary>
    private float DelayInSeconds => TS.ToolTips.DelayInMilliseconds / 1000f;
    /// <summary>
    /// ShowTimer uses the user's delay, while HideTimer always waits a fixed 0.5 s. The
    /// SettingChanged subscription made here is removed in OnClosed.
    /// </summary>
    public ToolTipForm(UIInstance instance)
    {
      Visible = false;
      CanFocus = false;
      Topmost = true;
      AutoSize = true;
      Resizable = true;

      Padding = 0;

      Instance = instance;

      ShowTimer = new UITimer(Show) { Interval = DelayInSeconds };
      HideTimer = new UITimer(Hide) { Interval = 0.5 };

      TS.ToolTips.SettingChanged += UpdateTimer;
    }
    /// <summary>
    /// A delay of 20 ms or less, or 10000 ms or more, stops the show timer. Otherwise the timer
    /// restarts only when a node is assigned. ShowCount is reset so the extra section waits for
    /// three more ticks.
    /// </summary>
    void UpdateTimer(object sender, string e)
    {
      var interval = TS.ToolTips.DelayInMilliseconds;
      if (interval is >= 10000 or <= 20)
        ShowTimer.Stop();
      else if (!ShowTimer.Started && DataContext != null)
        ShowTimer.Start();

      ShowTimer.Interval = DelayInSeconds;

      ShowCount = 0;
    }
    private Keys Modifiers { get; set; }
    /// <summary>
    /// Used to avoid showing an empty frame. It counts only visible rows whose label has
    /// non-whitespace text, extra rows only while their container is visible, and extra information
    /// text.
    /// </summary>
    bool HasVisibleContent()
    {
      bool HasRowText(TableLayout container)
        => container.Rows.OfType<ToolTipRow>().Any(r => r.Visible && !string.IsNullOrWhiteSpace(r.Label.Text));

      if (Contents is not { } contents)
        return false;

      if (HasRowText(contents.RowContainer()))
        return true;

      if (contents.ExtraRowContainer().Visible && HasRowText(contents.ExtraRowContainer()))
        return true;

      if (contents.ExtraInformation.Visible && !string.IsNullOrWhiteSpace(contents.ExtraInformation.Text))
        return true;

      return false;
    }
    private int ShowCount { get; set; }
    /// <summary>
    /// ShowTimer callback; it does nothing while the mouse is down or the application is inactive.
    /// Each tick that gets past the checks increments ShowCount. With a 0.5 s delay, the first tick
    /// shows the form, and the third tick lets UpdateToShowExtra add the extra section and stop the
    /// timer, provided ShowExtra is on.
    /// </summary>
    private void Show(object sender, EventArgs e)
    {
      if (IsDisposed || IsClosed)
        return;

      if (DataContext == null)
        return;
      
      if (Instance.UIState.MouseIsDown)
        return;

      if (!Application.Instance.IsActive)
        return;

      // Stopping the timer here keeps it from repeatedly firing for a node that has no text.
      if (!HasVisibleContent())
      {
        ShowTimer.Stop();
        Visible = false;
        return;
      }

      ShowCount++;

      Visible = true;
      Topmost = true;

      HideTimer.Stop();

      UpdateToShowExtra();
      // Show is called through the base form only the first time; later ticks just toggle Visible
      // on the existing window.
      if (!HasShown)
        base.Show();
    }

    /// <summary>
    /// HideTimer callback, also used by HideAll. Clearing DataContext can run OnDataContextChanged,
    /// which starts HideTimer again. That is why the timer is stopped only after DataContext has
    /// been cleared.
    /// </summary>
    private void Hide(object a, EventArgs __)
    {
      if (IsDisposed)
        return;

      ShowCount = 0;

      DataContext = null;
      Visible = false;
      // Parking the window off-screen keeps a stale position from flashing when it is next made
      // visible.
      Location = new Point(-100, -100);

      HideTimer.Stop();

      // Blanking the labels makes HasVisibleContent report false until new data is pushed.
      if (Contents is not null)
      {
        foreach (ToolTipRow row in Contents.RowContainer().Rows.OfType<ToolTipRow>())
        {
          row.Visible = false;
          row.Label.Text = string.Empty;
        }

        foreach (ToolTipRow row in Contents.ExtraRowContainer().Rows.OfType<ToolTipRow>())
        {
          row.Visible = false;
          row.Label.Text = string.Empty;
        }
      }

      Visible = false;
    }
    bool LayoutSet { get; set; }
    /// <summary>
    /// The first call creates the contents and makes the background transparent. Every call
    /// re-applies the current style colors, so a style change appears on the next data change. Rows
    /// get alternating icon layouts from index % 2.
    /// </summary>
    void InitLayout()
    {
      if (!LayoutSet)
      {
        LayoutSet = true;
        Content = new ToolTipFormContents();
        BackgroundColor = Colors.Transparent;
      }

      if (Content is not ToolTipFormContents layout)
        return;

      var index = 0;
      ToolTipRow[] rows = layout.RowContainer().Rows.OfType<ToolTipRow>().ToArray();
      foreach (ToolTipRow row in rows)
      {
        row.Label.TextColor = TS.Style.Text;
        row.Shortcut.TextColor = TS.Style.DisabledText;
        row.Alias.TextColor = TS.Style.DisabledText;
        row.MouseModifiers.TextColor = TS.Style.DisabledText;

        row.SetIcons(index % 2 == 0);

        index++;
      }

      var index2 = 0;
      ToolTipRow[] rows2 = layout.ExtraRowContainer().Rows.OfType<ToolTipRow>().ToArray();
      // Extra rows are drawn entirely in disabled colors with the mouse icon disabled, to set them
      // apart from the main rows.
      foreach (ToolTipRow row in rows2)
      {
        row.Label.TextColor = TS.Style.DisabledText;
        row.Shortcut.TextColor = TS.Style.DisabledText;
        row.Alias.TextColor = TS.Style.DisabledText;
        row.MouseModifiers.TextColor = TS.Style.DisabledText;
        row.MouseIcon.Enabled = false;

        row.SetIcons(index2 % 2 == 0);
        index2++;
      }

      layout.ExtraInformation.TextColor = TS.Style.DisabledText;

      layout.BorderColor = ToolbarSettings.Instance.Style.Border;
      layout.FillColor = TS.Style.FrameBackground;
    }
    /// <summary>
    /// Entry point for hover logic. Assigning DataContext rebuilds the rows at once, but showing
    /// waits for ShowTimer. Hiding, by contrast, resets everything immediately without going
    /// through HideTimer.
    /// </summary>
    public void SetVisibility(
      bool visibility,
      object dataContext = null,
      PointF location = default,
      MouseEventArgs args = null)
    {
      if (IsDisposed)
        return;

      if (PreventShowing && visibility)
        return;

      // A show request without a node is treated as a hide; for example, SetVisibility(true, null)
      // hides the form.
      visibility &= dataContext != null;
      DataContext = dataContext;

      if (!visibility)
      {
        DataContext = null;
        ShowTimer.Stop();
        ShowCount = 0;
        Visible = false;
        Modifiers = Keys.None;
        return;
      }

      ShowTimer.Start();
      HideTimer.Stop();

      // The default PointF means "keep the current location", so a requested point of exactly
      // (0,0) is ignored.
      if (location != default)
        Location = (Point)location;

      UpdateArgs(args);

      // Replaces the position with the rectangle that TryGetOnScreen reports, when it succeeds.
      if (this.TryGetOnScreen(out var rect))
        Location = (Point)rect.Location;

      Topmost = true;
    }
    /// <summary>
    /// A null args leaves the stored modifiers untouched, because the Keys? overload returns on no
    /// value.
    /// </summary>
    public void UpdateArgs(MouseEventArgs args)
      => UpdateArgs(args?.Modifiers);
    public void UpdateArgs(KeyEventArgs args)
      => UpdateArgs(args?.Modifiers);
    /// <summary>
    /// Stores the modifiers and re-runs OnDataContextChanged so the rows reflect them. For example,
    /// holding Shift on Windows turns the rows into "Move" plus a right-click "Edit".
    /// </summary>
    public void UpdateArgs(Keys? keys)
    {
      if (!keys.HasValue)
        return;

      // Releasing to no modifiers when none were held resets the extra-section countdown.
      if (keys == Modifiers && keys == Keys.None)
        ShowCount = 0;
      Modifiers = keys.Value;

      OnDataContextChanged(EventArgs.Empty);
      if (keys != Keys.None)
      {
        // Setting 3 puts ShowCount at the threshold that UpdateToShowExtra checks, and the tooltip
        // then appears without the delay.
        ShowCount = 3;
        ShowImmediately();
      }
    }
    /// <summary>
    /// Shows the form at once without timers, first hiding the extra rows so the modifier hint list
    /// does not appear while a modifier is held.
    /// </summary>
    private void ShowImmediately()
    {
      if (IsDisposed || IsClosed)
        return;

      if (!Application.Instance.IsActive)
        return;

      if (Contents is not null)
      {
        foreach (ToolTipRow row in Contents.ExtraRowContainer().Rows.OfType<ToolTipRow>())
        {
          row.Visible = false;
          row.Clear();
        }
      }

      if (!HasVisibleContent())
        return;

      Visible = true;
      Topmost = true;
    }
    public bool HasShown { get; private set; }
    /// <summary>
    /// The layout is created and styled only after the first real show, which also sets HasShown so
    /// Show stops calling the base Show.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      HasShown = true;
      InitLayout();
      Topmost = true;
    }
    /// <summary>
    /// Left empty so callers cannot close the shared tooltip; OnClosing also cancels.
    /// </summary>
    public override void Close()
    {

    }
    protected override void OnClosing(CancelEventArgs e)
    {
      e.Cancel = true;
      base.OnClosing(e);
    }
    bool IsClosed { get; set; }
    /// <summary>
    /// Stops both timers and unsubscribes from setting changes if the form is closed despite the
    /// cancel.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
      IsClosed = true;

      ShowTimer.Stop();
      HideTimer.Stop();

      TS.ToolTips.SettingChanged -= UpdateTimer;

      base.OnClosed(e);
    }

    /// <summary>
    /// Rebuilds the main rows for the current node and modifiers. Separators, null, and
    /// non-IToolbarNode values hide the form and start HideTimer. Tooltips are pushed only into
    /// rows that already exist, so extra entries beyond the row count are dropped.
    /// </summary>
    protected override void OnDataContextChanged(EventArgs e)
    {
      base.OnDataContextChanged(e);

      InitLayout();
      if (Contents is null)
        return;

      Topmost = true;

      SuspendLayout();
      var rowContainer = Contents.RowContainer();

      foreach (ToolTipRow row in rowContainer.Rows.OfType<ToolTipRow>())
      {
        row.Visible = false;
        row.Clear();
      }

      var toolbarItem = DataContext as ToolbarItem;
      var nothingToShow = DataContext is null || toolbarItem is { Style: ButtonStyle.Separator };
      if (nothingToShow || DataContext is not IToolbarNode data)
      {
        ResumeLayout();
        Visible = false;
        HideTimer.Start();
        ShowTimer.Stop();
        return;
      }

      List<ToolTipPairing> tooltips = GetToolTipsFromData(data);

      if (tooltips.Count == 0)
      {
        ResumeLayout();
        Visible = false;
        HideTimer.Start();
        ShowTimer.Stop();
        return;
      }

      HideTimer.Stop();
      
      for (var i = 0; i < tooltips.Count; i++)
      {
        if (rowContainer.Rows.ElementAtOrDefault(i) is ToolTipRow row)
          row.PushData(tooltips[i]);
      }

      UpdateToShowExtra();

      Topmost = true;

      ResumeLayout();
    }
    /// <summary>
    /// Splits on spaces, dropping empty entries, so runs of spaces collapse to one. It capitalises
    /// words longer than one character unless they appear in Ignores, matched case-sensitively. For
    /// example, "zoom to the extents" becomes "Zoom to the Extents".
    /// </summary>
    public static string TitleCaseString(string tooltip)
    {
      var words = tooltip.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
      for (var index = 0; index < words.Length; index++)
      {
        var word = words[index];
        if (Ignores.Contains(word))
          continue;
        if (word.Length <= 1)
          continue;

        var firstLetter = char.ToUpper(word[0]);
        var remainingCharacters = word.Substring(1);

        words[index] = $"{firstLetter}{remainingCharacters}";
      }

      return string.Join(" ", words);
    }
    /// <summary>
    /// Hides the divider, extra rows and extra information first, so they stay hidden unless
    /// ShowExtra is on and ShowCount has reached 3. When ShowExtra is off, it returns before
    /// stopping ShowTimer.
    /// </summary>
    void UpdateToShowExtra()
    {
      if (Contents == null)
        return;

      Contents.Divider.Visible = false;
      Contents.  ExtraRowContainer().Visible = false;
      Contents.ExtraInformation.Visible = false;

      if (!TS.ToolTips.ShowExtra)
        return;

      if (ShowCount < 3)
        return;

      if (DataContext is IToolbarNode data)
      {
        Contents.ExtraRowContainer().Visible = true;
        List<ToolTipPairing> shortcuts = GetExtraShortcutsFromData(data);
        var container = Contents.ExtraRowContainer();
        foreach (ToolTipRow row in container.Rows.OfType<ToolTipRow>())
        {
          row.Visible = false;
          row.Clear();
        }

        for (var i = 0; i < shortcuts.Count; i++)
        { 
          // Unlike the main container, the extra container grows on demand, alternating the row
          // icon layout.
          if (container.Rows.Count <= i)
            container.Rows.Add(new ToolTipRow(i % 2 == 0));

          if (container.Rows.ElementAtOrDefault(i) is ToolTipRow row)
            row.PushData(shortcuts[i]);
        }

        var divider = shortcuts.Count > 0;
        // The divider appears only when there are both extra rows and at least one visible main
        // row to separate.
        divider &= Contents.RowContainer().Rows.OfType<ToolTipRow>().Any(r => r.Visible);

        Contents.Divider.Visible = divider;
      }

      if (TryGetExtraInformation(out var extraInfo))
      {
        // Matches the widest main label with a 140 minimum; a widest label of 90 yields a width of
        // 140.
        var midWidth = Contents.RowContainer().Rows.OfType<ToolTipRow>().Max(r => r.Label.Width);
        Contents.ExtraInformation.Width = Math.Max(midWidth, 140);
        Contents.ExtraInformation.Text = extraInfo;
        Contents.ExtraInformation.Visible = true;

        Contents.Divider.Visible = true;
      }

      ShowTimer.Stop();
    }

    private bool TryGetExtraInformation(out string extraInfo)
    {
      object dataContext = DataContext;
      var info = string.Empty;
      extraInfo = info;
      return !string.IsNullOrEmpty(extraInfo);
    }
    /// <summary>
    /// Other node types yield an empty list, which makes OnDataContextChanged hide the form.
    /// </summary>
    private List<ToolTipPairing> GetToolTipsFromData(IToolbarNode dataContext)
    {
      List<ToolTipPairing> tooltips;
      switch (dataContext)
      {
        case ToolbarItem { } item:
          tooltips = GetFromItem(item);
          break;
        case ToolbarMacro { } macro:
          tooltips = GetFromMacro(macro,
                          ShortcutKeySettings.GetShortcuts(), GetAliases());
          break;
        case PseudoElement { } element:
          tooltips = GetFromPseudo(element);
          break;
        default:
          return [];
      }

      return tooltips;
    }
    private List<ToolTipPairing> GetExtraShortcutsFromData(IToolbarNode dataContext)
    {
      List<ToolTipPairing> shortcuts;
      switch (dataContext)
      {
        case ToolbarItem { } item:
          shortcuts = GetExtraFromItem(item);
          break;
        default:
          shortcuts = [];
          break;
      }

      return shortcuts;
    }
    /// <summary>
    /// On an editable toolbar, meaning not the most-recently-used bar and not in a read-only RUI
    /// file, held modifiers replace the command rows with an action label. On Windows these are
    /// Shift for Move, Ctrl+Shift for Edit and Ctrl for Copy; macOS and Linux use Application in
    /// place of Control.
    /// </summary>
    private List<ToolTipPairing> GetFromItem(ToolbarItem item)
    {
      var tooltips = new List<ToolTipPairing>();
      var addCommands = item.Parent.Id != NewToolBar.MostRecentlyUsedId;
      var hasReadOnlyParent = item.TryGetParent<RuiFile>(out var rui) && rui.IsReadOnly;
      if (addCommands && !hasReadOnlyParent)
      {
        string buttonText = Current.OS switch
        {
          OS.OSX or OS.Linux => Modifiers switch
          {
            Keys.Shift => Localization.LocalizeString("Move", 4874),
            Keys.Application | Keys.Shift => Localization.LocalizeString("Edit", 4875),
            Keys.Application => Localization.LocalizeString("Copy", 4876),
            _ => string.Empty
          },
          OS.Windows => Modifiers switch
          {
            Keys.Shift => Localization.LocalizeString("Move", 4877),
            Keys.Control | Keys.Shift => Localization.LocalizeString("Edit", 4878),
            Keys.Control => Localization.LocalizeString("Copy", 4879),
            _ => string.Empty
          },
          _ => string.Empty
        };

        // Shift alone also labels the right-click row as Edit.
        var rightClick = Modifiers == Keys.Shift ? Localization.LocalizeString("Edit", 4880) : string.Empty;

        if (!string.IsNullOrEmpty(buttonText))
        {
          tooltips.Add(new(buttonText, null, Keys.None, Keys.None));
          if (!string.IsNullOrEmpty(rightClick))
            tooltips.Add(new(rightClick, null, Keys.None, Keys.None));
        }
      }
      // With no modifier label, the rows fall back to the left-click and right-click macro
      // tooltips.
      if (tooltips.Count == 0)
      {
        var shortcuts = ShortcutKeySettings.GetShortcuts();
        Dictionary<string, CommandAlias> aliases = GetAliases();
        tooltips.AddRange(GetFromMacro(item.Left, shortcuts, aliases));
        var right = GetFromMacro(item.Right, shortcuts, aliases);
        // An empty left entry keeps the right tooltip on the right-click row.
        if (tooltips.Count == 0 && right.Count > 0) tooltips.Add(new(string.Empty, null, Keys.None, Keys.None));
        tooltips.AddRange(right);
      }

      return tooltips;
    }

    /// <summary>
    /// Keys each alias by its lowercased macro with the macro syntax stripped, matching how
    /// TryGetAlias looks it up. When two aliases share a macro, the later one overwrites the
    /// earlier.
    /// </summary>
    private static Dictionary<string, CommandAlias> GetAliases()
    {
      var dictionary = new Dictionary<string, CommandAlias>();
      var aliasNames = CommandAliasList.GetNames();
      for (var i = 0; i < aliasNames.Length; i++)
      {
        var macro = CommandAliasList.GetMacro(aliasNames[i]).ToLowerInvariant();
        if (string.IsNullOrEmpty(aliasNames[i])) 
          continue;

        var alias = CommandAliasList.FindAlias(aliasNames[i]);
        dictionary[RemoveMacroSyntax(macro)] = alias;
      }

      return dictionary;
    }
    /// <summary>
    /// Only with no modifiers held, lists the modifier combinations that trigger Move, Edit and
    /// Copy. They go in the MouseModifiers slot rather than as keyboard shortcuts.
    /// </summary>
    private List<ToolTipPairing> GetExtraFromItem(ToolbarItem a)
    {
      var tooltips = new List<ToolTipPairing>();
      if (Modifiers == Keys.None)
      {
        tooltips.Add(new(Localization.LocalizeString("Move", 4881),
                         null, Keys.None, Keys.Shift));
        tooltips.Add(new(Localization.LocalizeString("Edit", 4882),
                         null, Keys.None, Keys.Shift));
        tooltips.Add(new(Localization.LocalizeString("Copy", 4883),
                         null, Keys.None, Current.OS == OS.Windows ? Keys.Control : Keys.Application));
      }

      return tooltips;
    }
    /// <summary>
    /// Always produces exactly two rows, left then right, each carrying its element's mouse
    /// buttons.
    /// </summary>
    static List<ToolTipPairing> GetFromPseudo(PseudoElement pseudo)
    {
      var tooltips = new List<ToolTipPairing>
      {
        new(pseudo.Left, null, Keys.None,
            Keys.None, pseudo.LeftButtons, MouseButtons.None),
        new(pseudo.Right, null, Keys.None,
            Keys.None, pseudo.RightButtons, MouseButtons.None)
      };
      return tooltips;
    }
    /// <summary>
    /// A null macro or empty tooltip text adds no row. A single Replace pass halves runs of spaces,
    /// so four spaces become two.
    /// </summary>
    static List<ToolTipPairing> GetFromMacro(
      ToolbarMacro macro,
      KeyboardShortcut[] shortcuts,
      Dictionary<string, CommandAlias> aliases)
    {
      var tooltips = new List<ToolTipPairing>();

      if (macro is null)
        return tooltips;

      var text = macro.GetTooltip();
      text = text.Trim(' ');
      text = text.Replace("  ", " ");
      if (!string.IsNullOrEmpty(text))
      {
        var shortcut = Keys.None;
        var buttons = MouseButtons.None;
        CommandAlias alias = null;

        // A hard-coded mouse shortcut is tried only when no keyboard shortcut matched, and both
        // depend on IncludeShortcut.
        if (TS.ToolTips.IncludeShortcut && !TryGetShortcut(macro, shortcuts, out shortcut))
          TryGetMouseShortcut(macro, out shortcut, out buttons);

        if (TS.ToolTips.IncludeAlias) 
          TryGetAlias(macro, aliases, out alias);

        tooltips.Add(new ToolTipPairing(text, alias, shortcut, Keys.None, MouseButtons.Primary, buttons));
      }

      return tooltips;
    }
    /// <summary>
    /// Read once by the HardCodedShortcuts initializer, so the platform choice is fixed for the
    /// process.
    /// </summary>
    private static Keys Ctrl => HostUtils.RunningOnOSX ? Keys.Application : Keys.Control;

    /// <summary>
    /// Example: script "'_Pan" is stripped to "Pan" and yields Shift with the Alternate button.
    /// </summary>
    public static bool TryGetMouseShortcut(
      ToolbarMacro macro,
      out Keys shortcut,
      out MouseButtons buttons)
    {
      shortcut = Keys.None;
      buttons = MouseButtons.None;
      var rawMacro = RemoveMacroSyntax(macro?.Script ?? string.Empty);
      if (string.IsNullOrEmpty(rawMacro))
        return false;

      if (HardCodedShortcuts.TryGetValue(rawMacro, out (Keys Shortcut, MouseButtons Buttons) command))
      {
        shortcut = command.Shortcut;
        buttons = command.Buttons;
        return true;
      }

      return false;
    }
    private static string RemoveMacroSyntax(string value)
      => Regex.Replace(value, MacroRegex, string.Empty);

    /// <summary>
    /// The first shortcut whose stripped macro matches case-insensitively wins. If it converts to
    /// Keys.None, the method returns false without trying later shortcuts.
    /// </summary>
    public static bool TryGetShortcut(
      ToolbarMacro macro,
      KeyboardShortcut[] shortcuts,
      out Keys shortcut)
    {
      shortcut = Keys.None;
      var rawMacro = RemoveMacroSyntax(macro?.Script ?? string.Empty);
      if (string.IsNullOrEmpty(rawMacro))
        return false;


      if (shortcuts is null || shortcuts.Length == 0)
        return false;

      foreach (KeyboardShortcut keyboardShortcut in shortcuts)
      {
        if (!string.Equals(RemoveMacroSyntax(keyboardShortcut.Macro),
                           rawMacro,
                           StringComparison.InvariantCultureIgnoreCase))
          continue;

        shortcut = keyboardShortcut.Key.EtoKeyFromRhinoCommonKey();
        shortcut |= keyboardShortcut.Modifier.EtoKeyFromRhinoCommonModifier();

        return shortcut != Keys.None;
      }

      return false;
    }

    /// <summary>
    /// Lowercases the stripped script to match the keys built by GetAliases.
    /// </summary>
    private static bool TryGetAlias(
      ToolbarMacro macro,
      Dictionary<string, CommandAlias> aliases,
      out CommandAlias alias)
    {
      alias = null;
      var rawMacro = RemoveMacroSyntax(macro?.Script ?? string.Empty);
      if (string.IsNullOrEmpty(rawMacro))
        return false;

      if (aliases is null || aliases.Count == 0)
        return false;

      return aliases.TryGetValue(rawMacro.ToLowerInvariant(), out alias) && alias is not null;
    }

    /// <summary>
    /// Small words that TitleCaseString leaves lowercase; only exact lowercase matches are skipped.
    /// </summary>
    static string[] Ignores { get; } =
    [
      "or", "the", "if", "of", "as", "in", "and", "a", "to", "by", "on", "from"
    ];

    /// <summary>
    /// Keys are compared ignoring case. Entries with MouseButtons.None are pure key shortcuts with
    /// no mouse button.
    /// </summary>
    static Dictionary<string, (Keys Shortcut, MouseButtons Buttons)> HardCodedShortcuts { get; } =
      new (StringComparer.OrdinalIgnoreCase)
      {
        { "Pan", (Keys.Shift, MouseButtons.Alternate) },
        { "ZoomDynamic", (Ctrl, MouseButtons.Alternate) },
        { "RotateView", (Ctrl | Keys.Shift, MouseButtons.Alternate) },
        { "TiltView", (Keys.Alt | Keys.Shift, MouseButtons.Alternate) },
        { "RotateCamera", (Ctrl | Keys.Alt, MouseButtons.Alternate) },
        { "ZoomLens", (Ctrl | Keys.Shift | Keys.Alt, MouseButtons.Alternate) },
        { "Cancel", (Keys.Escape, MouseButtons.None) },
        { "Repeat", (Keys.Enter, MouseButtons.None) },
        { "Delete", (Keys.Delete, MouseButtons.None) }
      };

    /// <summary>
    /// One row's data: the message, optional alias and keyboard shortcut, the modifier keys shown
    /// with the mouse icon, the button the message applies to (Primary by default), and the button
    /// that goes with the shortcut.
    /// </summary>
    public record struct ToolTipPairing(
      string Message,
      CommandAlias Alias = null,
      Keys Shortcut = Keys.None,
      Keys MouseModifiers = Keys.None,
      MouseButtons Buttons = MouseButtons.Primary,
      MouseButtons ShortcutButtons = MouseButtons.None);
  }
}
