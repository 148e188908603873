/*
 * Backs the toolbar options page and a matching command-line flow. The constructor fills a
 * collection with one ToolbarSet per linked toolbar file controller. The selected set's file id is
 * stored in app settings, and RestoreSavedSettings later reads it back. Selection drives
 * everything else: the entry list, the per-toolbar edit panel and whether each file or edit
 * Command is enabled. Those Commands change the controllers and then call RebuildToolbars, which
 * recreates every set and reselects one. RunScript instead walks nested GetOption loops, which
 * share DefaultLibraryId as the library the next prompt offers. The size and style properties read
 * and write TabPanelSettings directly.
 */
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Input;
using Rhino.Input.Custom;
using static Rhino.PersistentSettings;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.Internal.TabPanels.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Command = Eto.Forms.Command;

namespace Rhino.UI.Internal.OptionsPages
{
  /// <summary>
  /// Property change notifications are raised by name as plain strings, so each string passed to
  /// RaisePropertyChanged must match the bound property name exactly.
  /// </summary>
  internal class Toolbars8PageViewModel : ViewModel
  {
    #region fields

    /// <summary>
    /// Settings key for the FileId of the selected toolbar set. The SelectedToolbarSet setter
    /// writes it and RestoreSavedSettings reads it.
    /// </summary>
    const string SettingSelectedToolbarSet = "Options.Toolbars.SelectedToolbarSet";
    /// <summary>
    /// Library offered as the default in the command-line library prompt; it starts as the built-in
    /// library. Open, a successful name lookup and Close all update it, and the command-line
    /// CloseAll leaves it open.
    /// </summary>
    Guid DefaultLibraryId { get; set; } = RuiDefaultRui.Id;

    /// <summary>
    /// Replaced with a new collection on every RebuildToolbars call, so list views must re-read
    /// Toolbars after a "Toolbars" change notification.
    /// </summary>
    DataStoreCollection<IListItem> _toolbars;
    /// <summary>
    /// Typed as ToolbarSet even though the public property is IListItem; the setter turns any other
    /// IListItem into null here.
    /// </summary>
    ToolbarSet _selectedToolbarSet;
    /// <summary>
    /// Holds only the ToolbarListControl.Entry objects from the last selection handed to
    /// SelectedToolbarEntries; null means nothing is selected.
    /// </summary>
    List<ToolbarListControl.Entry> _selectedToolbarEntries;
    Control _parentControl;
    /// <summary>
    /// Replaced each time CurrentEditControl builds an edit section, so it always belongs to the
    /// panel built most recently.
    /// </summary>
    ToolbarControlEditStates _editStates;

    #endregion // fields

    /// <summary>
    /// Document must be set before RebuildToolbars, because each ToolbarSet receives it. The
    /// rebuild passes notify false, so no change events fire during construction. The parent
    /// control is assigned afterwards, so ParentWindow returns null until the constructor finishes.
    /// </summary>
    public Toolbars8PageViewModel(RhinoDoc doc, Control parentControl)
    {
      Document = doc;
      RebuildToolbars(null, false);
      _parentControl = parentControl;
    }

    /// <summary>
    /// An empty stored Guid or a missing collection leaves the selection that RebuildToolbars
    /// chose. A match is assigned through the property setter, so the id is written back and the
    /// selection notifications fire; the first matching set wins.
    /// </summary>
    public void RestoreSavedSettings()
    {
      Guid selectedGuid = RhinoAppSettings.GetGuid(SettingSelectedToolbarSet, Guid.Empty);
      if (!selectedGuid.IsEmpty() && null != _toolbars)
      {
        foreach (IListItem listItem in _toolbars)
        {
          if (listItem is ToolbarSet toolbarSet)
          {
            ToolBarFileController fileController = toolbarSet.ToolbarFileController();
            if (fileController != null && fileController.FileId == selectedGuid)
            {
              SelectedToolbarSet = toolbarSet;
              break;
            }
          }
        }
      }
    }

    #region shown internally

    public RhinoDoc Document { get; private set;}

    #endregion

    #region options page implementation

    /// <summary>
    /// Null when the view model was built without a parent control. Callers such as ShowModal then
    /// receive a null owner.
    /// </summary>
    public Eto.Forms.Window ParentWindow()
    {
      return _parentControl?.ParentWindow;
    }

    /// <summary>
    /// Every setter in this class writes to its settings store as the value changes, so applying
    /// has nothing left to commit and simply reports success.
    /// </summary>
    public bool OnApply()
    {
      return true;
    }

    public void OnCancel()
    {
    }

    /// <summary>
    /// Top-level command-line loop. The Library and Collection options lead to the same library
    /// prompt. Each handler's result decides whether to prompt again: Success or Nothing repeats,
    /// while Cancel or Failure ends the command with that value. Options with no branch, such as
    /// Group, leave rc at Success, so the prompt simply appears again.
    /// </summary>
    public Rhino.Commands.Result RunScript(RhinoDoc doc, RunMode mode)
    {
      GetOption go = new GetOption();
      go.SetCommandPrompt(Localization.LocalizeString("Choose option", 2579));
      go.AcceptNothing(true);
      int iLibraryOption = go.AddOption(Localization.LocalizeString("Library", 1561));
      int iCollectionOption = go.AddOption(Localization.LocalizeCommandOptionName("Collection", 2599), addToLocalizationTable: true);// keep for backward compatibility
      int iGroupOption = go.AddOption(Localization.LocalizeCommandOptionName("Group", 2600), addToLocalizationTable: true);// keep for backward compatibility
      int iToolbarOption = go.AddOption(Localization.LocalizeCommandOptionName("Toolbar", 2601));
      int iSizeAndStylesOption = go.AddOption(Localization.LocalizeCommandOptionName("SizeAndStyles", 2053));

      Rhino.Commands.Result rc;

      do
      {
        GetResult result = go.Get();
        // Enter with no option ends the whole command and returns Nothing, which makes this the
        // normal way out.
        if (result == GetResult.Nothing)
        {
          rc = Rhino.Commands.Result.Nothing;
          break;
        }

        if (result != GetResult.Option)
        {
          rc = Rhino.Commands.Result.Cancel;
          break;
        }

        CommandLineOption cmdOption = go.Option();
        // Returning Failure here skips the loop condition, so the command ends even though Get
        // reported an option.
        if (cmdOption == null)
          return Rhino.Commands.Result.Failure;

        int option = cmdOption.Index;

        rc = Rhino.Commands.Result.Success;

        // The option indices come from the AddOption calls above and depend on the order in which
        // the options were added.
        if (option == iLibraryOption || iCollectionOption == option)
          rc = DoLibraryOption();
        else if (option == iToolbarOption)
          rc = DoToolbarOption();
        else if (option == iSizeAndStylesOption)
          rc = DoSizeAndStylesOption();
      } while (rc == Rhino.Commands.Result.Success || rc == Rhino.Commands.Result.Nothing);

      return rc;
    }

