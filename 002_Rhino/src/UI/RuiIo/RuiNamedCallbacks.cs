/*
 * Exposes the toolbar data of the default RUI files to the host through named callbacks.
 * SetNamedCallbacks registers six handlers under fixed names. Each handler reads what it needs
 * from the NamedParametersEventArgs, searches CoreToolBarFiles, and writes results back into the
 * same args as strings or parallel string lists. Guids are rendered in lower case, and missing
 * texts become empty strings. The list handlers never set a success value; the three single-object
 * handlers set success to false when the id is not found.
 */
using Rhino.Runtime;
using System;
using System.Collections.Generic;

namespace Rhino.UI.RuiIo
{
  using Runtime = Rhino.Runtime;
  static class Extensions
  {
    #region Guid

    public static string String(this Guid guid)
    {
      // Produces the default hyphenated guid form in lower case, for example for ids sent to the
      // host.
      return guid.ToString().ToLower();
    }

    public static void SetGuid(this NamedParametersEventArgs args, string key, Guid guid)
    {
      args.Set(key, guid.String());
    }

    public static void SetGuid(this NamedParametersEventArgs args, Guid guid)
    {
      args.Set(RuiObject.ObjectKey.Id, guid.String());
    }
    public static void SetBitmapId(this NamedParametersEventArgs args, Guid guid)
    {
      args.Set(RuiMacro.Key.BitmapId, guid.String());
    }
    #endregion

    #region RuiText

    public static string String(this RuiText text)
    {
      // As an extension method this works on a null receiver; a null RuiText, or one with no
      // strings, yields an empty string.
      return text?.Text ?? "";
    }

    public static void SetText(this NamedParametersEventArgs args, RuiText text)
    {
      args.Set(RuiObject.ObjectKey.Text, text.String());
    }

    public static void Set(this NamedParametersEventArgs args, string key, RuiText text)
    {
      args.Set(key, text.String());
    }

    #endregion

    #region success

    public static void SetSuccess(this NamedParametersEventArgs args, bool success)
    {
      args.Set("success", success);
    }

    #endregion

    #region get ToolBarGroup / ToolBar / Macro

    public static Guid GetId(this NamedParametersEventArgs args)
    {
      // A missing, empty or unparsable id all give Guid.Empty, which the lookups below treat as
      // not found.
      if (!args.TryGetString("id", out var guid) || string.IsNullOrEmpty(guid))
        return Guid.Empty;

      if (Guid.TryParse(guid, out var g))
        return g;

      return Guid.Empty;
    }

    public static RuiToolBarGroup GetToolBarGroup(this NamedParametersEventArgs args)
    {
      var id = args.GetId();

      if (id == Guid.Empty)
        return null;

      // Files are searched in CoreToolBarFiles order and the first match wins, so the core file
      // takes precedence when another file uses the same id.
      foreach (var file in RuiNamedCallbacks.CoreToolBarFiles)
      {
        if (file.ToolBarGroups.Collection.TryGetValue(id, out var group))
          return group;
      }
      return null;
    }

    public static RuiToolBar GetToolBar(this NamedParametersEventArgs args)
    {
      var id = args.GetId();
      if (id == Guid.Empty)
        return null;

      foreach (var file in RuiNamedCallbacks.CoreToolBarFiles)
      {
        if (file.ToolBars.Collection.TryGetValue(id, out var toolbar))
          return toolbar;
      }
      return null;
    }

    public static RuiMacro GetToolBarMacro(this NamedParametersEventArgs args)
    {
      var id = args.GetId();
      if (id == Guid.Empty)
        return null;

      foreach (var file in RuiNamedCallbacks.CoreToolBarFiles)
      {
        if (file.Macros.Collection.TryGetValue(id, out var macro))
          return macro;
      }
      return null;
    }

    #endregion
  }

  class RuiNamedCallbacks
  {
    static RuiFile[] _coreToolBars;

