/*
 * Hosts a help browser panel made of a command search box with an autocomplete popup, a Dynamic
 * Help check box and a web view, with back, forward and home buttons above them. Typing runs
 * FindCommand to filter the popup. Picking an entry, from the list or with the Down key, resolves
 * that command's help address and loads it in the web view. CommandHelpUrl builds every address
 * the panel loads: on Windows it prefers an installed local help file, and otherwise it uses a web
 * help address. While the panel is shown, HookEvents subscribes to command starts and setting
 * changes so the page can follow the running command and the help language. Hiding, closing or
 * disposing the panel unhooks these events and saves the check box state.
 */
using Command = Rhino.Commands.Command;
using HostUtils = Rhino.Runtime.HostUtils;
using System;
using System.Runtime.InteropServices;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.PlugIns;
using Rhino.Resources;
using Rhino.UI.Forms.Internal;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// CommandHelpPanel is an embedded panel that shows html file.
  /// </summary>
  [Guid("0F8FB4F9-C213-4A6E-8E79-0BECE02DF82A")]
  public class CommandHelpPanel : Panel, IPanel, IHelp
  {
    #region private vars

    /// <summary>
    /// Search field whose TextChanged drives live filtering; the panel sets its text only through
    /// SetTextBoxText, so its own writes do not start a search.
    /// </summary>
    private SearchBox m_textBox;
    private AutoCompletePopUp m_popup;
    private CheckBox m_checkBox;
    private WebView m_webView;
    private Controls.TopRowButtonLayout m_buttons;
    private Controls.ImageButton m_go_back;
    private Controls.ImageButton m_go_forward;
    private Controls.ImageButton m_home;
    /// <summary>
    /// One-shot delay for hiding the autocomplete popup after the search box loses focus; Hide
    /// stops it, so it ticks once per start.
    /// </summary>
    private UITimer timer;

    #endregion

    public static Guid Id
    {
      // Reads the GuidAttribute declared on the class, so the panel id is that GUID.
      get { return typeof(CommandHelpPanel).GUID; }
    }

    public static void Register()
    {
      Core.Register(typeof(CommandHelpPanel), Localization.LocalizeString("Help", 836), ResourceIds.HelpCommandContextHelpSvg, PanelType.System);
    }

    /// <summary>
    /// Event unhooking, which also saves the check box setting, runs only on explicit disposal. The
    /// web view is released and nulled in both cases, so later handlers that test m_webView for
    /// null return early.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        UnHookEvents();
      }
      m_webView?.Dispose();
      m_webView = null;
      base.Dispose(disposing);
    }
    public SearchBox TextBox
    {
      get { return m_textBox; }
    }

    public CommandHelpPanel()
    {
      // Eto timer intervals are in seconds, so the popup hides about one second after the timer
      // starts.
      timer = new UITimer(Hide)
      {
        Interval = 1
      };

      CreateButtons();
      m_textBox = new SearchBox
      {
        AutoSelectMode = AutoSelectMode.Always,
        PlaceholderText = Localization.LocalizeString("Command search", 2028)
      };
      m_textBox.TextChanged += OnTextChanged;
      m_textBox.KeyDown += TextBoxKeyDown;
      m_textBox.LostFocus += ListBoxLostFocus;

      m_popup = new AutoCompletePopUp(this);
      m_popup.List.SelectedIndexChanged += ListBoxSelectedIndexChanged;
      
      m_checkBox = new CheckBox { Text = Localization.LocalizeString("Dynamic Help (update when command runs)", 3436) };

      // url starts empty because CommandHelpUrl falls back to the web address only when the local
      // lookup leaves it empty; helpIsLocal records which of the two was used.
      string url = "";
      bool helpIsLocal;
      CommandHelpUrl("Information/Welcome_to_Rhinoceros.htm", ref url, true, out helpIsLocal);
      m_webView = new WebView { Url = new Uri(url) };
      // Back and forward availability changes with every navigation, so it is refreshed after each
      // page load.
      m_webView.DocumentLoaded += (sender, e) => UpdateButtons();

      var failedToLoad = new TableLayout
      {
        Rows =
        {
          new Label { Text = Localization.LocalizeString("Internet access is disabled and offline help is not installed.", 2929)},
          null
        }
      };

      // When internet access is off and no local welcome page was found, the message label takes
      // the web view's place; the view is still created and navigated but is not shown.
      Content = new Controls.RhinoPanelTableLayout
      {
        Rows = { m_buttons, m_textBox, m_checkBox, RhinoApp.IsInternetAccessAllowed || helpIsLocal ? m_webView : failedToLoad },
      };
      // Instance points to the most recently constructed panel.
      Instance = this;
    }

    void CreateButtons()
    {
      var layout = new Controls.TopRowButtonLayout { ItemPadding = new Padding(0) };

      //Back
      m_go_back = new Controls.ImageButton(ResourceIds.BackSvg, ResourceIds.BackGraySvg, Localization.LocalizeString("Back", 476));
      m_go_back.Click += (a, b) =>
        {
          // Clearing the search text through SetTextBoxText keeps the change from reopening the
          // autocomplete popup during history navigation.
          SetTextBoxText(null);
          m_webView.GoBack();
        };
      layout.Items.Add(m_go_back);

      //Forward
      m_go_forward = new Controls.ImageButton(ResourceIds.ForwardSvg, ResourceIds.ForwardGraySvg, Localization.LocalizeString("Forward", 840));
      m_go_forward.Click += (a, b) =>
        {
          SetTextBoxText(null);
          m_webView.GoForward();
        };
      layout.Items.Add(m_go_forward);

      // Home page button
      m_home = new Controls.ImageButton(ResourceIds.HomeSvg, Localization.LocalizeString("Home", 873));
      m_home.Click += (a, b) =>
      {
        SetTextBoxText(null);
        // DefaultUri rebuilds the welcome page address on each call, so it reflects the current
        // help language and whatever local help is installed.
        m_webView.Url = DefaultUri;
      };
      layout.Items.Add(m_home);
      m_buttons = layout;
    }

    private Uri DefaultUri
    {
      get
      {
        string url = null;
        // url starts null; CommandHelpUrl treats null like empty, so it tries local help first and
        // then the web address.
        CommandHelpUrl("Information/Welcome_to_Rhinoceros.htm", ref url, true, out _);
        return new Uri(url);
      }
    }

    /// <summary>
    /// Runs from DocumentLoaded and returns early once Dispose has nulled the web view.
    /// </summary>
    private void UpdateButtons()
    {
      // Enable or disable Back button?
      if (null == m_webView)
        return;

      m_go_back.Enabled = m_webView.CanGoBack;
      m_go_forward.Enabled = m_webView.CanGoForward;
    }

    /// <summary>
    /// Gets the only instance of the CommandHelp panel class.
    /// </summary>
    public static CommandHelpPanel Instance { get; private set; }

    void TextBoxKeyDown(object sender, KeyEventArgs e)
    {
      // Escape closes the popup. Down, when there are entries, selects the first one, which raises
      // SelectedIndexChanged and so opens that command's help at once.
      if (e.KeyData == Keys.Escape)
      {
        Hide(sender, EventArgs.Empty);
        e.Handled = true;
      }
      if (e.KeyData == Keys.Down && m_popup.List.Items.Count > 0)
      {
        m_popup.List.SelectedIndex = 0;
        e.Handled = true;
      }

    }
    void ListBoxGotFocus(object sender, EventArgs e)
    {
      timer.Stop();
    }
    /// <summary>
    /// Serves both as the Escape action and as the timer's tick handler; stopping the timer first
    /// keeps it from ticking again.
    /// </summary>
    void Hide(object sender, EventArgs e)
    {
      timer.Stop();
      m_popup.Visible = false;
    }


    /// <summary>
    /// Hooked to the search box LostFocus. It does not hide the popup at once but starts the timer,
    /// so the hide happens one tick later; a timer that is already running is not restarted.
    /// </summary>
    void ListBoxLostFocus(object sender, EventArgs e)
    {
      if (!timer.Started)
        timer.Start();
    }

    /// <summary>
    /// Maps a Windows language identifier to the locale code sent with web help requests. Any
    /// identifier not listed, such as 0, falls back to en-us. Some identifiers share a code; for
    /// example, 1044 and 2068 both give no-no.
    /// </summary>
    public string GetLanguageString(int language_id)
    {
      string rc = "en-us";
#pragma warning disable CA1308 // Normalize strings to uppercase
      switch (language_id)
      {
        case 1078: rc = "af"; break;
        case 1052: rc = "sq"; break;
        case 5121: rc = "ar-dz"; break;
        case 15361: rc = "ar-bh"; break;
        case 3073: rc = "ar-eg"; break;
        case 2049: rc = "ar-iq"; break;
        case 11265: rc = "ar-jo"; break;
        case 13313: rc = "ar-kw"; break;
        case 12289: rc = "ar-lb"; break;
        case 4097: rc = "ar-ly"; break;
        case 6145: rc = "ar-ma"; break;
        case 8193: rc = "ar-om"; break;
        case 16385: rc = "ar-qa"; break;
        case 1025: rc = "ar-sa"; break;
        case 10241: rc = "ar-sy"; break;
        case 7169: rc = "ar-tn"; break;
        case 14337: rc = "ar-ae"; break;
        case 9217: rc = "ar-ye"; break;
        case 1067: rc = "hy"; break;
        case 2092: rc = "az-az"; break;
        case 1068: rc = "az-az"; break;
        case 1069: rc = "eu"; break;
        case 1059: rc = "be"; break;
        case 1026: rc = "bg"; break;
        case 1027: rc = "ca"; break;
        case 2052: rc = "zh-cn"; break;
        case 3076: rc = "zh-hk"; break;
        case 5124: rc = "zh-mo"; break;
        case 4100: rc = "zh-sg"; break;
        case 1028: rc = "zh-tw"; break;
        case 1050: rc = "hr"; break;
        case 1029: rc = "cs"; break;
        case 1030: rc = "da"; break;
        case 2067: rc = "nl-be"; break;
        case 1043: rc = "nl-nl"; break;
        case 3081: rc = "en-au"; break;
        case 10249: rc = "en-bz"; break;
        case 4105: rc = "en-ca"; break;
        case 9225: rc = "en-cb"; break;
        case 6153: rc = "en-ie"; break;
        case 8201: rc = "en-jm"; break;
        case 5129: rc = "en-nz"; break;
        case 13321: rc = "en-ph"; break;
        case 7177: rc = "en-za"; break;
        case 11273: rc = "en-tt"; break;
        case 2057: rc = "en-gb"; break;
        case 1033: rc = "en-us"; break;
        case 1061: rc = "et"; break;
        case 1071: rc = "mk"; break;
        case 1080: rc = "fo"; break;
        case 1065: rc = "fa"; break;
        case 1035: rc = "fi"; break;
        case 2060: rc = "fr-be"; break;
        case 3084: rc = "fr-ca"; break;
        case 1036: rc = "fr-fr"; break;
        case 5132: rc = "fr-lu"; break;
        case 4108: rc = "fr-ch"; break;
        case 2108: rc = "gd-ie"; break;
        case 1084: rc = "gd"; break;
        case 3079: rc = "de-at"; break;
        case 1031: rc = "de-de"; break;
        case 5127: rc = "de-li"; break;
        case 4103: rc = "de-lu"; break;
        case 2055: rc = "de-ch"; break;
        case 1032: rc = "el"; break;
        case 1037: rc = "he"; break;
        case 1081: rc = "hi"; break;
        case 1038: rc = "hu"; break;
        case 1039: rc = "is"; break;
        case 1057: rc = "id"; break;
        case 1040: rc = "it-it"; break;
        case 2064: rc = "it-ch"; break;
        case 1041: rc = "ja-jp"; break;
        case 1042: rc = "ko-kr"; break;
        case 1062: rc = "lv"; break;
        case 1063: rc = "lt"; break;
        case 1086: rc = "ms-my"; break;
        case 2110: rc = "ms-bn"; break;
        case 1082: rc = "mt"; break;
        case 1102: rc = "mr"; break;
        case 1044: rc = "no-no"; break;
        case 2068: rc = "no-no"; break; // nn-nn
        case 1045: rc = "pl"; break;
        case 1046: rc = "pt-br"; break;
        case 2070: rc = "pt-pt"; break;
        case 1047: rc = "rm"; break;
        case 2072: rc = "ro-mo"; break;
        case 1048: rc = "ro"; break;
        case 2073: rc = "ru-mo"; break;
        case 1049: rc = "ru"; break;
        case 1103: rc = "sa"; break;
        case 3098: rc = "sr-sp"; break;
        case 2074: rc = "sr-sp"; break;
        case 1074: rc = "tn"; break;
        case 1051: rc = "sk"; break;
        case 1060: rc = "sl"; break;
        case 1070: rc = "sb"; break;
        case 11274: rc = "es-ar"; break;
        case 16394: rc = "es-bo"; break;
        case 13322: rc = "es-cl"; break;
        case 9226: rc = "es-co"; break;
        case 5130: rc = "es-cr"; break;
        case 7178: rc = "es-do"; break;
        case 12298: rc = "es-ec"; break;
        case 17418: rc = "es-sv"; break;
        case 4106: rc = "es-gt"; break;
        case 18442: rc = "es-hn"; break;
        case 2058: rc = "es-mx"; break;
        case 19466: rc = "es-ni"; break;
        case 6154: rc = "es-pa"; break;
        case 15370: rc = "es-py"; break;
        case 10250: rc = "es-pe"; break;
        case 20490: rc = "es-pr"; break;
        case 1034: rc = "es-es"; break;
        case 3082: rc = "es-es"; break;
        case 14346: rc = "es-uy"; break;
        case 8202: rc = "es-ve"; break;
        case 1072: rc = "sx"; break;
        case 1089: rc = "sw"; break;
        case 2077: rc = "sv-fi"; break;
        case 1053: rc = "sv-se"; break;
        case 1097: rc = "ta"; break;
        case 1092: rc = "tt"; break;
        case 1054: rc = "th"; break;
        case 1073: rc = "ts"; break;
        case 1055: rc = "tr"; break;
        case 1058: rc = "uk"; break;
        case 1056: rc = "ur"; break;
        case 2115: rc = "uz-uz"; break;
        case 1091: rc = "uz-uz"; break;
        case 1066: rc = "vi"; break;
        case 1076: rc = "xh"; break;
        case 1085: rc = "yi"; break;
        case 1077: rc = "zu"; break;
      }
#pragma warning restore CA1308 // Normalize strings to uppercase
      return rc;
    }

    string LocalProfileCurrentLanguageFolder
    {
      get
      {
        // The native call fills the string wrapper with the current-language folder of the local
        // profile, and the wrapper is disposed after its text is read.
        using (Rhino.Runtime.InteropWrappers.StringWrapper folder = new Rhino.Runtime.InteropWrappers.StringWrapper())
        {
          UnsafeNativeMethods.CRhinoFileUtilities_GetRhinoLocalProfileCurrentLanguageFolder(folder.ConstPointer);
          return folder.ToString();
        }
      }
    }

    string ProgDataCurrentLanguageFolder
    {
      get
      {
        // Same pattern as the profile folder, for the ProgramData current-language folder.
        using (Rhino.Runtime.InteropWrappers.StringWrapper folder = new Rhino.Runtime.InteropWrappers.StringWrapper())
        {
          UnsafeNativeMethods.CRhinoFileUtilities_GetRhinoProgDataCurrentLanguageFolder(folder.ConstPointer);
          return folder.ToString();
        }
      }
    }

    void LocalHelpUrl(string path, ref string url, bool forContextHelp)
    {
      if (string.IsNullOrEmpty(path))
        return;
      if (Rhino.Runtime.HostUtils.RunningOnWindows)
      {
        url = string.Empty;
        // User files are stored in the local profile folder (after being copied there by the installer)
        // Help files are stored in the local machine folder
        // If the help file is in either folder, we'll use that local file.
        // If it is not in either folder, try the web help
        string profileFolder = this.LocalProfileCurrentLanguageFolder; // In .system profile folder
        string machineFolder = this.ProgDataCurrentLanguageFolder;     // In programdata
        // With neither folder known, url stays empty, so CommandHelpUrl falls back to web help.
        if (string.IsNullOrEmpty(profileFolder) && string.IsNullOrEmpty(machineFolder))
          return;

        // The FileInfo checks need backslashes. The converted path is also what follows the folder
        // part in the resulting URL.
        path = path.Replace('/', '\\');
        if (forContextHelp)
        {
          if (new System.IO.FileInfo(machineFolder + "\\Help\\" + path).Exists)
            url = "file://" + machineFolder + "/Help/" + path;
          else if (new System.IO.FileInfo(profileFolder + "\\Help\\" + path).Exists)
            url = "file://" + profileFolder + "/Help/" + path;
        }
        else
        {
          // Otherwise, an installed index.htm in the machine folder is opened with the page as its
          // fragment (index.htm#path). Only when that index is missing is the page file itself
          // looked up in the profile folder.
          if (new System.IO.FileInfo(machineFolder + "\\Help\\index.htm").Exists)
            url = "file://" + machineFolder + "/Help/index.htm#" + path;
          else if (new System.IO.FileInfo(profileFolder + "\\Help\\" + path).Exists)
            url = "file://" + profileFolder + "/Help/" + path;
        }

        // Lowercases the whole address, folder part included; when neither file was found, url
        // stays empty.
        url = url.ToLowerInvariant();
      }
    }

    /// <summary>
    /// Builds the online help address from the help language setting, the major version, the
    /// platform, the installation type and the page path, then lowercases it.
    /// </summary>
    void WebHelpUrl(string path, ref string url, bool forContextHelp)
    {
      var strlang = GetLanguageString(ApplicationSettings.AppearanceSettings.EffectiveHelpLanguageIdentifier);
      var strbookmark = "";
      // A '#' splits off a bookmark; for example, commands/line.htm#options gives path
      // commands/line.htm and bookmark options. A '#' at index 0 is not split, because pos must be
      // positive.
      int pos = path.IndexOf('#');
      if (0 < pos)
      {
        strbookmark = path.Substring(pos + 1);
        path = path.Substring(0, pos);
      }

      var embeddedBrowser = "0";
      var platform = "win";
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
        platform = "mac";

      // embedded_browser is 1 for context help, and every caller in this class asks for context
      // help.
      if (forContextHelp)
        embeddedBrowser = "1";

      var type = (int)RhinoApp.InstallationType;

      url = string.Format($"https://www.help.example/go/help/rhino/{RhinoApp.Version.Major}?locale={strlang}&path={path}&bookmark={strbookmark}&embedded_browser={embeddedBrowser}&platform={platform}&type={type}");
      url = url.ToLowerInvariant();
    }

    /// <summary>
    /// Local help is used when LocalHelpUrl produces a non-empty url; otherwise the web address is
    /// used and helpIsLocal becomes false. Every caller here passes an empty or null url, so off
    /// Windows the result is always the web address.
    /// </summary>
    public void CommandHelpUrl(string path, ref string url, bool forContextHelp, out bool helpIsLocal)
    {
      helpIsLocal = true;
      LocalHelpUrl(path, ref url, forContextHelp);
      if (string.IsNullOrEmpty(url))
      {
        WebHelpUrl(path, ref url, forContextHelp);
        helpIsLocal = false;
      }
    }


    /// <summary>
    /// Hides the popup when the mouse is released outside the rectangle spanned by the popup's
    /// screen position and size; a release inside leaves the popup open.
    /// </summary>
    void ListBoxSelectedMouseUp(object sender, MouseEventArgs e)
    {
      var mouseLocation = e.Location;
      var topleft = m_popup.PointToScreen(m_popup.Location);
      var bottomright = new PointF(topleft.X + m_popup.Size.Width, topleft.Y + m_popup.Size.Height);
      if (topleft.X <= mouseLocation.X &&
          bottomright.X >= mouseLocation.X &&
          topleft.Y <= mouseLocation.Y &&
          bottomright.Y >= mouseLocation.Y)
        return;
      m_popup.Visible = false;
    }

    /// <summary>
    /// Set only while SetTextBoxText runs, so OnTextChanged ignores text that the panel writes
    /// itself.
    /// </summary>
    bool _disableOnTextChanged;
    void SetTextBoxText(string s)
    {
      _disableOnTextChanged = true;
      m_textBox.Text = s;
      _disableOnTextChanged = false;
    }

    void ListBoxSelectedIndexChanged(object sender, EventArgs e)
    {
      // A cleared selection reports index -1 and is ignored. After a successful lookup, the chosen
      // name goes into the search box without starting a new search.
      if (m_popup.List.SelectedIndex >= 0)
      {
        var commandName = m_popup.List.Items[m_popup.List.SelectedIndex].Text;
        if (FindCommand(commandName, true))
        {
          SetTextBoxText(commandName);
        }
      }
    }

    /// <summary>
    /// With bClicked false, it only refreshes the popup from the typed text and reports whether
    /// anything matched. With bClicked true, a failed match shows the popup and returns false. A
    /// match hides the popup, resolves the command id, and loads the help address from the
    /// command's registration if there is one, or else commands/ plus the English name plus .htm
    /// through CommandHelpUrl. It returns false when the name has no command id or no English name.
    /// </summary>
    public bool FindCommand(string commandname, bool bClicked)
    {
      if (!bClicked) // searching while typing
      {
        bool found = m_popup.FindMatch(commandname);
        m_popup.Display();
        return found;
      }

      // b click is pressed

      bool find_sucess = m_popup.FindMatch(commandname);

      if (!find_sucess)
      {
        m_popup.Display();
        return false;
      }

      m_popup.Visible = false;

      var id = Command.LookupCommandId(commandname, false);
      if (Guid.Empty != id)
      {
        // Check plug-in params for help URL.
        var url = Command.GetCommandContextHelpUrl(id);
        if (!String.IsNullOrEmpty(url))
        {
          m_webView.Url = new Uri(url);
          return true;
        }

        // Construct URL for command help.
        var englishName = Command.LookupCommandName(id, true);
        if (!String.IsNullOrEmpty(englishName))
        {
          // Example: English name Line gives commands/Line.htm, which CommandHelpUrl later
          // lowercases.
          var urlPath = "commands/" + englishName + ".htm";
          // url is null or empty here, having failed the check above, so the local lookup starts
          // clean.
          CommandHelpUrl(urlPath, ref url, true, out _);

          m_webView.Url = new Uri(url);
          return true;
        }
      }
      return false;
    }

    void OnTextChanged(object sender, EventArgs e)
    {
      // Live search on every keystroke, skipped while the panel sets the text itself.
      if (!_disableOnTextChanged)
        FindCommand(m_textBox.Text, false);      
    }

    /// <summary>
    /// Hidden commands, script runner commands and any command whose English name contains Proxy (a
    /// case-sensitive test) leave the help page unchanged.
    /// </summary>
    private static bool IsCommandHelpEligible(CommandEventArgs e)
    {
      var flags = Command.GetCommandStyle(e.CommandId);
      if (flags.HasFlag(Rhino.Commands.Style.Hidden) || flags.HasFlag(Rhino.Commands.Style.ScriptRunnerCommand))
      {
        return false;
      }

      // Do not load help for profiler proxy command
      if (e.CommandEnglishName.Contains("Proxy"))
      {
        return false;
      }

      return true;
    }
    void OnBeginCommand(object sender, CommandEventArgs e)
    {
      if (null == m_webView)
        return;

      if (!IsCommandHelpEligible(e))
        return;
      if (null != m_checkBox)
      {
        // Dynamic help acts only when the box is ticked and InCommand reports exactly 1. It then
        // writes the command's local name into the search box and loads the command's own help URL
        // if one is set, or else the commands page built from its English name.
        if (m_checkBox.Checked == true && 1 == RhinoApp.InCommand())
        {
          SetTextBoxText(e.CommandLocalName);

          if (e.CommandHelpURL != null)
            m_webView.Url = new Uri(e.CommandHelpURL);
          else
          {
            var urlPath = "commands/" + e.CommandEnglishName + ".htm";
            var url = "";
            CommandHelpUrl(urlPath, ref url, true, out _);
            m_webView.Url = new Uri(url);
          }
        }
      }
    }

    /// <summary>
    /// Runs on every application setting change, but acts only when the effective help language
    /// differs from the value recorded at hook time or at the last change.
    /// </summary>
    void OnAppSettingsChanged(object sender, System.EventArgs e)
    {
      if (null == m_webView)
        return;
      int lcid = ApplicationSettings.AppearanceSettings.EffectiveHelpLanguageIdentifier;
      if (lcid == _help_language_identifier)
        return;
      _help_language_identifier = lcid;
      string helpPath = null;
      try
      {
        // Only web help addresses carry the page in a path= query parameter. A local file address
        // has no query, because its page is in the path or the fragment, so it yields no helpPath
        // and the view returns to the home page.
        Uri uri = m_webView.Url;
        if (null != uri && !string.IsNullOrEmpty(uri.Query))
        {
          var parts = uri.Query.TrimStart(new char[] { '?' }).Split(new char[] { '&' });
          foreach (var part in parts)
          {
            if (part.StartsWith("path=", StringComparison.OrdinalIgnoreCase))
            {
              // Example: a query of locale=en-us&path=commands/line.htm&bookmark= gives helpPath
              // commands/line.htm, which is then rebuilt for the new language.
              string path = Uri.UnescapeDataString(part.Substring("path=".Length));
              if (string.IsNullOrEmpty(path))
                break;
              helpPath = path;
              break;
            }
          }
        }
      }
      catch (UriFormatException)
      {
        helpPath = null;
      }
      // If there is no current help page shown, go to the new home page
      if (string.IsNullOrEmpty(helpPath))
      {
        m_webView.Url = DefaultUri;
        return;
      }
      // Display the current help page in the new language
      string newUrl = "";
      CommandHelpUrl(helpPath, ref newUrl, true, out _);
      if (!string.IsNullOrEmpty(newUrl))
      {
        m_webView.Url = new Uri(newUrl);
      }
    }

    internal void HookEvents()
    {
      // When internet access is not allowed, neither dynamic help nor language following is set
      // up, and the saved check box state is not loaded.
      if (!RhinoApp.IsInternetAccessAllowed)
        return;
      // Keeps repeated PanelShown calls from subscribing the handlers twice.
      if (_eventsHooked)
        return;
      Command.BeginCommand += OnBeginCommand;
      // Records the language now in effect as the baseline that OnAppSettingsChanged compares
      // against.
      _help_language_identifier = ApplicationSettings.AppearanceSettings.EffectiveHelpLanguageIdentifier;
      RhinoApp.AppSettingsChanged += OnAppSettingsChanged;

      // read in saved settings of this checkbox
      m_checkBox.Checked = ApplicationSettings.GeneralSettings.AutoUpdateCommandHelp;
      _eventsHooked = true;
    }

    internal void UnHookEvents()
    {
      // Returns at once unless HookEvents subscribed, so the check box state is saved only after
      // it has been loaded.
      if (!_eventsHooked)
        return;
      Command.BeginCommand -= OnBeginCommand;
      RhinoApp.AppSettingsChanged -= OnAppSettingsChanged;
      // save setting of this checkbox
      ApplicationSettings.GeneralSettings.AutoUpdateCommandHelp = m_checkBox.Checked.GetValueOrDefault();
      m_popup.Visible = false;
      _eventsHooked = false;
    }

    bool _eventsHooked;
    int _help_language_identifier;

    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
    {
      HookEvents();
    }

    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
    {
      UnHookEvents();
    }

    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument)
    {
      // On a document close the events stay hooked here; OnCloseDocument also unhooks them.
      if (!onCloseDocument)
        UnHookEvents();
    }

    public void OnCloseDocument(object sender, DocumentEventArgs args)
    {
      UnHookEvents();
    }

    public string HelpUrl
    {
      // Home page path relative to the help root, lowercase like the addresses that CommandHelpUrl
      // builds.
      get { return "information/welcome_to_rhinoceros.htm"; }
    }
  }
}