    /// <summary>
    /// Each integer option carries limits (16 to 64 for icon sizes, zero or more for the cascade
    /// delay), so out-of-range input is handled by the GetOption machinery before any setter runs.
    /// The maximum-recent-buttons option has no limits here; its property setter clamps the value
    /// instead.
    /// </summary>
    private Rhino.Commands.Result DoSizeAndStylesOption()
    {
      LocalizeStringPair yesValue = Localization.LocalizeCommandOptionValue("Yes", 3008);
      LocalizeStringPair noValue = Localization.LocalizeCommandOptionValue("No", 3011);

      GetOption go = new GetOption();
      go.SetCommandPrompt(Localization.LocalizeString("Choose sizes and styles option", 1563));
      go.AcceptNothing(true);
      OptionInteger icon_size = new OptionInteger(BitmapSize, 16, 64);
      int iIconSizeOption = go.AddOptionInteger(Localization.LocalizeCommandOptionName("IconSize", 2054), ref icon_size,
                                                Localization.LocalizeString("Enter icon size", 1564));
      OptionInteger tab_icon_size = new OptionInteger(TabIconSize, 16, 64);
      int iTabIconSizeOption = go.AddOptionInteger(Localization.LocalizeCommandOptionName("TabIconSize", 2055), ref tab_icon_size,
                                                   Localization.LocalizeString("Enter tab icon size", 1565));

      // OptionToggle takes the off text before the on text, so false shows No and true shows Yes.
      // A null setting is shown as Yes because of GetValueOrDefault(true).
      OptionToggle sidebarVisible = new OptionToggle(SideBarIsVisible.GetValueOrDefault(true), noValue, yesValue);
      int iSidebarVisible = go.AddOptionToggle(Localization.LocalizeCommandOptionName("SidebarVisible", 2059), ref sidebarVisible);
      OptionToggle hideSingleToolbarTab = new OptionToggle(HideSingleToolBarTab.GetValueOrDefault(true), noValue, yesValue);
      int iHideSingleToolbarTab = go.AddOptionToggle(Localization.LocalizeCommandOptionName("HideSingleToolbarTab", 2060), ref hideSingleToolbarTab);
      OptionToggle lockDockedWindows = new OptionToggle(LockDockedWindows.GetValueOrDefault(true), noValue, yesValue);
      int iLockDockedWindows = go.AddOptionToggle(Localization.LocalizeCommandOptionName("LockDockedWindows", 2061), ref lockDockedWindows);
      OptionInteger cascadeDelay = new OptionInteger(CascadeDelay, 0, int.MaxValue);
      int iCascadeDelay = go.AddOptionInteger(Localization.LocalizeCommandOptionName("CascadeDelay", 2951), ref cascadeDelay,
                                              Localization.LocalizeString("Enter cascade delay value", 2947));
      OptionToggle cascadeAsMenu = new OptionToggle(CascadeAsMenu.GetValueOrDefault(true), noValue, yesValue);
      int iCascadeAsMenu = go.AddOptionToggle(Localization.LocalizeCommandOptionName("CascadeAsMenu", 2733), ref cascadeAsMenu);

      // The list position picked by the user is cast straight to TabControlDisplayStyle. Position
      // 0, 1 or 2 must therefore equal the enum's value for ImageOnly, TextOnly or
      // BothImageAndText, in that order.
      List<LocalizeStringPair> displayStyleList = new List<LocalizeStringPair>(3)
      {
        Localization.LocalizeCommandOptionValue("ImageOnly", 2941),
        Localization.LocalizeCommandOptionValue("TextOnly", 2942),
        Localization.LocalizeCommandOptionValue("BothImageAndText", 2943)
      };
      int iFloatingList = go.AddOptionList(Localization.LocalizeCommandOptionName("Floating", 3004), displayStyleList, (int)FloatingDisplayStyle);
      int iHorizontalList = go.AddOptionList(Localization.LocalizeCommandOptionName("DockedTopBottom", 3005), displayStyleList, (int)HorizontalDisplayStyle);
      int iVerticaList = go.AddOptionList(Localization.LocalizeCommandOptionName("DockedSide", 3006), displayStyleList, (int)VerticalDisplayStyle);

      OptionInteger maximumRecentButtons = new OptionInteger(MaxMruItems);
      int iMaximumRecentButtons = go.AddOptionInteger(Localization.LocalizeCommandOptionName("MaximumRecentButtons", 2953), ref maximumRecentButtons,
                                              Localization.LocalizeString("Enter maximum recent buttons value", 2948));

      Rhino.Commands.Result rc;

      do
      {
        GetResult result = go.Get();
        if (result == GetResult.Nothing)
        {
          rc = Rhino.Commands.Result.Nothing;
          break;
        }

        if (result != GetResult.Option)
        {
          rc = Rhino.Commands.Result.Cancel;
          break;
        }

        CommandLineOption cmdOption = go.Option();
        if (cmdOption == null)
          return Rhino.Commands.Result.Failure;

        rc = Rhino.Commands.Result.Success;

        // Each option is applied as soon as it is chosen, through the same property setters the
        // page binds to. The change takes effect and raises notifications before the user leaves
        // the prompt, and pressing Escape afterwards does not undo it.
        if (cmdOption.Index == iIconSizeOption)
          BitmapSize = icon_size.CurrentValue;
        else if (cmdOption.Index == iTabIconSizeOption)
          TabIconSize = tab_icon_size.CurrentValue;
        else if (cmdOption.Index == iSidebarVisible)
         SideBarIsVisible = sidebarVisible.CurrentValue;
        else if (cmdOption.Index == iHideSingleToolbarTab)
          HideSingleToolBarTab = hideSingleToolbarTab.CurrentValue;
        else if (cmdOption.Index == iLockDockedWindows) 
          LockDockedWindows = lockDockedWindows.CurrentValue;
        else if (cmdOption.Index == iCascadeDelay)
          CascadeDelay = cascadeDelay.CurrentValue;
        else if (cmdOption.Index == iCascadeAsMenu)
          CascadeAsMenu = cascadeAsMenu.CurrentValue;
        else if (cmdOption.Index == iFloatingList)
          FloatingDisplayStyle = (TabControlDisplayStyle)cmdOption.CurrentListOptionIndex;
        else if (cmdOption.Index == iHorizontalList)
          HorizontalDisplayStyle = (TabControlDisplayStyle)cmdOption.CurrentListOptionIndex;
        else if (cmdOption.Index == iVerticaList)
          VerticalDisplayStyle = (TabControlDisplayStyle)cmdOption.CurrentListOptionIndex;
        else if (iMaximumRecentButtons == cmdOption.Index)
          MaxMruItems = maximumRecentButtons.CurrentValue;
      } while (rc == Rhino.Commands.Result.Success || rc == Rhino.Commands.Result.Nothing);

      return rc;
    }

    /// <summary>
    /// Prompts for an Open, Close, CloseAll or List subcommand, using the same loop shape as
    /// RunScript. Handlers that report a problem with Nothing keep this prompt open, and only
    /// Cancel or Failure leaves it.
    /// </summary>
    private Rhino.Commands.Result DoLibraryOption()
    {
      GetOption go = new GetOption();
      go.SetCommandPrompt(Localization.LocalizeString("Choose library option", 1567));
      go.AcceptNothing(true);
      int iLibraryOpenOption = go.AddOption(Localization.LocalizeCommandOptionName("Open", 2602));
      int iLibraryCloseOption = go.AddOption(Localization.LocalizeCommandOptionName("Close", 2603));
      int iLibraryCloseAllOption = go.AddOption(Localization.LocalizeString("CloseAll", 3268));
      int iLibraryListOption = go.AddOption(Localization.LocalizeCommandOptionName("List", 2604));

      Rhino.Commands.Result rc;

      do
      {
        GetResult result = go.Get();
        if (result == GetResult.Nothing)
        {
          rc = Rhino.Commands.Result.Nothing;
          break;
        }

        if (result != GetResult.Option)
        {
          rc = Rhino.Commands.Result.Cancel;
          break;
        }

        CommandLineOption cmdOption = go.Option();
        if (cmdOption == null)
          return Rhino.Commands.Result.Failure;

        rc = Rhino.Commands.Result.Success;

        if (cmdOption.Index == iLibraryOpenOption)
          rc = DoLibraryOptionOpen();
        else
          if (cmdOption.Index == iLibraryCloseOption)
          rc = DoLibraryOptionClose();
        else if (cmdOption.Index == iLibraryCloseAllOption)
          rc = DoLibraryOptionCloseAll();
        else if (cmdOption.Index == iLibraryListOption)
          rc = DoLibraryOptionList();
      } while (rc == Rhino.Commands.Result.Success || rc == Rhino.Commands.Result.Nothing);

      return rc;
    }

    /// <summary>
    /// A file name can be typed, or the Browse option opens a file dialog filtered to .rui. Enter,
    /// a cancelled dialog, an empty name, a missing file or a failed link all return Nothing, so
    /// the library prompt appears again. On success the new file becomes DefaultLibraryId, so the
    /// next Toolbar prompt offers it by name.
    /// </summary>
    private Rhino.Commands.Result DoLibraryOptionOpen()
    {
      string fileName;
      GetString gs = new GetString();
      gs.SetCommandPrompt(Localization.LocalizeString("RUI file to open", 2581));
      gs.AcceptNothing(true);
      gs.AddOption(Localization.LocalizeString("Browse", 2582));
      GetResult result = gs.Get();
      if (result == GetResult.String)
      {
        // Typed names are trimmed, so padding spaces do not cause a failed File.Exists check.
        fileName = gs.StringResult().Trim();
      }
      else if (result == GetResult.Option)
      {
        var fileFilter = new FileFilter(Localization.LocalizeString("RUI", 2583), ".rui");
        var fileOpenDialog = new OpenFileDialog
        {
          Title = Localization.LocalizeString("Open", 2584),
          Filters = { fileFilter },
          CurrentFilter = fileFilter
        };

        if (fileOpenDialog.ShowDialog(RhinoEtoApp.MainWindow) != DialogResult.Ok)
          return Rhino.Commands.Result.Nothing;

        fileName = fileOpenDialog.FileName;
      }
      else if (result == GetResult.Nothing)
      {
        return Rhino.Commands.Result.Nothing;
      }
      else
      {
        return Rhino.Commands.Result.Cancel;
      }

      if (string.IsNullOrEmpty(fileName))
        return Rhino.Commands.Result.Nothing;

      // The existence check runs before LinkToFile, so a bad path only prints a message and never
      // reaches the controller.
      if (!File.Exists(fileName))
      {
        RhinoApp.WriteLine(Localization.LocalizeString("RUI file \"{0}\" not found.", 2585), fileName);
        return Rhino.Commands.Result.Nothing;
      }

      // Guid.Empty is passed as the id here, the same way the page's Open command links files.
      ToolBarFileController controller = ToolBarFileController.LinkToFile(Guid.Empty, fileName);
      if (controller == null)
      {
        RhinoApp.WriteLine(Localization.LocalizeString("Unable to open RUI file \"{0}\".", 2586), fileName);
        return Rhino.Commands.Result.Nothing;
      }

      // The linked file's id becomes the default only after the link succeeds; a failed link
      // leaves the previous default in place.
      DefaultLibraryId = controller.FileId;
      return Rhino.Commands.Result.Success;
    }

    /// <summary>
    /// Builds a fresh snapshot of the loaded libraries and asks for one by name. Only libraries
    /// whose source is File or PlugInFolder are unlinked. After a successful unlink the default
    /// returns to the built-in library. The method returns Success even when unlinking fails or is
    /// not allowed, so the library prompt continues after the message.
    /// </summary>
    private Rhino.Commands.Result DoLibraryOptionClose()
    {
      ToolBarFilesViewModel toolbarLibraries = new ToolBarFilesViewModel(false);

      if (toolbarLibraries == null || toolbarLibraries.Files.Count == 0)
      {
        RhinoApp.WriteLine(Localization.LocalizeString("No toolbar libraries loaded.", 1568));
        return Rhino.Commands.Result.Nothing;
      }

      // GetToolbarLibrary also moves DefaultLibraryId to the chosen library before the unlink is
      // attempted.
      Rhino.Commands.Result rc = GetToolbarLibrary(toolbarLibraries, out var toolbarLibrary);
      if (rc != Rhino.Commands.Result.Success)
        return rc;

      bool removedToolbarLibrary = false;
      ToolBarFileController controller = toolbarLibrary.File;
      if (controller != null && controller.File != null)
      {
        // Sources other than File and PlugInFolder, such as Rhino's own file, are never unlinked
        // by this branch. They fall through to the "Unable to close" message.
        if (controller.File.FileSource == RuiFileSource.File || controller.File.FileSource == RuiFileSource.PlugInFolder)
          removedToolbarLibrary = ToolBarFileController.UnlinkFile(toolbarLibrary.File.FileId);

        if (removedToolbarLibrary)
          DefaultLibraryId = RuiDefaultRui.Id;
      }

      if (!removedToolbarLibrary)
        RhinoApp.WriteLine(Localization.LocalizeString("Unable to close toolbar library \"{0}\".", 1569), toolbarLibrary.Text);

      return Rhino.Commands.Result.Success;
    }

