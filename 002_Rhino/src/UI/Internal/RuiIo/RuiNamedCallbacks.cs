/*
 * Registers named callbacks through which a host asks for toolbar, group and macro data. It also
 * accepts custom macro definitions. Every query callback reads from CoreToolBarFiles, a
 * platform-filtered list of RUI files that is built once and then cached. Each callback reads its
 * inputs from NamedParametersEventArgs and writes its results back into the same args. Lists of
 * values are sent as parallel string lists that share one index per item.
 */
using Rhino.Runtime;
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.RuiIo
{
  internal class RuiNamedCallbacks
  {
    /// <summary>
    /// Must run before the host calls any of these names. The string names are the contract with
    /// the host side.
    /// </summary>
    internal static void SetNamedCallbacks()
    {
      HostUtils.RegisterNamedCallback("Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetGroupList", GetGroupList);
      HostUtils.RegisterNamedCallback("Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetMacroList", GetMacroList);
      HostUtils.RegisterNamedCallback("Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetToolBarList", GetToolBarList);

      HostUtils.RegisterNamedCallback("Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetGroup", GetGroup);
      HostUtils.RegisterNamedCallback("Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetToolBar", GetToolBar);
      HostUtils.RegisterNamedCallback("Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetMacro", GetMacro);

      HostUtils.RegisterNamedCallback("Rhino.UI.RuiIo.ToolBarNamedCallbacks.MRToolPaletteCollectionManager.addCustomMacros", AddCustomMacMacros); 
    }

    /// <summary>
    /// Filled lazily on the first read of CoreToolBarFiles and never rebuilt afterwards.
    /// </summary>
    private static RuiFile[] _coreToolBars;

    internal static RuiFile[] CoreToolBarFiles
    {
      get
      {
        if (_coreToolBars == null)
        {
          var list = new List<RuiFile>();
          // The default file goes first, so lookups that stop at the first match prefer it.
          var theOneMacToolBarsFile = RuiDefaultRui.File;
          if (theOneMacToolBarsFile != null)
            list.Add(theOneMacToolBarsFile);

          // Adds every other file, skipping the default instance itself. On macOS it skips sources
          // whose lowercase path contains "win", and on Windows it skips sources containing "mac".
          // For example, a source "Tools_Win.rui" is excluded on macOS. The test is a plain
          // substring match, so any path that happens to contain those letters is excluded too.
          foreach (var file in RuiDefaultRui.Files)
            if (!ReferenceEquals(theOneMacToolBarsFile, file))
              if (!HostUtils.RunningOnOSX || !file.Source.ToLower().Contains("win"))
                if (!HostUtils.RunningOnWindows || !file.Source.ToLower().Contains("mac"))
                  list.Add(file);
          _coreToolBars = list.ToArray();
        }
        return _coreToolBars;
      }
    }

    /// <summary>
    /// Looks up the group by args "id". A missing group only sets success to false and writes
    /// nothing else.
    /// </summary>
    internal static void GetGroup(object sender, NamedParametersEventArgs args)
    {
      var group = args.GetToolBarGroup();
      var success = true;
      if (group == null)
        success = false;
      else
      {
        args.Set("hide_single_tab", group.HideSingleTab);

        args.SetGuid("active_tool_bar_group", group.ActiveToolBarId);

        args.Set("text", group.Text);

        var tool_bar_id = new List<string>();
        var guid = new List<string>();
        var text = new List<string>();
        var minor_version = new List<string>();

        // The four lists grow together, so index i in each list describes the same group item.
        // Only items supported on the current platform are visited.
        group.Iterate((key, value) =>
        {
          guid.Add(key.String());
          tool_bar_id.Add(value.ToolBarId.String());
          text.Add(value.Text.String());
          minor_version.Add(value.MinorVersion.ToString());
        });

        args.Set("item.tool_bar_id", tool_bar_id);
        args.Set("item.guid", guid);
        args.Set("item.text", text);
        args.Set("item.minor_version", minor_version);
      }
      args.SetSuccess(success);
    }

    /// <summary>
    /// Writes the toolbar header and then one entry per non-separator button. An unknown id sets
    /// only success=false.
    /// </summary>
    internal static void GetToolBar(object sender, NamedParametersEventArgs args)
    {
      var toolBar = args.GetToolBar();

      var success = true;
      if (toolBar == null)
        success = false;
      else
      {
        args.SetGuid(toolBar.Id);
        args.SetBitmapId(toolBar.BitmapId);
        args.SetText(toolBar.Text);

        var left_macro_id = new List<string>();
        var right_macro_id = new List<string>();
        var guid = new List<string>();
        var text = new List<string>();
        var linked_tool_bar = new List<string>();

        toolBar.Iterate((key, value) =>
        {
          // Separators are left out, so list indexes count buttons only and do not match item
          // positions in the toolbar.
          if (value.ButtonType != ToolbarItemButtonType.Separator)
          {
            left_macro_id.Add(value.LeftMacroId.String());
            right_macro_id.Add(value.RightMacroId.String());
            // A linked toolbar uses the empty-string form, so "no link" arrives as "". Macro ids
            // that are Guid.Empty arrive as the all-zero Guid text.
            linked_tool_bar.Add(value.LinkedToolBarId.String(true));
            guid.Add(key.String());
            text.Add(value.Text.String());
          }
        });

        // These key names must match exactly what the host reads back.
        args.Set("item.item.left_macro_id", left_macro_id);
        args.Set("item.right_macro_id.guid", right_macro_id);
        args.Set("item.linked_tool_bar.guid", linked_tool_bar);
        args.Set("item.guid", guid);
        args.Set("item.text", text);
      }
      args.SetSuccess(success);
    }

    /// <summary>
    /// Lists the toolbars of all core files in file order. ids and text stay index-aligned.
    /// Duplicate ids across files appear once for each file.
    /// </summary>
    internal static void GetToolBarList(object sender, NamedParametersEventArgs args)
    {
      var ids = new List<string>();
      var text = new List<string>();

      foreach (var file in CoreToolBarFiles)
      {
        file.ToolBars.Iterate((key, value) =>
        {
          ids.Add(key.String());
          text.Add(value.Text.String());
        });
      }

      args.Set("ids", ids);
      args.Set("text", text);
    }

    internal static void GetGroupList(object sender, NamedParametersEventArgs args)
    {
      var ids = new List<string>();
      var text = new List<string>();

      foreach (var file in CoreToolBarFiles)
      {
        file.ToolBarGroups.Iterate((key, value) =>
        {
          ids.Add(key.String());
          text.Add(value.Text.String());
        });
      }

      args.Set("ids", ids);
      args.Set("text", text);
    }

    /// <summary>
    /// Only macro ids are returned. The host fetches the details per id through GetMacro.
    /// </summary>
    internal static void GetMacroList(object sender, NamedParametersEventArgs args)
    {
      var ids = new List<string>();
      foreach (var file in CoreToolBarFiles)
      {
        file.Macros.Iterate((key, value) =>
        {
          if (RuiCurrentSupportedPlatform.IsSupported(value.SupportedPlatforms))
            ids.Add(key.String());
        });
      }
      args.Set("ids", ids);
    }

    /// <summary>
    /// Writes the macro fields for args "id". On macOS, a matching shortcut action replaces the
    /// script and a shortcut key is added.
    /// </summary>
    internal static void GetMacro(object sender, NamedParametersEventArgs args)
    {
      try
      {
        var macro = args.GetToolBarMacro();
        var success = true;
        if (macro == null)
          success = false;
        else
        {
          args.Set("script", macro.Script);

          args.Set("help_text", macro.HelpText);
          args.Set("button_text", macro.ButtonText);
          args.Set("text", macro.Text);
          args.Set("tooltip", macro.ToolTip);

          args.SetGuid(macro.Id);

          args.SetBitmapId(macro.BitmapId);

          if (HostUtils.RunningOnOSX)
          {
            // Both lookups use the script after RuiMacShortcuts.TrimScript. An empty trimmed
            // script skips the lookups.
            var shortcuts = RuiMacShortcuts.Shortcuts;
            var trimmedScript = RuiMacShortcuts.TrimScript(macro.Script);

            if (!string.IsNullOrEmpty(trimmedScript))
            {
              if (shortcuts.Actions.TryGetValue(trimmedScript, out var action))
                args.Set("script", action);
            }

            if (!string.IsNullOrEmpty(trimmedScript))
            {
              if (shortcuts.Items.TryGetValue(trimmedScript, out var shortcut))
                args.Set("shortcut", shortcut);
            }
          }
        }
        args.SetSuccess(success);
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Creates a custom macro collection only when all ten parameters are present. If any parameter
    /// is missing, nothing happens and no result is written. Exceptions are swallowed.
    /// </summary>
    internal static void AddCustomMacMacros(object sender, NamedParametersEventArgs args)
    {
      try
      {
        if(args.TryGetString("collectionName", out var collectionName)
            && args.TryGetString("collectionId", out var collectionId)
            && args.TryGetStrings("identifiers", out var identifiers)
            && args.TryGetStrings("bitmapID", out var bitmapIDs)
            && args.TryGetStrings("script", out var scripts)
            && args.TryGetStrings("text", out var texts)
            && args.TryGetStrings("buttonText", out var buttonTexts)
            && args.TryGetStrings("menuText", out var menuTexts)
            && args.TryGetStrings("helpText", out var helpTexts)
            && args.TryGetStrings("toolTip", out var toolTips))
        {
          RuiFile.CreateMacCustom(collectionName, collectionId, identifiers, bitmapIDs, scripts, texts, buttonTexts, menuTexts, helpTexts, toolTips);
        }

      }
      catch (Exception)
      {
      }
    }
  }
}