    #region SetNamedCallbacks

    internal static void SetNamedCallbacks()
    {
      // The host invokes handlers by these exact strings, so renaming one breaks that lookup.
      Runtime.HostUtils.RegisterNamedCallback(
        "Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetGroupList", GetGroupList);
      Runtime.HostUtils.RegisterNamedCallback(
       "Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetMacroList", GetMacroList);
      Runtime.HostUtils.RegisterNamedCallback(
        "Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetToolBarList", GetToolBarList);
      Runtime.HostUtils.RegisterNamedCallback(
        "Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetGroup", GetGroup);
      Runtime.HostUtils.RegisterNamedCallback(
        "Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetToolBar", GetToolBar);
      Runtime.HostUtils.RegisterNamedCallback(
        "Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetMacro", GetMacro);
    }

    #endregion

    #region CoreToolBarFiles

    internal static RuiFile[] CoreToolBarFiles
    {
      get
      {
        // The list is built once and cached in the static field. Later calls return the same array
        // even if the files in RuiDefaultRui change.
        if (_coreToolBars == null)
        {
          List<RuiFile> files = new List<RuiFile>();

          var coreFile = RuiDefaultRui.File;
          if (coreFile != null)
            files.Add(coreFile);

          var defaultRui = RuiDefaultRui.Files;
          foreach (var ruiFile in defaultRui)
          {
            // This is a reference comparison that keeps the core file from being added twice.
            if (coreFile == ruiFile) // skip core file, we have it already
              continue;

#pragma warning disable CS0618 // Type or member is obsolete
            // The platform filter matches any lower-cased source containing the substring, so on
            // macOS a source path containing, for example, "window" is also skipped.
            if (Runtime.HostUtils.RunningOnOSX &&
              ruiFile.Source.ToLower().Contains("win"))
              continue;

            if (Runtime.HostUtils.RunningOnWindows &&
              ruiFile.Source.ToLower().Contains("mac"))
              continue;
#pragma warning restore CS0618 // Type or member is obsolete

            files.Add(ruiFile);
          }
          _coreToolBars = files.ToArray(); // core
        }
        return _coreToolBars;
      }
    }
    #endregion

    #region getGroup

    internal static void GetGroup(object sender, Runtime.NamedParametersEventArgs args)
    {
      var group = args.GetToolBarGroup();
      bool success = true;
      if (group == null)
        success = false;
      else
      {
        args.Set("hide_single_tab", group.HideSingleTab);
        args.SetGuid("active_tool_bar_group", group.ActiveToolBarId);
        args.Set("text", group.Text);

        // The four lists are parallel: index i in each list describes the same group entry.
        List<string> ids = new List<string>();
        List<string> guids = new List<string>();
        List<string> text = new List<string>();
        List<string> minor_version = new List<string>();
        foreach (var kvp in group.Collection)
        {
          guids.Add(kvp.Key.String());
          ids.Add(kvp.Value.ToolBarId.String());
          text.Add(kvp.Value.Text.String());
          minor_version.Add(kvp.Value.MinorVersion.ToString());
        }
        args.Set("item.tool_bar_id", ids);
        args.Set("item.guid", guids);
        args.Set("item.text", text);
        args.Set("item.minor_version", minor_version);
      }
      args.SetSuccess(success);
    }

    #endregion

    #region getToolBar

