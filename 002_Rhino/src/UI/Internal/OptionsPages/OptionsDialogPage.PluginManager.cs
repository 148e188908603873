/*
 * Backs the "Plug-ins" options page and its scripted command-line form. The page image and panel
 * are created on first use and then reused. RunScript loops over command-line options that either
 * load plug-ins or build plain-text reports: commands per plug-in, file types per plug-in, or a
 * list of loaded and unloaded plug-ins. Each report is then sent to the history window, a file,
 * the clipboard or a modal dialog. The report builders resolve the user's input as empty (meaning
 * all plug-ins), a GUID, or a case-insensitive plug-in name. The popup dialog stores its text in
 * shared instance state so that its Copy and Save button handlers can read it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.PlugIns;
using Rhino.Resources;
using Path = System.IO.Path;

namespace Rhino.UI.Internal.OptionsPages
{
  public class PluginManagerPage : OptionsDialogPage
  {
    /// <summary>
    /// Created only when PageControl is first read, so it stays null if the page is never shown;
    /// OnApply relies on that null to skip applying.
    /// </summary>
    PluginManagerPanel m_page_control;
    Image m_page_image;
    /// <summary>
    /// Holds the text last passed to ShowPopupDialog. The Copy and Save click handlers receive no
    /// text, so they read it from here. Each new popup overwrites it.
    /// </summary>
    string m_display_text = string.Empty;

    public PluginManagerPage() : base("Plug-ins")
    {}


    /// <summary>
    /// The ?? cache stores the bitmap only when TryGet returns non-null. A failed lookup is
    /// therefore retried on every access instead of being cached.
    /// </summary>
    public override Image PageImage => m_page_image ?? (m_page_image = Assets.Rhino.SystemDrawing.Bitmaps.TryGet(ResourceIds.MRPlugInSvg, new Size(128, 128)));

    public override string LocalPageTitle
    {
      get
      {
        var lookup_assembly  = typeof(PluginManagerPage).Assembly;
        return Localization.LocalizeString("Plug-ins", lookup_assembly, 1286);
      }
    }

    /// <summary>
    /// The first read builds the panel and later reads return that same instance, so state the user
    /// edits on the page survives until OnApply.
    /// </summary>
    public override object PageControl => m_page_control ?? (m_page_control = new PluginManagerPanel());

    public override void OnHelp()
    {
      RhinoHelp.Show("options/plug-ins.htm");
    }

    public override bool OnApply()
    {
      // If the page was never opened there is no panel and nothing to apply, so the call succeeds.
      return m_page_control == null || m_page_control.OnApply();
    }

    public override Result RunScript(RhinoDoc doc, RunMode mode)
    {
      // Option indexes are 1-based in AddOption order: 1 Load, 2 Commands, 3 FileTypes, 4
      // ShowList. Adding or reordering options shifts the switch cases below.
      var go = new GetOption();
      go.SetCommandPrompt(Localization.LocalizeString("Choose plug-in option",1017));
      go.AcceptNothing(true);
      go.AddOption(Localization.LocalizeCommandOptionName("Load", 2464));
      go.AddOption(Localization.LocalizeCommandOptionName("Commands", 2465));
      go.AddOption(Localization.LocalizeCommandOptionName("FileTypes", 2466));
      go.AddOption(Localization.LocalizeCommandOptionName("ShowList", 2488));
      // The prompt repeats after each action so several options can be run in one session.
      // Pressing Enter ends it with Success; Cancel or any other non-option result ends it with
      // Cancel.
      for (; ; )
      {
        go.Get();
        if (go.Result() == GetResult.Nothing)
          return Result.Success;
        if (go.Result() != GetResult.Option)
          return Result.Cancel;

        switch (go.OptionIndex())
        {
            case 1:
            LoadPlugins();
            break;
            case 2:
            // Commands and FileTypes share one routine; the flag selects the file-type report
            // instead of the command report.
            GeneratePluginInfo(false);
            break;
            case 3:
            GeneratePluginInfo(true);
            break;
            case 4:
            ShowList();
            break;
        }

       
      }
     
    }

    private void ShowPopupDialog(string displayText)
    {
      // Must be set before the dialog is shown, because ShowModal blocks and the button handlers
      // read this field while the dialog is open.
      m_display_text = displayText;
      var textBox = new TextArea()
      {
        ReadOnly = true,
        Text = displayText,
        Wrap = false
      };

      var copyBtn = new Button()
      {
        Text = Localization.LocalizeString("Copy All", 1406)
      };

      var saveBtn = new Button()
      {
        Text = Localization.LocalizeString("Save As...", 1407)
      };

      var closeBtn = new Button()
      {
        Text = Localization.LocalizeString("Close", 1408)
      };

      copyBtn.Click += Btn_copy_Click;
      saveBtn.Click += Btn_save_Click;
      closeBtn.Click += Btn_close_Click;

      Dialog popup = new Dialog
      {
        Title = Localization.LocalizeString("Plug-in Manager", 1409),
        MinimumSize = new Eto.Drawing.Size(500, 500),
        Padding = new Eto.Drawing.Padding(10, 10),
        Resizable = true,
        Content = new TableLayout
        {
          Spacing = new Eto.Drawing.Size(10, 10),
          Rows =
            {
                new TableRow(textBox) {ScaleHeight = true},
                new StackLayout
                {
                    Orientation = Orientation.Horizontal,
                    HorizontalContentAlignment = HorizontalAlignment.Right,
                    Spacing = 5,
                    Items = { null, copyBtn, saveBtn, closeBtn }
                }
            }
        }

      };
      // Blocks until the dialog is closed, either by the Close button or the window frame.
      popup.ShowModal(RhinoEtoApp.MainWindow);
    }

    private static void Btn_close_Click(object sender, EventArgs e)
    {
      var closeBtn = sender as Button;
      // Walks exactly three Parent levels from the button to reach the Dialog built in
      // ShowPopupDialog. If that layout nesting changes, the cast gives null and the button does
      // nothing.
      var dialog = closeBtn?.Parent.Parent.Parent as Dialog;
      dialog?.Close();
    }

    private void Btn_save_Click(object sender, EventArgs e)
    {
      // Saves the text of the popup currently open, taken from m_display_text, not from the text
      // box.
      BrowseSaveToDisk(m_display_text);
    }

    private void Btn_copy_Click(object sender, EventArgs e)
    {
      // Assigning Text on a new Eto Clipboard puts the string on the system clipboard. The object
      // itself is not kept.
      var clipboard = new Clipboard { Text = m_display_text};
    }

    private void ShowList()
    {
      // The report is built before asking for a destination, so the same text goes to whichever
      // target is chosen.
      String display_string = GetGeneralPluginInfo();

      var go = new GetOption();

      go.SetCommandPrompt(Localization.LocalizeString("Text destination",1410));
      go.SetDefaultString(Localization.LocalizeString("HistoryWindow",1411));
      go.AddOption(Localization.LocalizeCommandOptionName("HistoryWindow", 2490));
      go.AddOption(Localization.LocalizeCommandOptionName("File", 2498));
      go.AddOption(Localization.LocalizeCommandOptionName("Clipboard", 2499));
      go.AddOption(Localization.LocalizeCommandOptionName("Dialog", 2500));
      go.AcceptNothing(true);
      go.Get();

      // Only Cancel aborts. Enter leaves OptionIndex at -1, which falls through to the history
      // window below.
      if (go.Result() == GetResult.Cancel)
        return;

      var option_index = go.OptionIndex();

      if (go.OptionIndex() == -1) //Default option
        option_index = 1;

      switch (option_index)
      {
        case 1:
          RhinoApp.WriteLine(display_string);
          break;
        case 2:
          var getstr = new GetString();
          getstr.SetCommandPrompt(Localization.LocalizeString("Save file name",1416));
          getstr.AddOption(Localization.LocalizeCommandOptionName("Browse", 2501));
          getstr.Get();
          // Continues only on a typed file name or the Browse option; Enter or Cancel abandon the
          // save without writing anything.
          if ((getstr.Result() != GetResult.String && getstr.Result() != GetResult.Option))
            return;

          if (getstr.Result() == GetResult.Option)
            BrowseSaveToDisk(display_string);
          else
          {
            // Only the folder part is checked; the file itself is created or overwritten. For
            // example, "C:\out\list.txt" needs "C:\out" to exist. A bare name such as "list.txt"
            // has an empty directory part, which Directory.Exists reports as missing.
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(getstr.StringResult())))
            {
              string directory_name = getstr.StringResult();
              RhinoApp.WriteLine(Localization.LocalizeString("Directory \"" + directory_name + "\" does not exist",1418));
            }
            else
              WritePluginInfoToDisk(display_string, getstr.StringResult());
          }
          break;
        case 3:
          var clipboard = new Clipboard{Text = display_string};
          break;
        case 4:
          ShowPopupDialog(display_string);
          break;

      }
    }

    /// <summary>
    /// Any PlugInType value not listed here, including values added later, is shown as "Unknown".
    /// </summary>
    private string PluginTypeString(PlugInType plugin_type)
    {
      string plugin_type_string;
      switch (plugin_type)
      {
        case PlugInType.Digitizer:
          plugin_type_string = Localization.LocalizeString("Digitizer",1419);
          break;
        case PlugInType.DisplayEngine:
          plugin_type_string = Localization.LocalizeString("Display Engine",1420);
          break;
        case PlugInType.DisplayPipeline:
          plugin_type_string = Localization.LocalizeString("Display Pipeline",1421);
          break;
        case PlugInType.FileExport:
          plugin_type_string = Localization.LocalizeString("File Export",1422);
          break;
        case PlugInType.FileImport:
          plugin_type_string = Localization.LocalizeString("File Import",1423);
          break;
        case PlugInType.Render:
          plugin_type_string = Localization.LocalizeString("Render",1424);
          break;
        case PlugInType.Utility:
          plugin_type_string = Localization.LocalizeString("Utility",1425);
          break;
        default:
          plugin_type_string = Localization.LocalizeString("Unknown",1426);
          break;
      }
      return plugin_type_string;
    }

    /// <summary>
    /// Makes two passes over the same installed-plug-in dictionary, writing loaded plug-ins under
    /// the first heading and unloaded ones under the second. PlugInInfo is fetched again in each
    /// pass.
    /// </summary>
    private string GetGeneralPluginInfo()
    {
      var sb = new StringBuilder();
      sb.AppendLine("--------------------------------------------------------------------------");
      sb.AppendLine(Localization.LocalizeString("Currently loaded plug-ins",1427));
      sb.AppendLine("--------------------------------------------------------------------------");

      // First, list the plug-ins that are currently loaded.
      var plugins = PlugIn.GetInstalledPlugIns();
      foreach (KeyValuePair<Guid, string> p in plugins)
      {
        var info = PlugIn.GetPlugInInfo(p.Key);
        if (info.IsLoaded)
        {
          var plugin_type_string = PluginTypeString(info.PlugInType);

          sb.AppendLine(string.Format(Localization.LocalizeString("Plug-in: {0}",5558), info.Name));
          sb.AppendLine(string.Format(Localization.LocalizeString("Plug-in Type: {0}",5559), plugin_type_string));
          sb.AppendLine(string.Format(Localization.LocalizeString("File: {0}",5560), info.FileName));
          // The organization and address are written as raw values under a tab, with no localized
          // label, unlike the fields below them.
          sb.AppendLine("\t" + info.Organization);
          sb.AppendLine("\t" + info.Address);
          sb.AppendLine("\t" + string.Format(Localization.LocalizeString("Country: {0}",5561), info.Country));
          sb.AppendLine("\t" + string.Format(Localization.LocalizeString("Phone: {0}",5562), info.Phone));
          sb.AppendLine("\t" + string.Format(Localization.LocalizeString("Fax: {0}",5563), info.Fax));
          sb.AppendLine("\t" + string.Format(Localization.LocalizeString("On the web: {0}",5564), info.WebSite));
          sb.AppendLine("\t" + string.Format(Localization.LocalizeString("Email: {0}",5565), info.Email));
        }
      }

      sb.AppendLine("--------------------------------------------------------------------------");
      sb.AppendLine(Localization.LocalizeString("Registered, unloaded plug-ins",1436));
      sb.AppendLine("--------------------------------------------------------------------------");

      // Now list the plug-ins that are not currently loaded.
      foreach (KeyValuePair<Guid, string> p in plugins)
      {
        var info = PlugIn.GetPlugInInfo(p.Key);
        if (!info.IsLoaded)
        {
          var plugin_type_string = PluginTypeString(info.PlugInType);

          sb.AppendLine(string.Format(Localization.LocalizeString("Plug-in: {0}",5566), info.Name));
          sb.AppendLine(string.Format(Localization.LocalizeString("Plug-in Type: {0}",5567), plugin_type_string));
          sb.AppendLine(string.Format(Localization.LocalizeString("File: {0}",5568), info.FileName));
          sb.AppendLine("\t" + info.Organization);
          sb.AppendLine("\t" + info.Address);
          sb.AppendLine("\t" + string.Format(Localization.LocalizeString("Country: {0}",5569), info.Country));
          sb.AppendLine("\t" + string.Format(Localization.LocalizeString("Phone: {0}",5570), info.Phone));
          sb.AppendLine("\t" + string.Format(Localization.LocalizeString("Fax: {0}",5571), info.Fax));
          sb.AppendLine("\t" + string.Format(Localization.LocalizeString("On the web: {0}",5572), info.WebSite));
          sb.AppendLine("\t" + string.Format(Localization.LocalizeString("Email: {0}",5573), info.Email));
        }
      }

      return sb.ToString();
    }

    /// <summary>
    /// First asks for a plug-in name or ID; pressing Enter gives an empty string, which the report
    /// builders treat as all plug-ins. Then it asks where to send the text. For the File, Clipboard
    /// and Dialog destinations, filetypes picks the file-type report over the command report.
    /// </summary>
    private void GeneratePluginInfo(bool filetypes)
    {
      var getstr = new GetString();
      getstr.SetCommandPrompt(Localization.LocalizeString("Plug-in name or ID. Press Enter for all:",1445));
      getstr.AcceptNothing(true);
      // Every destination case returns after one report, so the loop only ends otherwise through
      // the Cancel checks.
      for (; ; )
      {
        getstr.Get();

        var go = new GetOption();

        go.SetCommandPrompt(Localization.LocalizeString("Text destination",1446));

        go.SetDefaultString(Localization.LocalizeString("HistoryWindow",1447));
        go.AddOption(Localization.LocalizeCommandOptionName("HistoryWindow", 2502));
        go.AddOption(Localization.LocalizeCommandOptionName("File", 2503));
        go.AddOption(Localization.LocalizeCommandOptionName("Clipboard", 2504));
        go.AddOption(Localization.LocalizeCommandOptionName("Dialog", 2505));
        go.AcceptNothing(true);
        go.Get();

        if (go.Result() == GetResult.Cancel)
          break;

        // OptionIndex follows AddOption order, 1 HistoryWindow to 4 Dialog, and -1 is mapped to
        // HistoryWindow just below.
        var option_index = go.OptionIndex();

        if (go.OptionIndex() == -1) //Default option
          option_index = 1;

        switch (option_index)
        {
          case 1:
            // This case always prints the command report from GetPluginInfoAsString, whatever
            // filetypes says.
            RhinoApp.WriteLine(GetPluginInfoAsString(getstr.StringResult()));
            return;
          case 2:
            var getstr2 = new GetString();
            getstr2.SetCommandPrompt(Localization.LocalizeString("Save file name",1452));
            getstr2.AddOption(Localization.LocalizeCommandOptionName("Browse", 2506));
            getstr2.Get();
            if ((getstr2.Result() != GetResult.String && getstr2.Result() != GetResult.Option))
              return;

            if (getstr2.Result() == GetResult.Option)
            {
              // The report is built only after the destination is known, from the name or ID
              // captured by the first prompt.
              BrowseSaveToDisk(!filetypes ? GetPluginInfoAsString(getstr.StringResult()) : GetPluginInfoFileTypesAsString(getstr.StringResult()));
            }
            else
            {
              // Same folder-only existence check as in ShowList: the path must name a file inside
              // a folder that already exists.
              if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(getstr2.StringResult())))
              {
                var directoryName = getstr2.StringResult();
                RhinoApp.WriteLine(Localization.LocalizeString("Directory \"" + directoryName + "\" does not exist", 1454));
              }
              else
                WritePluginInfoToDisk(!filetypes ? GetPluginInfoAsString(getstr.StringResult()) : GetPluginInfoFileTypesAsString(getstr.StringResult()), getstr2.StringResult());
            }
            return;
          case 3:
            if (!filetypes)
            {
              var clipboard = new Clipboard {Text = GetPluginInfoAsString(getstr.StringResult())};
            }
            else
            {
              var clipboard = new Clipboard {Text = GetPluginInfoFileTypesAsString(getstr.StringResult())};
            }

            return;
          case 4:
            ShowPopupDialog(!filetypes ? GetPluginInfoAsString(getstr.StringResult()) : GetPluginInfoFileTypesAsString(getstr.StringResult()));
            return;
      }
        if (getstr.Result() == GetResult.Cancel)
          break;
      }
      
    }

    /// <summary>
    /// Offers a single .txt filter. If the user cancels the save dialog, it returns without writing
    /// or printing anything.
    /// </summary>
    private void BrowseSaveToDisk(string displayText)
    {
      var browse_dialog = new SaveFileDialog();
      browse_dialog.Filters.Add(new FileFilter(Localization.LocalizeString("Text files (*.txt)",1455),Localization.LocalizeString(".txt",1456)));
      browse_dialog.Title = Localization.LocalizeString("Save Text File",1457);
      if (browse_dialog.ShowDialog(RhinoEtoApp.MainWindow) != DialogResult.Ok)
        return;

      WritePluginInfoToDisk(displayText,browse_dialog.FileName);
    }

    /// <summary>
    /// Resolves the input in three steps: empty means every installed plug-in, a parseable GUID
    /// must match an installed ID, and anything else is compared case-insensitively with installed
    /// names. An unmatched GUID or name returns an empty string, so callers print, copy or save
    /// empty text.
    /// </summary>
    private string GetPluginInfoFileTypesAsString(string userinput)
    {
      var pluginIds = new List<Guid>();
      var display_string = string.Empty;
      var plugins = PlugIn.GetInstalledPlugIns();

      //If the user's input is empty, return all plug-ins
      if (string.IsNullOrEmpty(userinput))
      {
        foreach (KeyValuePair<Guid, string> p in plugins)
        {
          pluginIds.Add(p.Key);
        }
        display_string = CreatePluginInfoFileTypesStrings(pluginIds);
      }
      else
      {
        Guid pluginGuid;

        // First user input could be a GUID, in which case we use the C# parse
        // method to handle this case first.
        var guid_passed = Guid.TryParse(userinput, out pluginGuid);
        if (guid_passed)
        {
          var passed_guid = plugins.FirstOrDefault(c => c.Key == pluginGuid);
          // FirstOrDefault on the dictionary returns a default pair whose key is Guid.Empty when
          // no ID matches. That key is used here as the "not installed" signal.
          if (passed_guid.Key == Guid.Empty)
          {
            return display_string;
          }
          pluginIds.Add(passed_guid.Key);
          display_string = CreatePluginInfoFileTypesStrings(pluginIds);
        }
        else
        {
          //The user's input could be a plugin name (case-insensitive), if it is then
          //collect the plugin.
          var pluginnames = PlugIn.GetInstalledPlugInNames().ToList();
          // Case-insensitive, so input "myplugin" finds an installed name "MyPlugin"; the first
          // match in list order wins.
          var passed_plugin_index = pluginnames.FindIndex(c => c.Equals(userinput, StringComparison.OrdinalIgnoreCase));
          if (passed_plugin_index == -1)
          {
            return display_string;

          }
          // Maps the matched name back to its ID by exact comparison against the dictionary
          // values. If several plug-ins share that name, the first pair in dictionary order is
          // used.
          var passed_plugin = plugins.FirstOrDefault(c => c.Value == pluginnames[passed_plugin_index]);
          pluginIds.Add(passed_plugin.Key);
          display_string = CreatePluginInfoFileTypesStrings(pluginIds);
        }
      }
      return display_string;
    }

    /// <summary>
    /// Uses the same empty, GUID and name resolution as GetPluginInfoFileTypesAsString, but
    /// produces the command report instead.
    /// </summary>
    private static string GetPluginInfoAsString(string userinput)
    {
      var pluginIds = new List<Guid>();
      var display_string = string.Empty;
      var plugins = PlugIn.GetInstalledPlugIns();
      if (string.IsNullOrEmpty(userinput))
      {
        // Empty input selects every installed ID, whether loaded or not.
        pluginIds.AddRange(plugins.Select(p => p.Key));
        display_string = CreatePluginInfoStrings(pluginIds);
      }
      else
      {
        Guid pluginGuid;

        // First user input could be a GUID, in which case we use the C# parse
        // method to handle this case first.
        var guid_passed = Guid.TryParse(userinput, out pluginGuid);
        if (guid_passed)
        {
          var passed_guid = plugins.FirstOrDefault(c => c.Key == pluginGuid);
          if (passed_guid.Key == Guid.Empty)
          {
            return display_string;
          }
          pluginIds.Add(passed_guid.Key);
          display_string = CreatePluginInfoStrings(pluginIds);
        }
        else
        {
          //The user's input could be a plugin name (case-insensitive), if it is then
          //collect the plugin.
          var pluginnames = PlugIn.GetInstalledPlugInNames().ToList();
          var passed_plugin_index = pluginnames.FindIndex(c => c.Equals(userinput, StringComparison.OrdinalIgnoreCase));
          if (passed_plugin_index == -1)
          {
            return display_string;

          }
          var passed_plugin = plugins.FirstOrDefault(c => c.Value == pluginnames[passed_plugin_index]);
          pluginIds.Add(passed_plugin.Key);
          display_string = CreatePluginInfoStrings(pluginIds);
        }
      }
      return display_string;
    }

    /// <summary>
    /// Writes a header, then for each ID its name, file and loaded flag, which string.Format
    /// renders as True or False. After that it writes one of three outcomes: not an import/export
    /// plug-in, no file types, or each file-type description indented by two tabs.
    /// </summary>
    private static string CreatePluginInfoFileTypesStrings(IEnumerable<Guid> pluginIds)
    {
      var sb = new StringBuilder();
      sb.AppendLine("--------------------------------------------------------------------------");
      sb.AppendLine(Localization.LocalizeString("Plug-in file type list",1458));
      sb.AppendLine("--------------------------------------------------------------------------");
      foreach (Guid g in pluginIds)
      {
        PlugInInfo info = PlugIn.GetPlugInInfo(g);
        sb.AppendLine(string.Format(Localization.LocalizeString("Plug-in name: {0}",5574), info.Name));
        sb.AppendLine(string.Format(Localization.LocalizeString("File: {0}",5575), info.FileName));
        sb.AppendLine(string.Format(Localization.LocalizeString("Loaded: {0}",5576), info.IsLoaded));
        // Plug-ins of other types are reported as such even if they declare file types, so their
        // descriptions are never listed.
        if (info.PlugInType != PlugInType.FileImport && info.PlugInType != PlugInType.FileExport)
        {
          sb.AppendLine(Localization.LocalizeString("Plug-in is not a file import/export plug-in",1462));
        }
        else if (!info.FileTypeDescriptions.Any())
        {
          sb.AppendLine(Localization.LocalizeString("No file types defined",1463));
        }
        else
        {
          sb.AppendLine(Localization.LocalizeString("\tExtensions:",1464));
          foreach (string s in info.FileTypeDescriptions)
          {
            sb.AppendLine("\t\t" + s);
          }
        }
      }

      return sb.ToString();
    }

    /// <summary>
    /// Same header-and-fields layout as the file-type report, followed by each command name on its
    /// own tab-indented line. A plug-in with no commands gets only its three field lines.
    /// </summary>
    private static string CreatePluginInfoStrings(IEnumerable<Guid> pluginIds)
    {
      var sb = new StringBuilder();
      sb.AppendLine("--------------------------------------------------------------------------");
      sb.AppendLine(Localization.LocalizeString("Plug-in command list",1465));
      sb.AppendLine("--------------------------------------------------------------------------");
      foreach (Guid g in pluginIds)
      {
        PlugInInfo info = PlugIn.GetPlugInInfo(g);
        sb.AppendLine(string.Format(Localization.LocalizeString("Plug-in name: {0}",5577), info.Name));
        sb.AppendLine(string.Format(Localization.LocalizeString("File: {0}",5578), info.FileName));
        sb.AppendLine(string.Format(Localization.LocalizeString("Loaded: {0}",5579), info.IsLoaded));
        foreach (string s in info.CommandNames)
        {
          sb.AppendLine("\t" + s);
        }
      }

      return sb.ToString();
    }

    private static void WritePluginInfoToDisk(string plugininfo, string filename)
    {
      try
      {
        // File.CreateText creates the file or truncates an existing one and writes UTF-8 text. The
        // using block closes it even if Write throws.
        using (var info_out = System.IO.File.CreateText(filename))
        {
          info_out.Write(plugininfo);
        }
      }
      catch (Exception e)
      {
        // Any I/O failure, such as a denied path or an invalid name, is reported on the command
        // line and swallowed, so callers carry on as if the write had finished.
        RhinoApp.WriteLine(e.Message);
      }
    }

    /// <summary>
    /// Repeats the name-or-ID prompt after each load attempt so several plug-ins can be loaded in
    /// turn. Enter or Cancel on the first prompt ends it. Under the FileName option, an empty
    /// second prompt or a cancelled browse dialog ends the whole loop, not just that step.
    /// </summary>
    private void LoadPlugins()
    {
      var gs = new GetString();
      gs.SetCommandPrompt(Localization.LocalizeString("Plug-in name or ID",1469));
      gs.AddOption(Localization.LocalizeCommandOptionName("FileName", 2507));
      for (; ; )
      {
        gs.Get();
        // GetString here does not accept nothing, so only a typed string or the FileName option
        // continue.
        if (gs.Result() != GetResult.String && gs.Result() != GetResult.Option)
          break;

        if (gs.Result() == GetResult.String)
          LoadPluginByName(gs.StringResult());

        if (gs.Result() == GetResult.Option)
        {
          // User picked FileName option
          var gs2 = new GetString();
          gs2.SetCommandPrompt(Localization.LocalizeString("Plug-in file name",1471));
          gs2.AddOption(Localization.LocalizeCommandOptionName("Browse", 2508));
          gs2.Get();

          if (gs2.Result() != GetResult.Option && gs2.Result() != GetResult.String)
            break;

          if (gs2.Result() == GetResult.String)
            LoadPluginByPath(gs2.StringResult());

          if (gs2.Result() == GetResult.Option)
          {
            var file_path = BrowseForPlugin();
            if (file_path == null)
              break;
            LoadPluginByPath(file_path);
          }
        }
      }
    }

    /// <summary>
    /// An empty path returns silently. A missing file prints the path followed by the "not found"
    /// text. A failed load prints a generic error. The ID returned by LoadPlugIn is not used.
    /// </summary>
    private static void LoadPluginByPath(string path)
    {
      // Both messages are looked up before the checks that use them, so the lookup runs even when
      // the path is empty.
      var file_not_found = Localization.LocalizeString("not found, unable to open", 1473);

      //Empty path, return without doing anything
      if (path == string.Empty)
        return;

      var error_loading = Localization.LocalizeString("Error loading plug-in", 1474);
      //File doesn't exist
      if (!System.IO.File.Exists(path)) {
        RhinoApp.WriteLine(path + " " + file_not_found);
        return;
      }

      //Path exists, load the plugin
      var id = Guid.Empty;
      var result = PlugIn.LoadPlugIn(path, out id);
      if (result != LoadPlugInResult.Success)
        RhinoApp.WriteLine(error_loading);
    }

    /// <summary>
    /// Matches the input only against installed plug-in names, using exact, case-sensitive string
    /// equality. This differs from the case-insensitive lookup used by the report commands.
    /// </summary>
    private static void LoadPluginByName(string name)
    {
      //User's input was empty
      if (name == string.Empty)
        return;

      var error_loading = Localization.LocalizeString("Error loading plug-in", 1475);
      var plugins = PlugIn.GetInstalledPlugIns();
      // The dictionary is searched by value, so a typed GUID that is not also a name is rejected
      // with this message.
      if (!plugins.ContainsValue(name))
      {
        RhinoApp.WriteLine(Localization.LocalizeString("Invalid plug-in or ID", 1476));
        return;
      }

      var id = plugins.FirstOrDefault(x => x.Value == name).Key;
      var plugin = PlugIn.GetPlugInInfo(id);

      // An already-loaded plug-in is a silent no-op; no message is printed.
      if (plugin.IsLoaded) return;

      bool isLoadProtected;
      // The plug-in's load-protection flag is read here and passed unchanged to LoadPlugIn.
      plugin.IsLoadProtected(out isLoadProtected);
      if (!PlugIn.LoadPlugIn(id, isLoadProtected, true))
        RhinoApp.WriteLine(error_loading);
    }

    /// <summary>
    /// Returns null, not an empty string, when the dialog is cancelled or returns no name;
    /// LoadPlugins tests for null to stop its loop.
    /// </summary>
    private static string BrowseForPlugin()
    {
      var file_name = RhinoGet.GetFileName(GetFileNameMode.LoadPlugIn, string.Empty, Localization.LocalizeString("Load Plug-in", 1375),RhinoEtoApp.MainWindow);
      if (!string.IsNullOrEmpty(file_name))
        return file_name;

      return null;
    }
  }
}
