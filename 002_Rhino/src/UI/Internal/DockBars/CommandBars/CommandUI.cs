/*
 * Connects the native host's command line requests to the Eto command dock bars. Register runs
 * only when the Eto command UI is enabled. It installs named host callbacks that find a document's
 * command dock bar and forward focus, text, key, prompt, history and presentation-style requests
 * to it. It also creates the history, side bar and separate search dock bars and subscribes to
 * prompt, command-end and prompt location and style events. Get turns a document's command prompt
 * dock bar content into an ICommandDockBar, unwrapping an ICommandDockBarHost when the content is
 * one.
 */
using System;
using System.Text.RegularExpressions;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
  internal static class CommandUI
  {
    /// <summary>
    /// Set true only when all three dock bars are created; if any Create returns false, a later
    /// Register call runs the whole registration again.
    /// </summary>
    private static bool _registered;

    internal static ICommandDockBar Get(uint runtimeSerialNumber)
    {
      // Returns null when the command prompt dock bar does not exist or its content for this
      // serial number is not a ManagedDockBarControl.
      var dockBar = TabPanelDockBars.FromDockBarId(PanelIds.CommandPrompt);
      var control = dockBar?.Content(runtimeSerialNumber) as ManagedDockBarControl;
      if (control is null)
        return null;
      // A host is checked first, so its inner command dock bar wins over the control itself.
      if (control.Control is ICommandDockBarHost host)
        return host.CommandDockBar;
      return control.Control as ICommandDockBar;
    }

    internal static void Register()
    {
      if (!CommandPanels.UseEtoCommandUI)
        return;
      if (_registered) return;
      // Each dock bar callback leaves Handled unset when the document has no command dock bar, so
      // the host can tell the request went nowhere.
      HostUtils.RegisterNamedCallback("Rhino.UI.Internal.DockBars.CommandLine.Focus", (s, a) =>
      {
        var manager = Get(a.DocumentRuntimeSerialNumber());
        if (manager != null)
        {
          // A missing activating flag is treated as false.
          if (!a.TryGetBool("activating", out bool activating)) activating = false;
          a.Handled(manager.SetFocus(activating));
        }
      });

      HostUtils.RegisterNamedCallback("Rhino.UI.Internal.DockBars.CommandLine.Append", (s, a) =>
      {
        if (!a.TryGetString("text", out var text))
        {
          return;
        }
        var manager = Get(a.DocumentRuntimeSerialNumber());
        if (manager != null)
        {
          // A lone escape character is not appended but is still reported as handled.
          if (text != "\x1b")
            manager.Append(text);
          a.Handled(true);
        }
      });
      HostUtils.RegisterNamedCallback("Rhino.UI.Internal.DockBars.CommandLine.GetInputHandle", (s, a) =>
      {
        var manager = Get(a.DocumentRuntimeSerialNumber());
        if (manager != null)
        {
          var handle = manager.PrepareForKeyInput();
          a.SetWindowHandle("handle", handle);
          a.Handled(true);
        }
      });
      HostUtils.RegisterNamedCallback("Rhino.UI.Internal.DockBars.CommandLine.EditKey", (s, a) =>
      {
        var manager = Get(a.DocumentRuntimeSerialNumber());
        if (manager != null)
        {
          // A missing key argument returns without marking the request handled.
          if (!a.TryGetInt("key", out var n)) return;
          var editKey = (CommandLineEditKey)n;
          a.Handled(manager.EditKey(editKey));
        }
      });

      HostUtils.RegisterNamedCallback("Rhino.UI.Internal.DockBars.CommandLine.GetPrompt", (s, a) =>
      {
        var manager = Get(a.DocumentRuntimeSerialNumber());
        if (manager != null)
        {
          a.Set("text", manager.GetPrompt());
          a.Handled(true);
        }
      });

      HostUtils.RegisterNamedCallback("Rhino.UI.Internal.DockBars.CommandLine.GetHistoryText", (s, a) =>
        {
          var cmdHistory = DialogPanels.CommandHistoryViewModel.Get(a.DocumentRuntimeSerialNumber());
          if (cmdHistory == null) return;
          var text = cmdHistory.CommandText;
          if (HostUtils.RunningOnWindows)
          {
            // CRLF is collapsed first so it becomes a single CR; for example "a\r\nb\n" becomes
            // "a\nb\n" and then "a\rb\r".
            text = text.Replace("\r\n", "\n").Replace('\n', '\r');
          }
          a.Set("text", text);

          a.Handled(true);
        });
      HostUtils.RegisterNamedCallback("Rhino.UI.Internal.DockBars.CommandLine.ClearHistoryText", (s, a) =>
            {
              var cmdHistory = DialogPanels.CommandHistoryViewModel.Get(a.DocumentRuntimeSerialNumber());
              if (cmdHistory == null) return;
              cmdHistory.Clear();

              a.Handled(true);
            });

      HostUtils.RegisterNamedCallback("Rhino.UI.Internal.DockBars.CommandLine.SetPresentationStyle", (s, a) =>
      {
        if (!a.TryGetInt("mode", out var mode))
          return;
        // The integer is cast straight to the enum, so the host must send a valid
        // CommandPromptLocation value.
        CommandPanels.PromptLocation = (CommandPromptLocation)mode;

        a.Handled(true);
      });
      HostUtils.RegisterNamedCallback("Rhino.UI.Internal.DockBars.CommandLine.GetPresentationStyle", (s, a) =>
      {
        var location = CommandPanels.PromptLocation;
        // Uses the same integer mapping that SetPresentationStyle reads.
        a.Set("mode", (int)location);

        a.Handled(true);
      });

      // Starts hidden and docked at the top, with options enabled.
      _registered = TabPanelDockBars.Create(CommandHistoryDockBar.DockBarId, "Command History", Localization.LocalizeString("Command History", 2515), new TabPanelDockBarPlacement
      {
        Visible = false,
        DockLocation = ControlBarDockLocation.Top,
        DockedPlacement = new DockSitePlacement(0, 0),
        MostRecentDockLocation = ControlBarDockLocation.Top,
        FloatSize = new Eto.Drawing.Size(100, 200),
        DockBandSize = new Eto.Drawing.Size(30, 56),
        DockBandItemSize = new Eto.Drawing.Size(60, 80)
      }, manager => new CommandHistoryDockBar(manager), isSideBar: false, hasOptions: true);

      // The &= means a single failed Create leaves _registered false.
      _registered &= TabPanelDockBars.Create(CommandSideDockBar.DockBarId, "Side Bar", Localization.LocalizeString("Side Bar", 4413), new TabPanelDockBarPlacement
      {
        Visible = false,
        DockLocation = ControlBarDockLocation.Left,
        MostRecentDockLocation = ControlBarDockLocation.Left,
        FloatSize = new Eto.Drawing.Size(100, 200),
        DockBandSize = new Eto.Drawing.Size(30, 40),
        DockBandItemSize = new Eto.Drawing.Size(60, 60)
      }, manager => new CommandSideDockBar(manager), isSideBar: false, hasOptions: false);

      _registered &= TabPanelDockBars.Create(typeof(CommandSeparateDockBar).GUID, "Command Search", Localization.LocalizeString("Command Search", 4414), new TabPanelDockBarPlacement
      {
        Visible = false,
        DockLocation = ControlBarDockLocation.Floating,
        FloatSize = new Eto.Drawing.Size(400, 60),
        DockBandSize = new Eto.Drawing.Size(100, 60),
        DockBandItemSize = new Eto.Drawing.Size(100, 60)
      }, manager => new CommandSeparateDockBar(manager), isSideBar: false, hasOptions: false);

      // These subscriptions are made on every Register call that gets this far.
      RhinoApp.CommandPromptChanged += RhinoApp_CommandPromptChanged;
      Commands.Command.EndCommand += Command_EndCommand;
      CommandPanels.PromptLocationChanged += CommandPanels_PromptLocationChanged;
      CommandPanels.PromptStyleChanged += CommandPanels_PromptStyleChanged;
    }

    private static void CommandPanels_PromptStyleChanged(object sender, EventArgs e)
    {
      // Deferred so focus moves after the current event finishes.
      Application.Instance.AsyncInvoke(RhinoApp.SetFocusToMainWindow);
    }

    private static void CommandPanels_PromptLocationChanged(object sender, EventArgs e)
    {
      var mode = CommandPanels.PromptLocation;
      var doc = RhinoDoc.ActiveDoc;
      if (doc is null)
        return;

      var state = TabPanelDockBars.FromDockBarId(PanelIds.CommandPrompt)?.State(doc.RuntimeSerialNumber);
      // The show is skipped only when the prompt is at the top, its dock bar state exists and it
      // was last floating; every other case makes sure the prompt bar is visible.
      if (mode != CommandPromptLocation.Top || state is null || state.Placement?.MostRecentDockLocation != ControlBarDockLocation.Floating)
      {
        // show the dockbar in case the customer has changed the preference and the command prompt is currently hidden

        TabPanelDockBars.Show(doc.RuntimeSerialNumber, PanelIds.CommandPrompt);
        TabPanelDockBars.RecalculateRhinoLayout(doc.RuntimeSerialNumber);
      }

      Application.Instance.AsyncInvoke(RhinoApp.SetFocusToMainWindow);
    }

    private static void Command_EndCommand(object sender, Commands.CommandEventArgs e)
    {
      var mgr = Get(e.DocumentRuntimeSerialNumber);
      if (mgr == null)
        return;
      mgr.EndCommand();
    }

    private static void RhinoApp_CommandPromptChanged(object sender, CommandPromptChangedEventArgs e)
    {
      // Uses the active document rather than one from the event, and does nothing when no document
      // is open.
      var docId = RhinoDoc.ActiveDoc?.RuntimeSerialNumber;
      if (docId == null) return;
      var commandLine = Get(docId.Value);
      if (commandLine == null)
        return;
      var info = new CommandInfo(e.Prompt, e.PromptDefault, e.Options);
      // Built directly on the UI thread; otherwise it is queued there, with the captured info.
      if (Application.Instance.IsUIThread)
        commandLine?.BuildUI(info);
      else
        Application.Instance.AsyncInvoke(() => commandLine?.BuildUI(info));
    }

    internal static string GetNiceName(string name)
    {
      // Inserts a space before each match that is not at the start: SubD and CPlane as whole
      // words, sizes like 2x3, digit runs, lone capitals and capitals followed by lowercase or
      // digits, allowing & marks between letters. Example: "ExtrudeCrv" matches "Cr" and becomes
      // "Extrude Crv", and "ToSubD" becomes "To SubD".
      return Regex.Replace(name, @"(?!^)(?<!^&)(?:&?S&?u&?b&?D|&?C&?P&?l&?a&?n&?e|(?:\d+(?:x\d+)|(?<![A-Z&\(])&?[A-Z](?!\p{L})|&?[A-Z](?:[a-z]|\d+)|\d+))", " $0", RegexOptions.Compiled);
    }

    /// <summary>
    /// Reads the stored flags on each access.
    /// </summary>
    internal static CommandUIFeatures Features => FeatureSettings.Value;
    /// <summary>
    /// Stored under Options.CommandUI.Features, with SimpleControls as the default.
    /// </summary>
    internal static readonly FlagsEnumSetting<CommandUIFeatures> FeatureSettings =
      new FlagsEnumSetting<CommandUIFeatures>(
        PersistentSettings.RhinoAppSettings,
        @"Options.CommandUI.Features",
        CommandUIFeatures.SimpleControls);
  }
}