    internal static void GetToolBar(object sender, Runtime.NamedParametersEventArgs args)
    {
      var toolBar = args.GetToolBar();
      bool success = true;
      if (toolBar == null)
        success = false;
      else
      {
        args.SetGuid(toolBar.Id);
        args.SetBitmapId(toolBar.BitmapId);
        args.SetText(toolBar.Text);

        List<string> left_macro_id = new List<string>();
        List<string> right_macro_id = new List<string>();
        List<string> guid = new List<string>();
        List<string> text = new List<string>();
        // Separators are skipped, so every list holds only buttons and the indices stay aligned.
        foreach (var kvp in toolBar.Collection)
        {
          if (kvp.Value.ButtonType == ToolbarItemButtonType.Separator)
            continue;

          left_macro_id.Add(kvp.Value.LeftMacroId.String());
          right_macro_id.Add(kvp.Value.RightMacroId.String());
          guid.Add(kvp.Key.String());
          text.Add(kvp.Value.Text.String());
        }
        args.Set("item.item.left_macro_id", left_macro_id);
        args.Set("item.right_macro_id.guid", right_macro_id);
        args.Set("item.guid", guid);
        args.Set("item.text", text);
      }
      args.SetSuccess(success);

    }

    #endregion

    #region getToolBarList

    internal static void GetToolBarList(object sender, Runtime.NamedParametersEventArgs args)
    {
      List<string> ids = new List<string>();
      List<string> text = new List<string>();
      // An id present in more than one file appears once per file.
      foreach (var file in CoreToolBarFiles)
      {
        foreach (var kvp in file.ToolBars.Collection)
        {
          ids.Add(kvp.Key.String());
          text.Add(kvp.Value.Text.String());
        }
      }
      args.Set("ids", ids);
      args.Set("text", text);
    }

    #endregion

    #region getGroups

    internal static void GetGroupList(object sender, Runtime.NamedParametersEventArgs args)
    {
      List<string> ids = new List<string>();
      List<string> text = new List<string>();
      foreach (var file in CoreToolBarFiles)
      {
        foreach (var kvp in file.ToolBarGroups.Collection)
        {
          ids.Add(kvp.Key.String());
          text.Add(kvp.Value.Text.String());
        }
      }
      args.Set("ids", ids);
      args.Set("text", text);
    }

    #endregion

    #region getMacros

    internal static void GetMacroList(object sender, Runtime.NamedParametersEventArgs args)
    {
      // Only ids are returned; the host gets each macro's details through GetMacro.
      List<string> ids = new List<string>();
      foreach (var file in CoreToolBarFiles)
      {
        foreach (var kvp in file.Macros.Collection)
        {
          ids.Add(kvp.Key.String());
        }
      }
      args.Set("ids", ids);
    }
    #endregion

    #region getMacro

    internal static void GetMacro(object sender, Runtime.NamedParametersEventArgs args)
    {
      try
      {
        var macro = args.GetToolBarMacro();
        bool success = true;
        if (macro == null)
          success = false;
        else
        {
          // The script is set here first and may be replaced below on macOS.
          args.Set("script", macro.Script);
          args.Set("help_text", macro.HelpText);
          args.Set("button_text", macro.ButtonText);
          args.Set("text", macro.Text);
          args.Set("tooltip", macro.ToolTip);
          args.SetGuid(macro.Id);
          args.SetBitmapId(macro.BitmapId);

          // this will fix the issue where some macros are not working on macOS

#pragma warning disable CS0618 // Type or member is obsolete
          if (Runtime.HostUtils.RunningOnOSX)
          {
#pragma warning restore CS0618 // Type or member is obsolete
            // On macOS the trimmed script is looked up in the shortcut tables. A match in Actions
            // replaces the script set above, and a match in Items adds a shortcut value.
            var shortcuts = RuiMacShortcuts.Shortcuts;
            var clean = RuiMacShortcuts.TrimScript(macro.Script);
            if (!string.IsNullOrEmpty(clean))
            {
              if (shortcuts.Actions.TryGetValue(clean, out var script))
                args.Set("script", script); 
              if (shortcuts.Items.TryGetValue(clean, out var shortcut))
                args.Set("shortcut", shortcut);
            }
          }
        }
        // If an exception is thrown earlier in the try block, this line is not reached and the
        // args carry no success value.
        args.SetSuccess(success);
      }
      catch (Exception)
      {
      }
    }

    #endregion
  }
}