    /// <summary>
    /// Unlinks every loaded library except the current default and the built-in one. Unlike single
    /// Close, the source type is not checked here.
    /// </summary>
    private Rhino.Commands.Result DoLibraryOptionCloseAll()
    {
      ToolBarFilesViewModel toolbarLibraries = new ToolBarFilesViewModel(false);
      if (toolbarLibraries == null || toolbarLibraries.Files.Count == 0)
      {
        RhinoApp.WriteLine(Localization.LocalizeString("No toolbar libraries loaded.", 3269));
        return Rhino.Commands.Result.Nothing;
      }

      // Walks the list from the last index down, so removing the entry at index i leaves the
      // indices still to be visited unchanged.
      for (int i = toolbarLibraries.Files.Count - 1; i >= 0; i--)
      {
        ToolBarFileViewModel toolbarLibrary = toolbarLibraries.Files[i];
        if (toolbarLibrary != null)
        {
          ToolBarFileController controller = toolbarLibrary.File;
          // The current default library and the built-in library are kept open; every other library is unlinked.
          if (controller != null && controller.File != null && controller.FileId != DefaultLibraryId && controller.FileId != RuiDefaultRui.Id)
            ToolBarFileController.UnlinkFile(toolbarLibrary.File.FileId);
        }
      }

      return Rhino.Commands.Result.Success;
    }

    /// <summary>
    /// Prompts for a library alias and loops until a name matches, Enter is pressed or an empty
    /// string is entered. When a default library exists its alias is offered as the default string,
    /// which Enter returns. Matching ignores case and checks the default alias first, then every
    /// loaded alias. A match also becomes DefaultLibraryId as a side effect.
    /// </summary>
    private Rhino.Commands.Result GetToolbarLibrary(ToolBarFilesViewModel toolbarLibraries, out ToolBarFileViewModel toolbarLibrary)
    {
      toolbarLibrary = null;

      if (toolbarLibraries == null)
        return Rhino.Commands.Result.Failure;

      if (toolbarLibraries.Files.Count == 0)
      {
        RhinoApp.WriteLine(Localization.LocalizeString("No toolbar libraries loaded.", 1570));
        return Rhino.Commands.Result.Nothing;
      }

      ToolBarFileViewModel defaultToolbarLibrary = GetDefaultToolbarLibrary(out string defaultToolbarLibraryName);

      GetString gs = new GetString();
      gs.SetCommandPrompt(Localization.LocalizeString("Toolbar library name", 1861));

      if (defaultToolbarLibrary != null)
        gs.SetDefaultString(defaultToolbarLibraryName);
      else
        gs.AcceptNothing(true);

      while (true)
      {
        // Results other than Nothing are read as a string, so this prompt has no separate cancel
        // branch.
        if (gs.Get() == GetResult.Nothing)
          return Rhino.Commands.Result.Nothing;

        string name = gs.StringResult().Trim();
        if (string.IsNullOrEmpty(name))
          return Rhino.Commands.Result.Nothing;

        // check if passed in default toolbar library
        if (defaultToolbarLibrary != null && defaultToolbarLibraryName.Equals(name, StringComparison.OrdinalIgnoreCase))
        {
          // Choosing the default by name skips the alias scan of the snapshot, even when another
          // library has the same alias.
          toolbarLibrary = defaultToolbarLibrary;
          DefaultLibraryId = defaultToolbarLibrary.File.FileId;
          break;
        }

        // iterate through entires to find match
        foreach (ToolBarFileViewModel ui in toolbarLibraries.Files)
        {
          // Libraries whose controller or file is null are skipped, so they can never be picked by
          // name.
          ToolBarFileController controller = ui.File;
          if (controller != null && controller.File != null && controller.File.Alias.Equals(name, StringComparison.OrdinalIgnoreCase))
          {
            toolbarLibrary = ui;
            DefaultLibraryId = ui.File.FileId;
            break;
          }
        }

        // The break inside the foreach only leaves that loop; this check ends the outer while.
        // Without it, a found library would still print the not-found message and prompt again.
        if (toolbarLibrary != null)
          break;

        RhinoApp.WriteLine(Localization.LocalizeString("Toolbar library \"{0}\" not found.", 1870), name);
      }

      if (toolbarLibrary == null)
        return Rhino.Commands.Result.Nothing;

      return Rhino.Commands.Result.Success;
    }

    /// <summary>
    /// Asks for a toolbar name inside one library. The List option prints each toolbar's text and
    /// prompts again. A blank string also prompts again silently, and an unknown name prints a
    /// message before prompting again. Only a case-insensitive match on ToolBarViewModel.Text ends
    /// the loop with Success. Enter gives Nothing, and any other result gives Cancel.
    /// </summary>
    private Rhino.Commands.Result GetToolbar(ToolBarFileViewModel toolbarLibrary, out ToolBarViewModel toolbar)
    {
      toolbar = null;

      if (toolbarLibrary == null)
        return Rhino.Commands.Result.Failure;

      GetString gs = new GetString();
      gs.SetCommandPrompt(Localization.LocalizeString("Toolbar name", 2597));
      gs.AddOption(Localization.LocalizeCommandOptionName("List", 2612));
      gs.AcceptNothing(true);
      while (true)
      {
        GetResult result = gs.Get();
        if (result == GetResult.Nothing)
          return Rhino.Commands.Result.Nothing;

        if (result == GetResult.Option || result == GetResult.String)
        {
          IEnumerable<ToolBarViewModel> toolbars = toolbarLibrary.ToolBars;
          if (result == GetResult.Option)
          {
            foreach (ToolBarViewModel tb in toolbars)
              RhinoApp.WriteLine(tb.Text);
          }
          else
          {
            string name = gs.StringResult().Trim();
            // A blank trimmed name falls out of both branches, so the while loop simply asks
            // again.
            if (!string.IsNullOrEmpty(name))
            {
              foreach (ToolBarViewModel tb in toolbars)
              {
                if (tb.Text.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                  toolbar = tb;
                  break;
                }
              }

              if (toolbar != null)
                break;

              RhinoApp.WriteLine(Localization.LocalizeString("Toolbar \"{0}\" not found.", 2598), name);
            }
          }
        }
        else
        {
          return Rhino.Commands.Result.Cancel;
        }
      }

      if (toolbar == null)
        return Rhino.Commands.Result.Nothing;

      return Rhino.Commands.Result.Success;
    }

    /// <summary>
    /// Looks up DefaultLibraryId in a fresh library snapshot and also returns that library's alias.
    /// Empty id, an empty snapshot or no match all return null with a null alias, and the caller
    /// then drops the default string from its prompt.
    /// </summary>
    private ToolBarFileViewModel GetDefaultToolbarLibrary(out string alias)
    {
      alias = null;

      if (DefaultLibraryId == Guid.Empty)
        return null;

      ToolBarFilesViewModel libraries = new ToolBarFilesViewModel(false);
      if (libraries == null || libraries.Files.Count == 0)
        return null;

      foreach (ToolBarFileViewModel ui in libraries.Files)
      {
        ToolBarFileController controller = ui.File;
        if (controller != null && controller.File != null && controller.FileId == DefaultLibraryId)
        {
          alias = controller.File.Alias;
          return ui;
        }
      }
      return null;
    }

    /// <summary>
    /// Prints one line per library. Libraries sourced from a file or plug-in folder show "alias:
    /// source path"; all others show only the alias.
    /// </summary>
    private Rhino.Commands.Result DoLibraryOptionList()
    {
      ToolBarFilesViewModel toolbarLibraries = new ToolBarFilesViewModel(false);
      if (toolbarLibraries == null || toolbarLibraries.Files.Count == 0)
      {
        RhinoApp.WriteLine(Localization.LocalizeString("No toolbar libraries loaded.", 2050));
        return Rhino.Commands.Result.Nothing;
      }

      foreach (ToolBarFileViewModel toolbarLibrary in toolbarLibraries.Files)
      {
        ToolBarFileController controller = toolbarLibrary.File;
        if (controller != null && controller.File != null)
        {
          if (controller.File.FileSource == RuiFileSource.File || controller.File.FileSource == RuiFileSource.PlugInFolder)
            RhinoApp.WriteLine("{0}: {1}", controller.File.Alias, controller.File.Source);
          else
            RhinoApp.WriteLine("{0}", controller.File.Alias);
        }
      }

      return Rhino.Commands.Result.Success;
    }

