/*
 * Runs a command-line menu for toolbar settings. RunScript shows a top-level option prompt and
 * hands each choice to a handler. The Library branch opens, closes and lists RUI files held in
 * RuiCache.GlobalInstance. The Toolbar branch picks one loaded library by alias, then shows, hides
 * or toggles its toolbars for this document. The SizeAndStyles branch edits the sizes, toggles,
 * delays and display styles kept by the settings base class. Every menu uses the same loop: a
 * handler's Success or Nothing re-prompts the same menu, and any other result ends that menu and
 * is passed up to its caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.OptionsPages
{
  class Toolbars9PageViewModel : SettingsViewModel
  {
    public Toolbars9PageViewModel(RhinoDoc doc)
      : base(doc)
    {
    }

    /// <summary>
    /// Top-level prompt loop. Choosing Library or Collection runs DoLibraryOption, Toolbar runs
    /// DoToolbarOption, and SizeAndStyles runs DoSizeAndStylesOption. Pressing Enter ends with
    /// Nothing, and any other non-option input ends with Cancel. For example, if DoToolbarOption
    /// returns Failure because no library name was entered, this loop stops and returns Failure.
    /// </summary>
    public Commands.Result RunScript()
    {
      Commands.Result rc;
      var gs = new GetOption();
      gs.SetCommandPrompt(Localization.LocalizeString("Choose option", 2579));
      // Lets a bare Enter come back as GetResult.Nothing, which the loop treats as a normal exit
      // rather than a cancel.
      gs.AcceptNothing(true);
      var itemLibrary = gs.AddOption(Localization.LocalizeString("Library", 1561));
      // The extra null and true arguments are passed the same way for Collection, Group, New,
      // Delete and PopUp.
      var itemCollection = gs.AddOption(Localization.LocalizeCommandOptionName("Collection", 2599), null, true);
      var itemGroup = gs.AddOption(Localization.LocalizeCommandOptionName("Group", 2600), null, true);
      var itemToolbar = gs.AddOption(Localization.LocalizeCommandOptionName("Toolbar", 2601));
      var itemSizeAndStyles = gs.AddOption(Localization.LocalizeCommandOptionName("SizeAndStyles", 2053));
      while (true)
      {
        var res = gs.Get();
        if (res == GetResult.Nothing)
        {
          rc = Commands.Result.Nothing;
          break;
        }
        if (res != GetResult.Option)
        {
          rc = Commands.Result.Cancel;
          break;
        }
        var opt = gs.Option();
        if (opt == null)
          return Commands.Result.Failure;
        var option_index = opt.Index;
        // Defaults to Success so that an option with no handler, such as Group, just re-prompts.
        rc = Commands.Result.Success;
        if (option_index == itemLibrary || option_index == itemCollection)
        {
          rc = DoLibraryOption();
        }
        else if (option_index == itemGroup)
        {
        }
        else if (option_index == itemToolbar)
        {
          rc = DoToolbarOption();
        }
        else if (option_index == itemSizeAndStyles)
        {
          rc = DoSizeAndStylesOption();
        }
        // Success and Nothing from a handler both mean "stay in this menu". Only Cancel or Failure
        // leave the loop.
        if (rc == Commands.Result.Success || rc == Commands.Result.Nothing)
          continue;
        break;
      }
      return rc;
    }

    /// <summary>
    /// Edits the size and style settings in one prompt. Each option variable is passed by ref so
    /// the getter can update its CurrentValue. The matching property is then copied from that value
    /// when the option's index comes back. rc is always Success inside the loop, so the prompt
    /// repeats until Enter (Nothing) or a cancel (Cancel).
    /// </summary>
    private Commands.Result DoSizeAndStylesOption()
    {
      var optYes = Localization.LocalizeCommandOptionValue("Yes", 3008);
      var optNo = Localization.LocalizeCommandOptionValue("No", 3011);

      Commands.Result rc;
      var gs = new GetOption();
      gs.SetCommandPrompt(Localization.LocalizeString("Choose sizes and styles option", 1563));
      gs.AcceptNothing(true);
      // Starts at the current ButtonSize, and the getter limits entries to 16 through 64. The tab
      // icon size uses the same bounds.
      var defn = new OptionInteger(ButtonSize, 16, 64);
      var item_iconsize = gs.AddOptionInteger(Localization.LocalizeCommandOptionName("IconSize", 2054), ref defn, Localization.LocalizeString("Enter icon size", 1564));
      var deft = new OptionInteger(TabIconSize, 16, 64);
      var item_tabiconsize = gs.AddOptionInteger(Localization.LocalizeCommandOptionName("TabIconSize", 2055), ref deft, Localization.LocalizeString("Enter tab icon size", 1565));
      // Each toggle uses the localized No/Yes pair as its false/true labels and starts from the
      // current property value.
      var optbs = new OptionToggle(SideBarIsVisible, optNo, optYes);
      var item_sidebarvisible = gs.AddOptionToggle(Localization.LocalizeCommandOptionName("SidebarVisible", 2059), ref optbs);
      var opths = new OptionToggle(HideSingleToolBarTab, optNo, optYes);
      var item_hidesingletooltabbar = gs.AddOptionToggle(Localization.LocalizeCommandOptionName("HideSingleToolbarTab", 2060), ref opths);
      var optlwn = new OptionToggle(LockDockedWindows, optNo, optYes);
      var item_lockdockedwindows = gs.AddOptionToggle(Localization.LocalizeCommandOptionName("LockDockedWindows", 2061), ref optlwn);
      // The cascade delay can be any value from 0 up to int.MaxValue.
      var defint = new OptionInteger(CascadeDelay, 0, int.MaxValue);
      var item_cascadedelay = gs.AddOptionInteger(Localization.LocalizeCommandOptionName("CascadeDelay", 2951), ref defint, Localization.LocalizeString("Enter cascade delay value", 2947));
      var optCascadeAsMenu = new OptionToggle(CascadeAsMenu, optNo, optYes);
      var item_cascadeasmenu = gs.AddOptionToggle(Localization.LocalizeCommandOptionName("CascadeAsMenu", 2733), ref optCascadeAsMenu);
      // The order of this list matters. The selected list index is cast straight to
      // TabDisplayStyle, so ImageOnly, TextOnly and BothImageAndText must line up with enum values
      // 0, 1 and 2.
      var list = new List<LocalizeStringPair> {
        Localization.LocalizeCommandOptionValue("ImageOnly", 2941),
        Localization.LocalizeCommandOptionValue("TextOnly", 2942),
        Localization.LocalizeCommandOptionValue("BothImageAndText", 2943)
      };
      // The three display-style options share one list. Each starts at the index of its current
      // TabDisplayStyle.
      var item_style_floating = gs.AddOptionList(Localization.LocalizeCommandOptionName("Floating", 3004), list, (int)FloatingDisplayStyle);
      var item_style_horizontal = gs.AddOptionList(Localization.LocalizeCommandOptionName("DockedTopBottom", 3005), list, (int)HorizontalDisplayStyle);
      var item_style_vertical = gs.AddOptionList(Localization.LocalizeCommandOptionName("DockedSide", 3006), list, (int)VerticalDisplayStyle);
      // Unlike the other integer options, no bounds are given here. The starting value is only the
      // current MaxMruItems.
      var defintMaxMru = new OptionInteger(MaxMruItems);
      var item_maximumRecentButtons = gs.AddOptionInteger(Localization.LocalizeCommandOptionName("MaximumRecentButtons", 2953), ref defintMaxMru, Localization.LocalizeString("Enter maximum recent buttons value", 2948));
      while (true)
      {
        var res = gs.Get();
        if (res == GetResult.Nothing)
        {
          rc = Commands.Result.Nothing;
          break;
        }
        if (res != GetResult.Option)
        {
          rc = Commands.Result.Cancel;
          break;
        }
        var opt = gs.Option();
        if (opt == null)
        {
          return Commands.Result.Failure;
        }

        rc = Commands.Result.Success;
        var index = opt.Index;
        if (index == item_iconsize)
        {
          ButtonSize = defn.CurrentValue;
        }
        else if (index == item_tabiconsize)
        {
          TabIconSize = deft.CurrentValue;
        }
        else if (index == item_sidebarvisible)
        {
          SideBarIsVisible = optbs.CurrentValue;
        }
        else if (index == item_hidesingletooltabbar)
        {
          HideSingleToolBarTab = opths.CurrentValue;
        }
        else if (index == item_lockdockedwindows)
        {
          LockDockedWindows = optlwn.CurrentValue;
        }
        else if (index == item_cascadedelay)
        {
          CascadeDelay = defint.CurrentValue;
        }
        else if (index == item_cascadeasmenu)
        {
          CascadeAsMenu = optCascadeAsMenu.CurrentValue;
        }
        else if (index == item_style_floating)
        {
          // For list options the new choice is read from the returned option's
          // CurrentListOptionIndex, not from a ref variable.
          FloatingDisplayStyle = (TabDisplayStyle)opt.CurrentListOptionIndex;
        }
        else if (index == item_style_horizontal)
        {
          HorizontalDisplayStyle = (TabDisplayStyle)opt.CurrentListOptionIndex;
        }
        else if (index == item_style_vertical)
        {
          VerticalDisplayStyle = (TabDisplayStyle)opt.CurrentListOptionIndex;
        }
        else if (item_maximumRecentButtons == index)
        {
          MaxMruItems = defintMaxMru.CurrentValue;
        }

        if (rc == Commands.Result.Success || rc == Commands.Result.Nothing)
          continue;
        break;
      }
      return rc;
    }

    /// <summary>
    /// Library submenu with the same loop as RunScript. Open and List return Success or Nothing and
    /// so re-prompt. A Failure from Close, such as when no library name is given, ends this menu
    /// and the top-level menu.
    /// </summary>
    private Commands.Result DoLibraryOption()
    {
      Commands.Result rc;
      var gs = new GetOption();
      gs.SetCommandPrompt(Localization.LocalizeString("Choose library option", 1567));
      gs.AcceptNothing(true);
      var itemOpen = gs.AddOption(Localization.LocalizeCommandOptionName("Open", 2602));
      var itemClose = gs.AddOption(Localization.LocalizeCommandOptionName("Close", 2603));
      var itemCloseAll = gs.AddOption(Localization.LocalizeString("CloseAll", 3268));
      var itemList = gs.AddOption(Localization.LocalizeCommandOptionName("List", 2604));
      while (true)
      {
        var res = gs.Get();
        if (res == GetResult.Nothing)
        {
          rc = Commands.Result.Nothing;
          break;
        }
        if (res != GetResult.Option)
        {
          rc = Commands.Result.Cancel;
          break;
        }
        var opt = gs.Option();
        if (opt == null)
          return Commands.Result.Failure;
        rc = Commands.Result.Success;
        var option_index = opt.Index;
        if (option_index == itemOpen)
        {
          rc = DoLibraryOptionOpen();
        }
        else if (option_index == itemClose)
        {
          rc = DoLibraryOptionClose();
        }
        else if (option_index == itemCloseAll)
        {
          rc = DoLibraryOptionCloseAll();
        }
        else if (option_index == itemList)
        {
          rc = DoLibraryOptionList();
        }
        if (rc == Commands.Result.Success || rc == Commands.Result.Nothing)
          continue;
        break;
      }
      return rc;
    }

    /// <summary>
    /// Gets a RUI path either typed at the prompt or chosen with the Browse file dialog, then loads
    /// it into the global cache. A missing file, an empty path, a cancelled dialog or a file that
    /// fails to deserialize each print a message or do nothing, then return Nothing. That keeps the
    /// library menu open instead of aborting it.
    /// </summary>
    private Commands.Result DoLibraryOptionOpen()
    {
      var gs = new GetString();
      gs.SetCommandPrompt(Localization.LocalizeString("RUI file to open", 2581));
      gs.AcceptNothing(true);
      const string browse = "Browse";
      gs.AddOption(Localization.LocalizeString(browse, 2582));
      string path;
      var res = gs.Get();
      if (res == GetResult.String)
      {
        // Typed paths are trimmed, so a path with surrounding spaces still resolves.
        path = gs.StringResult().Trim();
      }
      else if (res == GetResult.Option)
      {
        // The dialog filters on the .rui extension and opens on that filter. Closing it with
        // anything other than OK returns Nothing.
        var filter = new Eto.Forms.FileFilter(Localization.LocalizeString("RUI", 2583), ".rui");
        var dialog = new Eto.Forms.OpenFileDialog
        {
          Title = Localization.LocalizeString("Open", 2584),
          Filters = { filter },
          CurrentFilter = filter
        };
        if (dialog.ShowDialog(RhinoEtoApp.MainWindow) != Eto.Forms.DialogResult.Ok)
          return Commands.Result.Nothing;
        path = dialog.FileName;
      }
      else if (res == GetResult.Nothing)
      {
        return Commands.Result.Nothing;
      }
      else
      {
        return Commands.Result.Cancel;
      }
      if (string.IsNullOrEmpty(path))
        return Commands.Result.Nothing;
      if (!System.IO.File.Exists(path))
      {
        RhinoApp.WriteLine(Localization.LocalizeString("RUI file \"{0}\" not found.", 2585), path);
        return Commands.Result.Nothing;
      }
      // Deserialization goes through AssembledSerialization. Only an IsSuccess result goes on to
      // the cache.
      if (!AssembledSerialization.TryDeserialize(path, out RuiFile libraryFile).IsSuccess)
      {
        RhinoApp.WriteLine(Localization.LocalizeString("Unable to open RUI file \"{0}\".", 2586), path);
        return Commands.Result.Nothing;
      }

      // The bool from TryAddRuiFile isn't checked, so this returns Success whether or not the file
      // was added.
      RuiCache.GlobalInstance.TryAddRuiFile(libraryFile);
      return Commands.Result.Success;
    }

    /// <summary>
    /// Closes one library picked by alias. The file is removed from the cache first, and only if
    /// removal succeeds is its path passed to OldCodeExtensions.DeleteRuiFile. A library without a
    /// FilePath is reported and left loaded. Failure is returned when no library was picked or
    /// removal failed.
    /// </summary>
    private Commands.Result DoLibraryOptionClose()
    {
      var files = RuiCache.GlobalInstance.Files;
      if (files == null || !files.Any())
      {
        RhinoApp.WriteLine(Localization.LocalizeString("No toolbar libraries loaded.", 1568));
        return Commands.Result.Nothing;
      }

      if (GetToolbarLibrary(out var ruiFile))
      {
        if (string.IsNullOrEmpty(ruiFile.FilePath))
        {
          RhinoApp.WriteLine(Localization.LocalizeString("Unable to close toolbar library \"{0}\".", 1569), ruiFile.Alias);
          return Commands.Result.Nothing;
        }
        if (RuiCache.GlobalInstance.TryRemoveRuiFile(ruiFile, true))
        {
          OldCodeExtensions.DeleteRuiFile(ruiFile.FilePath);
          return Commands.Result.Success;
        }
        RhinoApp.WriteLine(Localization.LocalizeString("Unable to close toolbar library \"{0}\".", 1569), ruiFile.Alias);
      }
      return Commands.Result.Failure;
    }

    /// <summary>
    /// Removes every cached library. A path is passed to DeleteRuiFile only for files that were
    /// removed and have a FilePath.
    /// </summary>
    private Commands.Result DoLibraryOptionCloseAll()
    {
      var files = RuiCache.GlobalInstance.Files;
      if (files == null || !files.Any())
      {
        RhinoApp.WriteLine(Localization.LocalizeString("No toolbar libraries loaded.", 3269));
        return Commands.Result.Nothing;
      }

      // Copies the files to an array first, so that removing entries from the cache doesn't change
      // the sequence being looped over.
      var libFiles = files.ToArray();
      foreach (var libFile in libFiles)
      {
        if (RuiCache.GlobalInstance.TryRemoveRuiFile(libFile, true))
        {
          if (!string.IsNullOrEmpty(libFile.FilePath))
            OldCodeExtensions.DeleteRuiFile(libFile.FilePath);
        }
      }

      return Commands.Result.Success;
    }

    /// <summary>
    /// Asks for a library alias and returns the matching cached file. It first requires the file
    /// with RuiFile.DefaultRuiId to be in the cache and offers its alias as the default answer.
    /// Without that file it returns false at once. An unknown alias prints a message and asks
    /// again. Enter or an empty name returns false and leaves ruiFile in whatever state the last
    /// lookup set.
    /// </summary>
    private static bool GetToolbarLibrary(out RuiFile ruiFile)
    {
      ruiFile = null;
      if (!RuiCache.GlobalInstance.TryGetRuiFile(RuiFile.DefaultRuiId, out ruiFile))
        return false;

      var gs = new GetString();
      gs.SetCommandPrompt(Localization.LocalizeString("Toolbar library name", 1861));
      gs.SetDefaultString(ruiFile.Alias);

      while (true)
      {
        var res = gs.Get();
        if (res == GetResult.Nothing)
          return false;

        // The name is trimmed before lookup, so " Default " and "Default" find the same alias.
        var libraryName = gs.StringResult().Trim();
        if (string.IsNullOrEmpty(libraryName))
          return false;

        if (RuiCache.GlobalInstance.TryGetRuiFileFromAlias(libraryName, out ruiFile))
          break;

        RhinoApp.WriteLine(Localization.LocalizeString("Toolbar library \"{0}\" not found.", 1870), libraryName);
      }

      return true;
    }

    /// <summary>
    /// Asks for a toolbar name within one library. The List option prints every toolbar name and
    /// asks again. An empty name also asks again, and an unknown name prints "not found" and
    /// repeats. Names match without regard to case, and the first toolbar in ruiFile.Toolbars with
    /// that name wins. Enter returns Nothing, and any other non-string input returns Cancel.
    /// </summary>
    private Commands.Result GetToolbar(RuiFile ruiFile, out NewToolBar toolbar)
    {
      toolbar = null;
      var gs = new GetString();
      gs.SetCommandPrompt(Localization.LocalizeString("Toolbar name", 2597));
      gs.AddOption(Localization.LocalizeCommandOptionName("List", 2612));
      gs.AcceptNothing(true);
      while (true)
      {
        var rc = gs.Get();
        if (rc == GetResult.Nothing)
          return Commands.Result.Nothing;
        if (rc != GetResult.String && rc != GetResult.Option)
          return Commands.Result.Cancel;

        if (rc == GetResult.Option)
        {
          foreach (var tbar in ruiFile.Toolbars)
          {
            RhinoApp.WriteLine(tbar.Name.GetText());
          }
          continue;
        }

        var toolbarName = gs.StringResult().Trim();
        if (string.IsNullOrEmpty(toolbarName))
          continue;

        // GetText on the toolbar's Name gives the text compared here and printed by List.
        foreach (var tbar in ruiFile.Toolbars)
        {
          if (string.Equals(tbar.Name.GetText(), toolbarName, StringComparison.OrdinalIgnoreCase))
          {
            toolbar = tbar;
            break;
          }
        }
        if (toolbar != null)
          break;
        RhinoApp.WriteLine(Localization.LocalizeString("Toolbar \"{0}\" not found.", 2598), toolbarName);
      }
      if (toolbar == null)
        return Commands.Result.Nothing;
      return Commands.Result.Success;
    }

    /// <summary>
    /// Prints one line per cached library: "alias: path" when the file has a path, otherwise only
    /// the alias.
    /// </summary>
    private Commands.Result DoLibraryOptionList()
    {
      var files = RuiCache.GlobalInstance.Files;
      if (files == null || !files.Any())
      {
        RhinoApp.WriteLine(Localization.LocalizeString("No toolbar libraries loaded.", 2050));
        return Commands.Result.Nothing;
      }

      foreach (var libFile in files)
      {
        if (!string.IsNullOrEmpty(libFile.FilePath))
          RhinoApp.WriteLine("{0}: {1}", libFile.Alias, libFile.FilePath);
        else
          RhinoApp.WriteLine(libFile.Alias);
      }

      return Commands.Result.Success;
    }

    /// <summary>
    /// Toolbar submenu. It needs at least one loaded library and one chosen by alias; if no alias
    /// is chosen it returns Failure. The chosen library stays fixed for every option in this prompt
    /// loop. Only CloseAll, Show and Toggle have handlers, and the other options just re-prompt.
    /// </summary>
    private Commands.Result DoToolbarOption()
    {
      var files = RuiCache.GlobalInstance.Files;
      if (files == null || !files.Any())
      {
        RhinoApp.WriteLine(Localization.LocalizeString("No toolbar libraries loaded.", 2051));
        return Commands.Result.Nothing;
      }

      var rc = GetToolbarLibrary(out var ruiFile);
      if (!rc)
        return Commands.Result.Failure;

      Commands.Result res;
      var gs = new GetOption();
      gs.SetCommandPrompt(Localization.LocalizeString("Choose toolbar option", 2590));
      gs.AcceptNothing(true);
      var itemCloseAll = gs.AddOption(Localization.LocalizeString("CloseAll", 3270));
      var itemNew = gs.AddOption(Localization.LocalizeCommandOptionName("New", 2605), null, true);
      var itemDelete = gs.AddOption(Localization.LocalizeCommandOptionName("Delete", 2606), null, true);
      var itemShow = gs.AddOption(Localization.LocalizeCommandOptionName("Show", 2607));
      var itemToggle = gs.AddOption(Localization.LocalizeCommandOptionName("Toggle", 2608));
      var itemPopUp = gs.AddOption(Localization.LocalizeCommandOptionName("PopUp", 2609), null, true);
      while (true)
      {
        var optionResult = gs.Get();
        if (optionResult == GetResult.Nothing)
        {
          res = Commands.Result.Nothing;
          break;
        }
        if (optionResult != GetResult.Option)
        {
          res = Commands.Result.Cancel;
          break;
        }
        var opt = gs.Option();
        if (opt == null)
          return Commands.Result.Failure;

        res = Commands.Result.Success;
        var option_index = opt.Index;
        if (option_index == itemCloseAll)
        {
          res = DoToolbarOptionCloseAll(ruiFile);
        }
        else if (option_index == itemNew)
        {
        }
        else if (option_index == itemDelete)
        {
        }
        else if (option_index == itemShow)
        {
          res = DoToolbarOptionShow(ruiFile);
        }
        else if (option_index == itemToggle)
        {
          res = DoToolbarOptionToggle(ruiFile);
        }
        else if (option_index == itemPopUp)
        {
        }
        if (res == Commands.Result.Success || res == Commands.Result.Nothing)
          continue;
        break;
      }

      return res;
    }

    /// <summary>
    /// Hides every group and then every toolbar of the library. Each call is keyed by this
    /// document's RuntimeSerialNumber, so the hiding applies to this document.
    /// </summary>
    private Commands.Result DoToolbarOptionCloseAll(RuiFile ruiFile)
    {
      foreach (var tgroup in ruiFile.Groups)
      {
        OldCodeExtensions.HideToolbarGroup(Document.RuntimeSerialNumber, tgroup);
      }

      foreach (var ttoolbar in ruiFile.Toolbars)
      {
        OldCodeExtensions.HideToolbar(Document.RuntimeSerialNumber, ttoolbar);
      }

      return Commands.Result.Success;
    }

    /// <summary>
    /// Asks whether to show a named toolbar. The default answer follows its current visibility: Yes
    /// if its container is visible, otherwise No. Yes calls Show. Any other chosen option hides the
    /// container. Enter returns Nothing, and a non-success command result from the getter is
    /// returned unchanged.
    /// </summary>
    private Commands.Result DoToolbarOptionShow(RuiFile ruiFile)
    {
      var res = GetToolbar(ruiFile, out var toolbar);
      if (res != Commands.Result.Success)
        return res;

      // Visibility is checked and changed on the container that OldCodeExtensions.ContainerFor
      // returns for this toolbar, not on the toolbar itself.
      var container = OldCodeExtensions.ContainerFor(ruiFile, toolbar);
      var gs = new GetOption();
      var promptText = string.Format(Localization.LocalizeString("Show toolbar \"{0}\"?", 2591), toolbar.Name.GetText());
      gs.SetCommandPrompt(promptText);
      gs.AcceptNothing(true);
      var opt_yes = gs.AddOption(Localization.LocalizeCommandOptionName("Yes", 2610));
      gs.AddOption(Localization.LocalizeCommandOptionName("No", 2611));
      if (OldCodeExtensions.IsVisible(Document.RuntimeSerialNumber, container))
        gs.SetDefaultString(Localization.LocalizeString("Yes", 2592));
      else
        gs.SetDefaultString(Localization.LocalizeString("No", 2593));
      var rc = gs.Get();
      if (rc == GetResult.Nothing)
        return Commands.Result.Nothing;
      if (gs.CommandResult() != Commands.Result.Success)
        return gs.CommandResult();

      var opt = gs.Option();
      if (opt == null)
        return Commands.Result.Failure;

      if (opt.Index == opt_yes)
        Show(ruiFile, container);
      else
        OldCodeExtensions.Hide(Document.RuntimeSerialNumber, container);

      return Commands.Result.Success;
    }

    /// <summary>
    /// Toggles a toolbar's container. It calls Hide first and uses the bool it returns to decide
    /// whether Show must run afterwards.
    /// </summary>
    private Commands.Result DoToolbarOptionToggle(RuiFile ruiFile)
    {
      var res = GetToolbar(ruiFile, out var toolbar);
      if (res != Commands.Result.Success)
        return res;

      var container = OldCodeExtensions.ContainerFor(ruiFile, toolbar);
      var visible = OldCodeExtensions.Hide(Document.RuntimeSerialNumber, container);
      if (!visible)
        Show(ruiFile, container);

      return Commands.Result.Success;
    }

    /// <summary>
    /// Makes a container visible for this document. If it is already visible nothing happens.
    /// Otherwise it is torn off with an empty floating rectangle passed by ref and the final flag
    /// set to false.
    /// </summary>
    private void Show(RuiFile ruiFile, IToolbarNode container)
    {
      if (OldCodeExtensions.IsVisible(Document.RuntimeSerialNumber, container))
        return;

      var floatingLocation = Eto.Drawing.RectangleF.Empty;
      OldCodeExtensions.TearOff(Document.RuntimeSerialNumber, ruiFile, container, ref floatingLocation, false);
    }
  }
}
