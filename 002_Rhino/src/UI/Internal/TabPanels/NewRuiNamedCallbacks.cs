/*
 * Exposes the cached RUI toolbar data to the host through named callbacks. SetNamedCallbacks
 * registers each handler under a string name, and each handler reads its request parameters from
 * NamedParametersEventArgs and writes its results back into the same args. The list handlers walk
 * RuiCache.GlobalInstance and return parallel lists, so index i in every list describes the same
 * object. The detail handlers parse an "id" parameter with GetId, look the object up with
 * TryGetChild, write its fields and then set a "success" flag. The host can reach a handler by
 * name only after SetNamedCallbacks has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels
{
  static class NewRuiNamedCallbacks
  {
    /// <summary>
    /// The host finds each handler by its string key, so changing a key string breaks that link
    /// even when the C# method itself is unchanged.
    /// </summary>
    internal static void SetNamedCallbacks()
    {
      HostUtils.RegisterNamedCallback("Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetGroupList", GetGroupList);
      HostUtils.RegisterNamedCallback("Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetToolBarList", GetToolBarList);
      HostUtils.RegisterNamedCallback("Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetMacroList", GetMacroList);
      HostUtils.RegisterNamedCallback("Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetGroup", GetGroup);
      HostUtils.RegisterNamedCallback("Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetToolBar", GetToolBar);
      HostUtils.RegisterNamedCallback("Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetMacro", GetMacro);
      HostUtils.RegisterNamedCallback("Rhino.UI.RuiIo.ToolBarNamedCallbacks.MRToolPaletteCollectionManager.addCustomMacros", AddCustomMacMacros);
    }

    internal static void GetGroupList(object sender, NamedParametersEventArgs args)
    {
      var ids = new List<string>();
      var text = new List<string>();
      // Groups from every file in the cache are concatenated in file order, and ids and text are
      // added together so the two lists stay the same length.
      foreach (var file in RuiCache.GlobalInstance.Files)
      {
        foreach (var group in file.GetGroups(true))
        {
          ids.Add(group.Id.ToString());
          text.Add(group.Name.GetText());
        }
      }
      args.Set("ids", ids);
      args.Set("text", text);
    }

    internal static void GetToolBarList(object sender, NamedParametersEventArgs args)
    {
      var ids = new List<string>();
      var text = new List<string>();

      foreach (var toolbar in RuiCache.GlobalInstance.GetToolbars(true))
      {
        ids.Add(toolbar.Id.ToString());
        text.Add(toolbar.Name.GetText());
      }
      args.Set("ids", ids);
      args.Set("text", text);
    }

    internal static void GetMacroList(object sender, NamedParametersEventArgs args)
    {
      var ids = new List<string>();

      // Only ids are returned here; GetMacro supplies the script and text for a single id.
      foreach (var macro in RuiCache.GlobalInstance.GetMacros(true))
        ids.Add(macro.Id.ToString());

      args.Set("ids", ids);
    }

    internal static void GetGroup(object sender, NamedParametersEventArgs args)
    {
      // The result of TryGetChild is reported as success, but fields are written only when group
      // is non-null. A missing or unparsable id reaches the lookup as Guid.Empty.
      var success = RuiCache.GlobalInstance.TryGetChild(args.GetId(), out NewToolbarGroup group);
      if (group != null)
      {
        args.Set("hide_single_tab", ToolbarSettings.Instance.Tabs.HideSingleTabWhenDocked);
        args.Set("active_tool_bar_group", group.SelectedId.ToString().ToLowerInvariant());
        args.Set("text", group.Name.GetText());

        var ids = new List<string>();
        var guid = new List<string>();
        var text = new List<string>();
        var minorVersion = new List<string>();

        foreach (var toolbar in group.Toolbars)
        {
          // Ids in the detail callbacks are lower-cased, while the list callbacks send them in the
          // default Guid.ToString format. The minor version is the one the RUI writer gives each
          // group item.
          ids.Add(toolbar.Id.ToString().ToLowerInvariant());
          // First throws if no group item refers to this toolbar, so every toolbar in
          // group.Toolbars needs a matching entry in group.Items.
          guid.Add(group.Items.First(item => item.ToolbarId == toolbar.Id).ItemId.ToString().ToLowerInvariant());
          text.Add(toolbar.Name.GetText());
          minorVersion.Add("1");
        }
        args.Set("item.tool_bar_id", ids);
        args.Set("item.guid", guid);
        args.Set("item.text", text);
        args.Set("item.minor_version", minorVersion);
      }
      args.SetSuccess(success);
    }

    internal static void GetToolBar(object sender, NamedParametersEventArgs args)
    {
      var success = RuiCache.GlobalInstance.TryGetChild(args.GetId(), out NewToolBar bar);
      if (bar != null)
      {
        args.Set("guid", bar.Id.ToString().ToLowerInvariant());
        args.Set("text", bar.Name.GetText());

        var left_macro_id = new List<string>();
        var right_macro_id_guidList = new List<string>();
        var guidList = new List<string>();
        var textList = new List<string>();
        var linked_tool_bar_guidList = new List<string>();

        foreach (var item in bar.Items)
        {
          // Separators are skipped, so these lists can be shorter than bar.Items: five items
          // including two separators give lists of three.
          if (item.Style != ButtonStyle.Separator)
          {
            // An absent left or right macro is sent as Guid.Empty's text instead of null, so each
            // button keeps exactly one entry in each list.
            left_macro_id.Add(item.Left?.Id.ToString().ToLowerInvariant() ?? Guid.Empty.ToString());
            right_macro_id_guidList.Add(item.Right?.Id.ToString().ToLowerInvariant() ?? Guid.Empty.ToString());
            // An unset link is sent as an empty string, unlike the macro slots above, which send
            // Guid.Empty's text.
            var linkString = item.Link.Id == Guid.Empty ? string.Empty : item.Link.Id.ToString().ToLowerInvariant();
            linked_tool_bar_guidList.Add(linkString);
            guidList.Add(item.Id.ToString().ToLowerInvariant());
            textList.Add(item.Name.GetText());
          }
        }

        args.Set("item.item.left_macro_id", left_macro_id);
        args.Set("item.right_macro_id.guid", right_macro_id_guidList);
        args.Set("item.linked_tool_bar.guid", linked_tool_bar_guidList);
        args.Set("item.guid", guidList);
        args.Set("item.text", textList);
      }
      args.SetSuccess(success);
    }

    internal static void GetMacro(object sender, NamedParametersEventArgs args)
    {
      var success = RuiCache.GlobalInstance.TryGetChild(args.GetId(), out ToolbarMacro macro);
      if (macro != null)
      {
        args.Set("script", macro.Script);
        args.Set("text", macro.GetMenuText());
        args.Set("guid", macro.Id.ToString().ToLowerInvariant());
      }
      args.SetSuccess(success);
    }

    internal static void AddCustomMacMacros(object sender, NamedParametersEventArgs args)
    {
      // If any required parameter is missing, the handler returns at once without writing anything
      // to args, not even a success flag; toolTip alone is read without a check.
      if (!args.TryGetString("collectionName", out var collectionName))
        return;
      if (!args.TryGetString("collectionId", out var collectionId))
        return;
      if (!args.TryGetStrings("identifiers", out var identifiers))
        return;
      if (!args.TryGetStrings("bitmapID", out var bitmap))
        return;
      if (!args.TryGetStrings("script", out var script))
        return;
      if (!args.TryGetStrings("text", out var text))
        return;
      if (!args.TryGetStrings("buttonText", out var buttonText))
        return;
      if (!args.TryGetStrings("menuText", out var menuText))
        return;
      if (!args.TryGetStrings("helpText", out var helpText))
        return;
      args.TryGetStrings("toolTip", out var toolTip);

    }
    /// <summary>
    /// An absent "id", an empty string and a string such as "not-a-guid" all give Guid.Empty; any
    /// format that Guid.TryParse accepts is returned parsed.
    /// </summary>
    public static Guid GetId(this NamedParametersEventArgs args)
    {
      if (!args.TryGetString("id", out var id) || String.IsNullOrEmpty(id))
        return Guid.Empty;

      if (Guid.TryParse(id, out var toolbarID))
        return toolbarID;

      return Guid.Empty;
    }

    /// <summary>
    /// The detail handlers call this last, after their data fields, passing the lookup result
    /// stored under the "success" key.
    /// </summary>
    public static void SetSuccess(this NamedParametersEventArgs args, bool success)
    {
      args.Set("success", success);
    }
  }
}