    /// <summary>
    /// The library is chosen once, before the toolbar loop starts, and stays fixed for every
    /// subcommand until this loop ends. New, Delete and PopUp are listed but have no branch, so
    /// picking them leaves rc at Success and the prompt repeats.
    /// </summary>
    private Rhino.Commands.Result DoToolbarOption()
    {
      ToolBarFilesViewModel toolbarLibraries = new ToolBarFilesViewModel(false);
      if (toolbarLibraries == null || toolbarLibraries.Files.Count == 0)
      {
        RhinoApp.WriteLine(Localization.LocalizeString("No toolbar libraries loaded.", 2051));
        return Rhino.Commands.Result.Nothing;
      }

      Rhino.Commands.Result rc = GetToolbarLibrary(toolbarLibraries, out var toolbarLibrary);
      if (rc != Rhino.Commands.Result.Success)
        return rc;

      GetOption go = new GetOption();
      go.SetCommandPrompt(Localization.LocalizeString("Choose toolbar option", 2590));
      go.AcceptNothing(true);
      int iCloseAllOption = go.AddOption(Localization.LocalizeString("CloseAll", 3270));
      int iNewOption = go.AddOption(Localization.LocalizeCommandOptionName("New", 2605), addToLocalizationTable: true);// keep for backward compatibility
      int iDeleteOption = go.AddOption(Localization.LocalizeCommandOptionName("Delete", 2606), addToLocalizationTable: true);// keep for backward compatibility
      int iShowOption = go.AddOption(Localization.LocalizeCommandOptionName("Show", 2607));
      int iToggleOption = go.AddOption(Localization.LocalizeCommandOptionName("Toggle", 2608));
      int iPopupOption = go.AddOption(Localization.LocalizeCommandOptionName("PopUp", 2609), addToLocalizationTable: true);// keep for backward compatibility

      do
      {
        GetResult result = go.Get();
        if (result == GetResult.Nothing)
        {
          rc = Rhino.Commands.Result.Nothing;
          break;
        }

        if (result != GetResult.Option)
        {
          rc = Rhino.Commands.Result.Cancel;
          break;
        }

        CommandLineOption cmdOption = go.Option();
        if (cmdOption == null)
          return Rhino.Commands.Result.Failure;

        int option = cmdOption.Index;

        rc = Rhino.Commands.Result.Success;
        if (option == iCloseAllOption)
          rc = DoToolbarOptionCloseAll(toolbarLibrary);
        else if (option == iShowOption)
          rc = DoToolbarOptionShow(toolbarLibrary);
        else if (option == iToggleOption)
          rc = DoToolbarOptionToggle(toolbarLibrary);

      } while (rc == Rhino.Commands.Result.Success || rc == Rhino.Commands.Result.Nothing);

      return rc;
    }

    /// <summary>
    /// Hides only toolbars whose Visible is known to be true. Toolbars with a null Visible value
    /// are left untouched, and the method returns Success even when nothing changed.
    /// </summary>
    private Rhino.Commands.Result DoToolbarOptionCloseAll(ToolBarFileViewModel toolbarLibrary)
    {
      if (toolbarLibrary == null)
        return Rhino.Commands.Result.Failure;

      foreach (ToolBarViewModel toolbar in toolbarLibrary.ToolBars)
      {
        if (toolbar != null
          && toolbar.Visible != null && toolbar.Visible.HasValue 
          && toolbar.Visible.Value == true)
          toolbar.Visible = false;
      }

      return Rhino.Commands.Result.Success;
    }

    /// <summary>
    /// After a toolbar is found by name, asks Yes or No. When the toolbar's visibility is known,
    /// that state is offered as the default answer for Enter. Whatever option comes back, Visible
    /// becomes true only for Yes; any other option hides the toolbar.
    /// </summary>
    private Rhino.Commands.Result DoToolbarOptionShow(ToolBarFileViewModel toolbarLibrary)
    {
      if (toolbarLibrary == null)
        return Rhino.Commands.Result.Failure;

      Rhino.Commands.Result rc = GetToolbar(toolbarLibrary, out var toolbar);
      if (rc != Rhino.Commands.Result.Success)
        return rc;

      GetOption go = new GetOption();
      go.SetCommandPrompt(string.Format(Localization.LocalizeString("Show toolbar \"{0}\"?", 2591), toolbar.Text));
      go.AcceptNothing(true);
      int iYesOption = go.AddOption(Localization.LocalizeCommandOptionName("Yes", 2610));
      int iNoOption = go.AddOption(Localization.LocalizeCommandOptionName("No", 2611));
      if (toolbar.Visible != null && toolbar.Visible.HasValue)
      {
        if (toolbar.Visible.Value)
          go.SetDefaultString(Localization.LocalizeString("Yes", 2592));
        else
          go.SetDefaultString(Localization.LocalizeString("No", 2593));
      }
      // The return value of Get is ignored and CommandResult is checked instead, so Escape or
      // Enter without a default leaves before Visible is touched.
      go.Get();
      if (go.CommandResult() != Rhino.Commands.Result.Success)
        return go.CommandResult();

      CommandLineOption show = go.Option();
      if (show == null)
        return Rhino.Commands.Result.Failure;

      toolbar.Visible = (show.Index == iYesOption);
      return Rhino.Commands.Result.Success;
    }

    /// <summary>
    /// Inverts a known visibility. A null Visible value counts as hidden, so toggling it shows the
    /// toolbar.
    /// </summary>
    private Rhino.Commands.Result DoToolbarOptionToggle(ToolBarFileViewModel toolbarLibrary)
    {
      if (toolbarLibrary == null)
        return Rhino.Commands.Result.Failure;

      Rhino.Commands.Result rc = GetToolbar(toolbarLibrary, out var toolbar);
      if (rc != Rhino.Commands.Result.Success)
        return rc;

      bool visible = true;
      if (toolbar.Visible != null && toolbar.Visible.HasValue)
        visible = !toolbar.Visible.Value;
      toolbar.Visible = visible;

      return Rhino.Commands.Result.Success;
    }

    #endregion // options page implementation

    /// <summary>
    /// Recreates every ToolbarSet, which also throws away each set's cached entry list. The
    /// selection is chosen in order of preference: the set whose FileId matches the argument, then
    /// the first set sourced from Rhino, then the first set overall. Example: for sets [File A,
    /// Rhino B, File C] with C requested, B is picked when reached and C then replaces it. With a
    /// non-null argument the earlier selection is not cleared first, so the Rhino-source rule
    /// applies only when that earlier selection is null.
    /// </summary>
    private void RebuildToolbars(ToolBarFileController selectThisFileController, bool notify)
    {
      if(selectThisFileController == null)
        _selectedToolbarSet = null;
      _toolbars = new DataStoreCollection<IListItem>();

      // get list of tab controllers
      IEnumerable<Tuple<string, ToolBarFileController>> sdlist = ToolBarFileController.GetControllerList(true);
      if (null != sdlist)
      {
        foreach (var item in sdlist)
        {
          (_, ToolBarFileController fileController) = item;
          ToolbarSet toolbarSet = new ToolbarSet(fileController, Document);
          _toolbars.Add(toolbarSet);

          // The check reads fileController.File.FileSource directly, so every listed controller is
          // expected to have a non-null File.
          if (_selectedToolbarSet == null && fileController.File.FileSource == RuiFileSource.Rhino)
            _selectedToolbarSet = toolbarSet;

          if(selectThisFileController != null && selectThisFileController.FileId == fileController.FileId)
            _selectedToolbarSet = toolbarSet;
        }
      }

      // First() requires at least one set in the collection.
      if(_selectedToolbarSet == null)
        _selectedToolbarSet = _toolbars.First() as ToolbarSet;

      // The field is nulled and then reassigned through the setter. This gets past the setter's
      // inequality check, so the selection events fire and the id is persisted even when the same
      // set stays selected. Raising "Toolbars" first lets the list rebind before the selection
      // arrives.
      if (notify)
      {
        var selected = _selectedToolbarSet;
        RaisePropertyChanged("Toolbars");
        _selectedToolbarSet = null;
        SelectedToolbarSet = selected;
      }
    }

    public DataStoreCollection<IListItem> Toolbars { get => _toolbars;  }
    /// <summary>
    /// Assigning the current value does nothing. A different value is saved to settings only when
    /// it is a ToolbarSet with a controller. The entry list and the RUI path derive from the
    /// selection, so their notifications fire with it.
    /// </summary>
    public IListItem SelectedToolbarSet
    {
      get => _selectedToolbarSet;
      set
      {
        if (_selectedToolbarSet != value)
        {
          _selectedToolbarSet = value as ToolbarSet;
          if (_selectedToolbarSet != null)
          {
            ToolBarFileController fileController = _selectedToolbarSet.ToolbarFileController();
            if (fileController != null)
            {
              Guid fileId = fileController.FileId;
              RhinoAppSettings.SetGuid(SettingSelectedToolbarSet, fileId);
            }
          }
          RaisePropertyChanged("SelectedToolbarSet");
          RaisePropertyChanged("ToolbarEntries");
          RaisePropertyChanged("SelectedRuiPath");
        }
      }
    }

    public List<ToolbarListControl.Entry> ToolbarEntries
    { 
      get
      {
        // Returns the set's cached list, so edits made to the entries are shared. With no
        // selection a new empty list is returned on each read.
        return (_selectedToolbarSet != null) ? _selectedToolbarSet.Entries() : new List<ToolbarListControl.Entry>();
      }
    }

    /// <summary>
    /// Any null value, or one with no Entry objects, clears the selection list. Non-Entry items are
    /// dropped silently. CurrentEditControl is notified so the edit area is rebuilt for the new
    /// selection.
    /// </summary>
    public IEnumerable<object> SelectedToolbarEntries
    {
      get => _selectedToolbarEntries;
      set
      {
        _selectedToolbarEntries = null;
        if (value != null)
        {
          var list = new List<ToolbarListControl.Entry>();
          foreach (object obj in value)
          {
            if (obj is ToolbarListControl.Entry e)
              list.Add(e);
          }
          _selectedToolbarEntries = list;
        }
        RaisePropertyChanged("SelectedToolbarEntries");
        RaisePropertyChanged("CurrentEditControl");
      }
    }

    /// <summary>
    /// Height given to the editable toolbar strip; the edit section applies it to the
    /// ToolBarControl it creates.
    /// </summary>
    public static int EditControlAreaHeight
    {
      get
      {
        return 112;
      }
    }

    /// <summary>
    /// Builds a new control on every read. No selection, a multiple selection and a single group
    /// each produce an explanatory label from its own string id. Only one selected toolbar with a
    /// controller produces a live edit section, and that also replaces _editStates.
    /// </summary>
    public Control CurrentEditControl
    {
      get
      {
        var assembly = Assembly.GetExecutingAssembly();
        var control = new Label() { TextAlignment = TextAlignment.Center };

        if (null == _selectedToolbarEntries || _selectedToolbarEntries.Count == 0)
        {
          control.Text = Localization.LocalizeString("Select toolbar to edit", assembly, 3185);
        }
        else if (_selectedToolbarEntries.Count > 1)
        {
          control.Text = Localization.LocalizeString("Select toolbar to edit", assembly, 3186);
        }
        else if (_selectedToolbarEntries.Count == 1)
        {
          var entry = _selectedToolbarEntries[0];
          if (entry.IsGroup())
          {
            control.Text = Localization.LocalizeString("Select toolbar to edit", assembly, 3187);
          }
          else
          {
            control.Text = Localization.LocalizeString("Select toolbar to edit", assembly, 3188);

            var controller = entry.ToolbarController();
            if(controller != null)
            {
              _editStates = new ToolbarControlEditStates();
              return CreateToolBarControlEditSection(controller, _editStates, this);
            }
          }
        }

        return control;
      }
    }

    /// <summary>
    /// Returns a horizontal panel: a toolbar preview (or an "empty" label) next to Add, Edit,
    /// Delete and Properties buttons. The button section's DataContext is the shared editStates,
    /// which drives the Enabled bindings. An empty toolbar gets no ToolBarControl, so handlers that
    /// add to it ask the view model for a whole new edit control instead of refreshing one.
    /// </summary>
    private static Control CreateToolBarControlEditSection(ToolBarController controller, ToolbarControlEditStates editStates, Toolbars8PageViewModel vm)
    {
      if (controller == null)
      {
        return null;
      }
      var assembly = Assembly.GetExecutingAssembly();

      bool isEmptyToolbar = controller.Count < 1;

      ToolBarControl toolbarControl = null;
      if (!isEmptyToolbar)
      {
        toolbarControl = new TabPanels.Controls.ToolBarControl(controller, false, editStates);
        toolbarControl.Height = EditControlAreaHeight;
      }

      var panel = new StackLayout() { Orientation = Orientation.Horizontal };

      var addButton = new Button() { Text = Localization.LocalizeString("Add", assembly, 3189) };
      addButton.Click += (s, e) =>
      {
        // The wizard receives RhinoDoc.ActiveDoc, not the view model's Document, when adding a
        // button to this controller.
        if (TabPanels.Controls.NewToolBarButtonWizard.Show(RhinoDoc.ActiveDoc, controller, null) == Rhino.Commands.Result.Success)
        {
          if (toolbarControl != null)
          {
            toolbarControl.RecalcLayout();
            toolbarControl.Invalidate();
          }
          else
            vm.RaisePropertyChanged("CurrentEditControl");
        }
      };

      var editButton = new Button() { Text = Localization.LocalizeString("Edit...", assembly, 3190) };
      // Edit is enabled only while exactly one item is selected in the preview, according to the
      // edit states.
      editButton.BindDataContext(c => c.Enabled, (ToolbarControlEditStates m) => m.OneItemSelected);
      editButton.Click += (s, e) =>
      {
        // First() needs at least one selected item; the OneItemSelected binding is what prevents
        // clicks with no selection.
        var item = editStates.SelectedItemControllers().First();
        if (item != null && TabPanels.Controls.ButtonEditor.Edit(item, panel.ParentWindow) == Rhino.Commands.Result.Success)
        {
          if (toolbarControl != null)
          {
            toolbarControl.Invalidate();
          }
        }
      };

      var deleteButton = new Button() { Text = Localization.LocalizeString("Delete", assembly, 3191) };
      // A toolbar with no items has no Enabled binding on Delete. Its click then takes the branch
      // below, which deletes the toolbar itself.
      if(controller.Count > 0)
        deleteButton.BindDataContext(c => c.Enabled, (ToolbarControlEditStates m) => m.ItemsSelected);
      deleteButton.Click += (s, e) =>
      {
        if (controller.Count == 0)
        {
          // Builds a fresh delete command from the current list selection and runs it. This
          // removes whole toolbars or groups, not buttons.
          vm.EditDeleteToolbarOrGroupCommand().Execute();
        }
        else if (MessageBox.Show(RhinoEtoApp.MainWindowForOwner, Localization.LocalizeString("Delete the selected buttons from the toolbar?", assembly, 3192), Localization.LocalizeString("Delete", assembly, 3193),
                 MessageBoxButtons.YesNo, MessageBoxType.Question, MessageBoxDefaultButton.No) == DialogResult.Yes)
        {
          foreach (ToolBarItemController item in editStates.SelectedItemControllers())
          {
            // Each item is removed from its own ToolBar, taken from the item controller rather
            // than from the controller this panel was built for.
            item.ToolBar.DeleteItem(item, true);
          }
          if (toolbarControl != null)
          {
            toolbarControl.RecalcLayout();
            toolbarControl.Invalidate();
          }
        }
      };

      var propsButton = new Button() { Text = Localization.LocalizeString("Properties", assembly, 3194) };
      propsButton.Click += (s, e) =>
      {
        var dlg = new CommandDialog
        {
          Title = Localization.LocalizeString("Toolbar Properties", assembly, 3195),
        };

        var propPanel = new Rhino.UI.Internal.TabPanels.Controls.ToolBarPropertiesPanel(controller);
        dlg.Content = propPanel;
        dlg.Buttons = CommandDialog.ShowButtons.OKCancel;
        if (dlg.ShowModal(vm.ParentWindow()) == Rhino.Commands.Result.Success)
        {
          // Changes from the properties panel are applied only after OK. ToolbarEntries is then
          // notified so the list can pick up a renamed toolbar.
          propPanel.ViewModel.ApplyChangesForToolbar();
          vm.RaisePropertyChanged("ToolbarEntries");
        }
      };

      var buttonSection = new StackLayout
      {
        Items = { addButton, editButton, deleteButton, propsButton },
        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog).Width
      };
      buttonSection.DataContext = editStates;

      // Shows the toolbar strip when one exists, otherwise a centred hint label. The stretch flag
      // on this item gives it the spare width.
      Control midControl = (Control)toolbarControl ?? new Label() { Text = Localization.LocalizeString("Empty toolbar - click Add to add buttons", assembly, 3196), TextAlignment = TextAlignment.Center };
      var toolbarStackItem = new StackLayoutItem(midControl, true);
      var buttonStackItem = new StackLayoutItem(buttonSection, false);

      panel.Items.Add(toolbarStackItem);
      panel.Items.Add(buttonStackItem);
      return panel;
    }

    /// <summary>
    /// Holds the source path of the selected external file (File or PlugInFolder source), and an
    /// empty string for anything else or when nothing is selected.
    /// </summary>
    private string SelectedRuiPath
    {
      get
      {
        if (_selectedToolbarSet != null && _selectedToolbarSet.IsExternalRuiFileToolbar(out var unusedFileId))
        {
          ToolBarFileController controller = _selectedToolbarSet.ToolbarFileController();
          if (controller.File != null)
            return controller.File.Source;
        }
        return string.Empty;
      }
    }

    /// <summary>
    /// Applies an edited name from the toolbar list to the entry's toolbar and/or group. Group
    /// names have the display decoration removed first. Example: "Group: Main (3 tabs)" drops the
    /// "Group:" prefix to "Main (3 tabs)", ends with "tabs)", has its last '(' at index 5 and
    /// becomes "Main". A blank result renames nothing.
    /// </summary>
    public void ToolbarListCellEdited(object sender, GridViewCellEventArgs e)
    {
      var entry = e.Item as ToolbarListControl.Entry;
      if (entry != null)
      {
        string name = entry.EditName;

        if (entry.IsGroup())
        {
          // strip off from group name the prefix and the suffix that we supplement things with
          string groupPrefix = Localization.LocalizeString("Group:",this, 1873);
          if (!string.IsNullOrWhiteSpace(name))
          {
            // The English prefix is tested before the localized one, so either form is stripped,
            // whichever language the label was shown in.
            if (name.StartsWith("Group:"))
              name = name.Substring("Group:".Length).Trim();
            else if (name.StartsWith( groupPrefix ))
              name = name.Substring(groupPrefix.Length).Trim();
          }

          // group names might have a tool count suffix, we strip that out here if it exists
          string tabsSuffix = Localization.LocalizeString("tabs)", this, 3168);
          if (!string.IsNullOrWhiteSpace(name))
          {
            if(name.EndsWith("tabs)") || name.EndsWith(tabsSuffix))
            {
              var leftparen = name.LastIndexOf('(');
              if (leftparen > 1) // > 1 here because there must be a char before the left paren for there to be a valid suffix to strip off
                name = name.Substring(0, leftparen).Trim();
            }
          }
        }

        // The edit text is cleared before the rename is applied, including when the new name is
        // blank and nothing changes.
        entry.ClearEditName(); // clear edit string

        if (!string.IsNullOrWhiteSpace(name))
        {
          // An entry may carry a toolbar, a group or both, and each one present gets the same
          // name.
          var toolbarController = entry.ToolbarController();
          if (toolbarController != null)
          {
            toolbarController.Text.Text = name;
          }
          var toolbarGroup = entry.ToolbarGroup();
          if(toolbarGroup != null)
          {
            toolbarGroup.Text.Text = name;
          }
        }
      }
    }

    /// <summary>
    /// The old value is compared with what the settings store holds after assignment. Notification
    /// fires only when the stored value actually changed, whatever the store did with the input.
    /// </summary>
    public int BitmapSize
    {
      get { return TabPanelSettings.ToolBarImageSize; }
      set
      {
        int oldValue = TabPanelSettings.ToolBarImageSize;
        TabPanelSettings.ToolBarImageSize = value;
        if(oldValue != TabPanelSettings.ToolBarImageSize)
          RaisePropertyChanged("BitmapSize");
      }
    }

    public int TabIconSize
    {
      get { return TabPanelSettings.TabIconSize; }
      set
      {
        int oldValue = TabPanelSettings.TabIconSize;
        TabPanelSettings.TabIconSize = value;
        if (oldValue != TabPanelSettings.TabIconSize)
          RaisePropertyChanged("TabIconSize");
      }
    }

    /// <summary>
    /// Same read-back comparison as BitmapSize, for the pop-up toolbar image size.
    /// </summary>
    public int PopUpBitmapSize
    {
      get { return TabPanelSettings.PopUpToolBarImageSize; }
      set
      {
        int oldValue = TabPanelSettings.PopUpToolBarImageSize;
        TabPanelSettings.PopUpToolBarImageSize = value;
        if (oldValue != TabPanelSettings.PopUpToolBarImageSize)
          RaisePropertyChanged("PopUpBitmapSize");
      }
    }

    /// <summary>
    /// Unlike the size properties, this compares against the current value before writing, so no
    /// read-back is done.
    /// </summary>
    public int CascadeDelay
    {
      get { return TabPanelSettings.CascadeDelay; }
      set
      {
        if (CascadeDelay != value)
        {
          TabPanelSettings.CascadeDelay = value;
          RaisePropertyChanged("CascadeDelay");
        }
      }
    }

    /// <summary>
    /// Clamps the value to the range from MinMruItemsValue to MaxMruItemsValue. A value outside
    /// that range reports an invalid value, then stores the nearest bound if it differs from the
    /// current setting. Example: a value one above MaxMruItemsValue is reported and stored as
    /// MaxMruItemsValue.
    /// </summary>
    public int MaxMruItems
    {
      get { return TabPanelSettings.MaxMruItems; }
      set
      {
        int newValue = Math.Max(TabPanelSettings.MinMruItemsValue, Math.Min(TabPanelSettings.MaxMruItemsValue, value));
        if (newValue != value)
          RaiseInvalidPropertyValue("MaxMruItems");
        if (newValue != TabPanelSettings.MaxMruItems)
        {
          TabPanelSettings.MaxMruItems = newValue;
          RaisePropertyChanged("MaxMruItems");
        }
      }
    }

    public TabControlDisplayStyle HorizontalDisplayStyle
    {
      get { return TabPanelSettings.HorizontalDisplayStyle; }
      set
      {
        // CallerMemberName inside a property setter supplies the property's own name, so
        // SetDisplayStyle raises "HorizontalDisplayStyle" without a literal string. The same holds
        // for the other two display styles.
        SetDisplayStyle(HorizontalDisplayStyle, value, (TabControlDisplayStyle v) =>
        {
          TabPanelSettings.HorizontalDisplayStyle = v;
        });
      }
    }

    public TabControlDisplayStyle VerticalDisplayStyle
    {
      get { return TabPanelSettings.VerticalDisplayStyle; }
      set
      {
        SetDisplayStyle(VerticalDisplayStyle, value, (TabControlDisplayStyle v) =>
        {
          TabPanelSettings.VerticalDisplayStyle = v;
        });
      }
    }

    public TabControlDisplayStyle FloatingDisplayStyle
    {
      get { return TabPanelSettings.FloatingDisplayStyle; }
      set
      {
        SetDisplayStyle(FloatingDisplayStyle, value, (TabControlDisplayStyle v) =>
        {
          TabPanelSettings.FloatingDisplayStyle = v;
        });
      }
    }

    /// <summary>
    /// Writes and notifies only when the value differs, and returns whether a change was made.
    /// </summary>
    private bool SetDisplayStyle(TabControlDisplayStyle currentValue, TabControlDisplayStyle newValue, Action<TabControlDisplayStyle> setValue, [CallerMemberName] string propertyName = null)
    {
      if (currentValue != newValue)
      {
        setValue.Invoke(newValue);
        RaisePropertyChanged(propertyName);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Visibility is tracked per document through its RuntimeSerialNumber, so this property needs a
    /// non-null Document. Setting null compares as a change against a known state and then hides
    /// the sidebar, because GetValueOrDefault gives false.
    /// </summary>
    public bool? SideBarIsVisible
    {
      get { return TabPanelDockBars.IsVisible(Document.RuntimeSerialNumber, PanelIds.Sidebar); }
      set
      {
        if (TabPanelDockBars.IsVisible(Document.RuntimeSerialNumber, PanelIds.Sidebar) != value)
        {
          TabPanelCollection.ShowSideBar(Document.RuntimeSerialNumber, value.GetValueOrDefault());
          RaisePropertyChanged("SideBarIsVisible");
        }
      }
    }

    public bool? LockDockedWindows
    {
      get { return TabPanelSettings.LockDockedWindows; }
      set { SetBoolValue(LockDockedWindows, value, (bool v) => { TabPanelSettings.LockDockedWindows = v; }); }
    }

    public bool? HideSingleToolBarTab
    {
      get { return TabPanelSettings.HideSingleToolBarTab; }
      set { SetBoolValue(HideSingleToolBarTab, value, (bool v) => { TabPanelSettings.HideSingleToolBarTab = v; }); }
    }

    public bool? CascadeAsMenu
    {
      get { return TabPanelSettings.CascadeAsMenu; }
      set { SetBoolValue(CascadeAsMenu, value, (bool v) => { TabPanelSettings.CascadeAsMenu = v; }); }
    }

    /// <summary>
    /// A null new value differs from both true and false, so it triggers a write. GetValueOrDefault
    /// then stores false and the property is still notified.
    /// </summary>
    private bool SetBoolValue(bool? currentValue, bool? newValue, Action<bool> setValue, [CallerMemberName] string propertyName = null)
    {
      if (currentValue != newValue)
      {
        setValue.Invoke(newValue.GetValueOrDefault());
        RaisePropertyChanged(propertyName);
        return true;
      }
      return false;
    }

    #region toolbar operations

    /// <summary>
    /// Helper method to reduce the file save dialog to 3 lines of code.
    /// </summary>
    private bool GetSaveFileNameHelper(Control owner, string title, out string filename, Window parentWindow)
    {
      var fileFilter = new FileFilter(Localization.LocalizeString("RUI file", this, 2306), "*.rui");

      var fileSaveDialog = new SaveFileDialog
      {
        Title = title,
        Filters = { fileFilter },
      };

      if (null == parentWindow)
        parentWindow = RhinoEtoApp.MainWindow;

      bool rc = fileSaveDialog.ShowDialog(parentWindow) == DialogResult.Ok;
      if (rc)
      {
        filename = fileSaveDialog.FileName;
        if (!filename.EndsWith(".rui", StringComparison.OrdinalIgnoreCase))
          filename = filename + ".rui";
      }
      else
      {
        filename = null;
      }
      return rc;
    }

    /// <summary>
    /// Opens a save file dialog and saves an empty RUI file.
    /// </summary>
    public Command FileNewToolbarsRUICommand(Control owner)
    {
      var command = new Command() { MenuText = Localization.LocalizeString("New...", this, 3197) };
      command.Executed += (s, e) =>
      {
        string filename;
        if (!GetSaveFileNameHelper(owner, Localization.LocalizeString("RUI File to Create", this, 2307), out filename, owner.ParentWindow))
          return;

        if (ToolbarSettings.UseNewToolbars)
        {
          Rhino.UI.Internal.TabPanels.IO.RuiFile ruiFile = new Rhino.UI.Internal.TabPanels.IO.RuiFile(filename, Guid.Empty);
          RuiCache.GlobalInstance.TryAddRuiFile(ruiFile);
          RuiFileSerializer ruiFileSerializer = new RuiFileSerializer(ruiFile);
          ruiFileSerializer.TrySerialize();
        }
        else
        {
          Rhino.UI.Internal.RuiIo.RuiFile ruiFile = Rhino.UI.Internal.RuiIo.RuiFile.CreateFile(false, Guid.Empty, filename);
          if (null != ruiFile)
          {
            RuiSerializer ruiSerializer = new RuiSerializer(ruiFile);
            ruiSerializer.Write(filename);
            ToolBarFileController fileController = ToolBarFileController.FromFileId(ruiFile.Id);
            if (null != fileController)
              RebuildToolbars(fileController, true);
          }
        }
      };

      return command;
    }

    /// <summary>
    /// Opens a dialog prompting the user to select a RUI file and links the toolbars in the selected RUI file.
    /// </summary>
    public Command FileOpenToolbarsRUICommand(Control owner)
    {
      var command = new Command() { MenuText = Localization.LocalizeString("Open...", this, 3198) };
      command.Executed += (s, e) =>
      {
        string path;
        if (ToolBarFileController.GetRuiOpenFileName(out path, owner.ParentWindow) != DialogResult.Ok)
          return;
        ToolBarFileController fileController = ToolBarFileController.LinkToFile(Guid.Empty, path);
        if (null != fileController)
        {
          RebuildToolbars(fileController, true);
        }
        else
        {
          MessageBox.Show(owner, Localization.LocalizeString("Unable to link to file.", this, 2308), Localization.LocalizeString("Link File Error", this, 2309), MessageBoxButtons.OK, MessageBoxType.Error);
        }
      };

      return command;
    }

    /// <summary>
    /// Closes the selected external RUI file, offering to save unsaved changes first.
    /// </summary>
    public Command FileCloseToolbarsRUICommand(Control owner)
    {
      var command = new Command() { MenuText = Localization.LocalizeString("Close", this, 3199) };

      command.Enabled = (_selectedToolbarSet != null && _selectedToolbarSet.IsExternalRuiFileToolbar(out Guid unusedFileId));
      if (command.Enabled && _selectedToolbarSet.ToolbarFileController() != null)
      {
        ToolBarFileController file = _selectedToolbarSet.ToolbarFileController();
        command.MenuText = string.Format(Localization.LocalizeString("Close {0}", this, 3200), file.File.Alias);
      }

      command.Executed += (s, e) =>
      {
        if (_selectedToolbarSet != null && _selectedToolbarSet.IsExternalRuiFileToolbar(out Guid fileId))
        {
          ToolBarFileController fileController = _selectedToolbarSet.ToolbarFileController();
          if (fileController != null && fileController.Modified)
          {
            string message = string.Format(Localization.LocalizeString("Save changes to {0}?", 2052), fileController.File.Alias);
            DialogResult result = MessageBox.Show(owner, message, MessageBoxButtons.YesNoCancel, MessageBoxType.Information, MessageBoxDefaultButton.Default);
            if (result == DialogResult.Cancel)
              return;
            if (result == DialogResult.Yes)
              FileSaveSelectedRUICommand(owner).Execute();
          }

          if (ToolBarFileController.UnlinkFile(fileId))
            RebuildToolbars(null, true);
        }
      };

      return command;
    }

    /// <summary>
    /// Removes all RUI file entries (except for Rhino Default) from tree control
    /// </summary>
    public Command FileCloseAllToolbarsRUICommand()
    {
      var command = new Command() { MenuText = Localization.LocalizeString("Close All", this, 3201) };
      command.Executed += (s, e) =>
      {
        List<Guid> idlist = new List<Guid>();
        IEnumerable<Tuple<string, ToolBarFileController>> sdlist = ToolBarFileController.GetControllerList(true);
        if (sdlist != null)
        {
          foreach (var item in sdlist)
          {
            (_, ToolBarFileController fileController) = item;
            if (fileController.File != null && fileController.File.FileSource == RuiFileSource.File)
              idlist.Add(fileController.FileId);
          }
        }

        bool changed = false;
        foreach (Guid id in idlist)
        {
          if (ToolBarFileController.UnlinkFile(id))
            changed = true;
        }
        if (changed)
          RebuildToolbars(null, true);
      };

      return command;
    }

    /// <summary>
    /// Saves any changes (which have not been saved) in the selected RUI file back to the original file location.
    /// </summary>
    public Command FileSaveSelectedRUICommand(Control owner)
    {
      var command = new Command() { MenuText = Localization.LocalizeString("Save", this, 3202) };

      command.Enabled = (_selectedToolbarSet != null && _selectedToolbarSet.IsExternalRuiFileToolbar(out Guid unusedFileId));
      if (command.Enabled && _selectedToolbarSet.ToolbarFileController() != null)
      {
        ToolBarFileController file = _selectedToolbarSet.ToolbarFileController();
        command.MenuText = string.Format(Localization.LocalizeString("Save {0}", this, 3203), file.File.Alias);
      }

      command.Executed += (s, e) =>
      {
        // The selection is checked again at execution, because it may have changed since the
        // Command was built.
        if (_selectedToolbarSet == null || !_selectedToolbarSet.IsExternalRuiFileToolbar(out Guid fileId))
          return;

        try
        {
          ToolBarFileController fileController = _selectedToolbarSet.ToolbarFileController();
          string path = fileController.File.Source;

          // If the file does exist, make sure it is not Read-only. Some RUI files could be Read-Only, example related network download.
          if (File.Exists(path) && new System.IO.FileInfo(path).IsReadOnly)
          {
            MessageBox.Show(owner, Localization.LocalizeString("Read-only files cannot be saved.", 4811), Localization.LocalizeString("File Save Error", this, 2313), MessageBoxButtons.OK, MessageBoxType.Error, MessageBoxDefaultButton.Default);
            return;
          }

          string message = string.Format(Localization.LocalizeString("File saved to\n{0}", this, 2310), path);
          if (fileController.File.MajorVersion < 5)
          {
            // if we are saving a legacy RUI, copy to a `.7.rui` file if one doesn't exist
            string filename = fileController.File.Source;
            if(File.Exists(filename) && filename.EndsWith(".rui", StringComparison.OrdinalIgnoreCase))
            {
              // Only the final ".rui" is replaced; the extension test above ignores case, so
              // "TOOLS.RUI" also becomes "TOOLS.7.rui".
              int index = filename.Length - ".rui".Length;
              string backupName = filename.Substring(0, index) + ".7.rui";
              if (!File.Exists(backupName))
              {
                // if a previous version backup does not exist already, make one
                File.Copy(filename, backupName, true);

                // inform the user about the backup
                message = string.Format(Localization.LocalizeString("File saved to\n{0}\n\nOriginal Rhino 7 RUI backed up to\n{1}", this, 3215), fileController.File.Source, backupName);
              }
            }
          }
          if (ToolbarSettings.UseNewToolbars)
          {
            // Under the new toolbar system, a file missing from the cache is not written, yet the
            // success message below is still shown.
            if (RuiCache.GlobalInstance.TryGetRuiFile(fileController.FileId, out Rhino.UI.Internal.TabPanels.IO.RuiFile ruiFile))
            {
              RuiFileSerializer ruiFileSerializer = new RuiFileSerializer(ruiFile);
              ruiFileSerializer.TrySerialize();
            }
          }
          else
          {
            fileController.UpdateSourceFile();
          }
          MessageBox.Show(owner, message, Localization.LocalizeString("Update Original File", this, 2311), MessageBoxButtons.OK, MessageBoxType.Information);
        }
        catch (Exception ex)
        {
          TabPanelUtilities.DumpException(ex);
          MessageBox.Show(owner, Localization.LocalizeString("Error saving the selected file.", this, 2312), Localization.LocalizeString("File Save Error", this, 2313), MessageBoxButtons.OK, MessageBoxType.Error, MessageBoxDefaultButton.Default);
        }
      };

      return command;
    }

    /// <summary>
    /// Displays a dialog with information about the selected RUI file.
    /// </summary>
    public Command FilePropertiesRUICommand(Control owner)
    {
      var command = new Command() { MenuText = Localization.LocalizeString("Properties...", this, 3204) };

      command.Enabled = (_selectedToolbarSet != null && _selectedToolbarSet.IsExternalRuiFileToolbar(out Guid unusedFileId));
      command.Executed += (s, e) =>
      {
        if (_selectedToolbarSet == null)
          return;

        ToolBarFileController fileController = _selectedToolbarSet.ToolbarFileController();
        MessageBox.Show(owner, Localization.LocalizeString("Path: ", this, 3205) + fileController.File.Source, Localization.LocalizeString("Properties", this, 3206), MessageBoxButtons.OK);
      };
      return command;
    }

    #endregion // toolbar operations

    #region edit operations

    /// <summary>
    /// Enabled only when more than one entry is selected at build time. The counting loop exists
    /// because the list is read as a sequence. Execution gathers the toolbar controllers of every
    /// selected entry, so a selected group contributes all its toolbars. Duplicates are dropped by
    /// Id, keeping the order first seen. Example: group {A, B} plus toolbar B gives [A, B, B],
    /// which becomes [A, B].
    /// </summary>
    public Command EditNewGroupCommand(ToolbarListControl toolbarList)
    {
      var command = new Command() { MenuText = Localization.LocalizeString("New Group", this, 3170) };
      int count = 0;
      if (null != _selectedToolbarEntries)
      {
        foreach (var entry in _selectedToolbarEntries)
          count++;
      }
      command.Enabled = count > 1;
      command.Executed += (s, e) =>
      {
        var toolbarFileController = _selectedToolbarSet?.ToolbarFileController();
        if (toolbarFileController == null)
          return;

        var ruiFile = toolbarFileController.File;
        if (ruiFile == null || ruiFile.ToolBarGroups == null)
          return;

        List<ToolBarController> toolbarControllers = new List<ToolBarController>();

        foreach (var entry in _selectedToolbarEntries)
        {
          var toolbarControllersInEntry = entry.GetToolBarControllers();
          toolbarControllers.AddRange(toolbarControllersInEntry);
        }

        // remove duplicates before building the new group
        var seen = new HashSet<Guid>();
        var deduped = new List<ToolBarController>();
        foreach (ToolBarController tbcontroller in toolbarControllers)
        {
          if (!seen.Contains(tbcontroller.Id))
          {
            seen.Add(tbcontroller.Id);
            deduped.Add(tbcontroller);
          }
        }
        toolbarControllers = deduped;

        if (toolbarControllers.Count < 1)
          return;

        // After the group is added to the file, it is given tab panels for the document. The list
        // is rebuilt on the same file, and the new group's row is found by its undecorated name so
        // that editing can start in column 2.
        RuiToolBarGroup group = ruiFile.ToolBarGroups.AddNewToolBarGroup(toolbarControllers, null);
        if (group != null)
        {
          TabPanelCollection.Create(Document, group);
          RebuildToolbars(toolbarFileController, true);
          int idx = -1;
          if (_selectedToolbarSet != null)
          {
            var entries = _selectedToolbarSet.Entries();
            for (int ii = 0; ii < entries.Count; ii++)
            {
              if (string.Equals(group.Text.Text, entries[ii].UndecoratedName, StringComparison.Ordinal))
              {
                idx = ii;
                break;
              }
            }
            if (idx >= 0 && (null != toolbarList))
            {
              toolbarList.BeginEdit(idx, 2);
            }
          }
        }
      };
      return command;
    }

    /// <summary>
    /// Creates an empty, uniquely named toolbar in the selected file. NewToolBar needs at least one
    /// macro, so a do-nothing macro is added first, and both the resulting first item and that
    /// macro are deleted right away. The list is then rebuilt, and the new row is found by exact
    /// name so that editing can start in column 2.
    /// </summary>
    public Command EditNewToolbarCommand(ToolbarListControl toolbarList)
    {
      var command = new Command() { MenuText = Localization.LocalizeString("New Toolbar", this, 3171), Enabled = _selectedToolbarSet != null };

      command.Executed += (s, e) =>
      {
        var toolbarFileController = _selectedToolbarSet?.ToolbarFileController();
        if (toolbarFileController == null)
          return;

        ToolBarFileViewModel tempToolbarFile = new ToolBarFileViewModel(toolbarFileController.File.Alias, toolbarFileController);
        MacroViewModel dummymacro = new MacroViewModel(tempToolbarFile);
        if (tempToolbarFile.AddNewMacro(dummymacro))
        {
          // by default the new two calls will make us a macro that does nothing
          MacroController macrocontroller = toolbarFileController.Macros.AddNewMacro(dummymacro);
          if (macrocontroller != null)
          {
            ToolBarController toolbarController = toolbarFileController.ToolBars.NewToolBar(new List<MacroController> { macrocontroller });
            if (toolbarController != null)
            {
              // make a new toolbar  and delete the first empty item because
              // a new toolbar starts with one empty item
              ToolBarItemController item = toolbarController.ItemAt(0);
              if (item != null)
              {
                toolbarController.DeleteItem(item, true);
                toolbarFileController.Macros.DeleteItem(macrocontroller.Id, false);
              }

              // now we go ahead and start a label edit after the list is rebuilt
              // the item control for this should be in the toolbar list at this point...
              toolbarController.Text.Text = toolbarFileController.ToolBars.MakeToolBarNameUnique("Toolbar");
              // The name is made unique before the rebuild, so the ordinal name search below finds
              // this toolbar rather than another one called "Toolbar".
              RebuildToolbars(toolbarFileController, true);
              int idx = -1;
              if (_selectedToolbarSet != null)
              {
                var entries = _selectedToolbarSet.Entries();
                for (int ii = 0; ii < entries.Count; ii++)
                {
                  if (string.Equals(toolbarController.Text.Text, entries[ii].Name, StringComparison.Ordinal))
                  {
                    idx = ii;
                    break;
                  }
                }
              }
              if (idx >= 0)
              {
                toolbarList.BeginEdit(idx, 2);
              }
            }
          }
        }
      };
      return command;
    }

    /// <summary>
    /// Enabled when the selection includes at least one toolbar or group. On execution, only those
    /// entries are counted and confirmation is asked once. An entry with a toolbar controller
    /// deletes the toolbar; otherwise its group is removed. The selection is then cleared before
    /// the rebuild, so no stale entries survive it.
    /// </summary>
    public Command EditDeleteToolbarOrGroupCommand()
    {
      var command = new Command() { MenuText = Localization.LocalizeString("Delete...", this, 3172) };
      bool enableCommandout = false;
      if (_selectedToolbarSet != null && null != _selectedToolbarEntries)
      {
        foreach(var entry in _selectedToolbarEntries)
        {
          if (entry.IsGroup() || entry.IsToolbar())
          {
            enableCommandout = true;
            break;
          }
        }
      }
      command.Enabled = enableCommandout;
      command.Executed += (s, e) =>
      {
        var toolbarFileController = _selectedToolbarSet?.ToolbarFileController();
        if (toolbarFileController == null)
          return;

        var ruiFile = toolbarFileController.File;
        if (ruiFile == null || ruiFile.ToolBarGroups == null)
          return;

        int deleteCount = 0;
        List<ToolBarController> toolbarControllers = new List<ToolBarController>();

        foreach (var entry in _selectedToolbarEntries)
        {
          var toolbarController = entry.ToolbarController();
          if (toolbarController != null)
            toolbarControllers.Add(toolbarController);
          var group = entry.ToolbarGroup();
          if (null != toolbarController || null != group)
            deleteCount++;
        }

        if (deleteCount < 1)
          return;

        string message = null;

        // The message names the toolbar only when exactly one toolbar and nothing else is being
        // deleted. A single selected group gets the counted form, "Delete 1 toolbars?".
        if (toolbarControllers.Count == 1 && deleteCount == 1)
          message = string.Format(Localization.LocalizeString("Delete '{0}'?\nThis action can not be undone.", this, 3207), toolbarControllers[0].TextString);
        else
          message = string.Format(Localization.LocalizeString("Delete {0} toolbars?\nThis action can not be undone.", this, 3208), deleteCount);

        if (MessageBox.Show(message, MessageBoxButtons.YesNo, MessageBoxType.Question, MessageBoxDefaultButton.No) == DialogResult.Yes)
        {
          foreach (var entry in _selectedToolbarEntries)
          {
            var toolbarController = entry.ToolbarController();
            if (toolbarController != null)
            {
              toolbarFileController.ToolBars.Delete(toolbarController, true);
            }
            else
            {
              var group = entry.ToolbarGroup();
              if (group != null)
              {
                toolbarFileController.File.ToolBarGroups.RemoveItem(group.Id);
              }
            }
          }

          // Clearing through the property also raises CurrentEditControl, so the edit area drops
          // the deleted toolbar's panel.
          SelectedToolbarEntries = null;
          RebuildToolbars(toolbarFileController, true);
        }
      };

      return command;
    }
    #endregion // edit operations

    /// <summary>
    /// Opens the macro browser owned by the given control, with empty ids passed for both id
    /// arguments.
    /// </summary>
    public Command ToolsMacroEditor(Control owner)
    {
      var command = new Command() { MenuText = "Macro Library..." };
      command.Executed += (s, e) =>
      {
        MacroController[] macros;
        TabPanels.Controls.MacroBrowser.Show(owner, Guid.Empty, Guid.Empty, false, true, out macros);
      };
      return command;
    }

    #region private classes

    /// <summary>
    /// One entry in the toolbar-set list, wrapping a single file controller. Its text is the file
    /// alias and cannot be changed through IListItem. Its key is the file id as a string.
    /// </summary>
    class ToolbarSet : IListItem
    {
      private ToolBarFileController _controller;
      private List<ToolbarListControl.Entry> _entries;
      private RhinoDoc _doc;

      public ToolbarSet(ToolBarFileController controller, RhinoDoc doc)
      {
        _controller = controller;
        _doc = doc;
      }
      #region IListItem member variables
      string IListItem.Text { get => _controller.File.Alias; set { } }
      string IListItem.Key => _controller.FileId.ToString();

      #endregion
      #region public methods
      /// <summary>
      /// Built on first call and cached for the life of this set. Groups come first, skipping
      /// groups with no toolbars, followed by every toolbar the controller iterates, and the whole
      /// list is then sorted by Entry.CompareTo. Later edits to the file are not reflected until
      /// RebuildToolbars creates new sets.
      /// </summary>
      public List<ToolbarListControl.Entry> Entries()
      {
        if (_entries == null)
        {
          _entries = new List<ToolbarListControl.Entry>();
          if (_controller != null)
          {
            RuiToolBarGroupCollection groups = null;
            if (_controller.File != null)
            {
              groups = _controller.File.ToolBarGroups;
            }
            if (groups != null)
            {
              foreach (RuiToolBarGroup group in groups)
              {
                if (group.Count < 1)
                  continue;

                ToolbarListControl.Entry entry = new ToolbarListControl.Entry(group, _controller, _doc);
                _entries.Add(entry);
              }
            }
            _controller.ToolBars.IterateToolBars(true, (Guid id, ToolBarController tbcontroller) =>
            {
              ToolbarListControl.Entry entry = new ToolbarListControl.Entry(tbcontroller, _doc);
              _entries.Add(entry);
            });
          }
          _entries.Sort((a, b) => { return a.CompareTo(b); });
        }
        return _entries;
      }

      /// <summary>
      /// Counts File and PlugInFolder sources as external and returns their FileId. Any other
      /// source, or a missing controller or file, gives false with Guid.Empty.
      /// </summary>
      public bool IsExternalRuiFileToolbar(out Guid fileId)
      {
        fileId = Guid.Empty;
        if (_controller != null && _controller.File != null)
        {
          if (_controller.File.FileSource == RuiFileSource.File || _controller.File.FileSource == RuiFileSource.PlugInFolder)
          {
            fileId = _controller.FileId;
            return true;
          }
        }
        return false;
      }

      public ToolBarFileController ToolbarFileController()
      {
        return _controller;
      }
      #endregion
    }

    /// <summary>
    /// List item like ToolbarSet, but its entries hold only toolbars, with no groups, and are
    /// sorted by name alone. Path is non-empty only for File sources.
    /// </summary>
    class ToolbarCollectionItem : IListItem
    {
      private ToolBarFileController _controller;
      private List<ToolbarListControl.Entry> _toolbarEntries;
      private RhinoDoc _doc;

      public ToolbarCollectionItem(ToolBarFileController controller, RhinoDoc doc)
      {
        _controller = controller;
        _doc = doc;
      }
      public string Path
      {
        get
        {
          if (_controller.File.FileSource == RuiFileSource.File)
            return _controller.File.Source;
          return string.Empty;
        }
      }
      public List<ToolbarListControl.Entry> ToolbarEntries()
      {
        if (_toolbarEntries == null)
        {
          _toolbarEntries = new List<ToolbarListControl.Entry>();
          _controller.ToolBars.Iterate( (Guid id, ToolBarController tbcontroller) =>
          {
            ToolbarListControl.Entry entry = new ToolbarListControl.Entry(tbcontroller, _doc);
            _toolbarEntries.Add(entry);
          });
          // Sorted with string.CompareTo on Name, which uses culture-sensitive comparison rather
          // than the entry's own ordering.
          _toolbarEntries.Sort((a,b) => { return a.Name.CompareTo(b.Name); });
        }
        return _toolbarEntries;
      }

      #region IListItem member variables
      string IListItem.Text { get => _controller.File.Alias; set { } }
      string IListItem.Key => _controller.FileId.ToString();

      #endregion

    }
    #endregion
  }
}
