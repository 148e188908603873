/*
 * Extension helpers that let the named callbacks exchange data through NamedParametersEventArgs.
 * Guids are written as lowercase strings, and localized RuiText values are written as plain
 * strings. The "id" parameter is read back into a Guid, and that id is used to find toolbar
 * groups, toolbars or macros across RuiNamedCallbacks.CoreToolBarFiles. The files are searched in
 * their array order, and the first file that holds the id wins.
 */
using Rhino.Runtime;
using System;

namespace Rhino.UI.Internal.RuiIo
{
  internal static class Extensions
  {
    /// <summary>
    /// The string is lowercased so ids match whatever case the reader compares against.
    /// </summary>
    public static string String(this Guid guid) => guid.ToString().ToLower();

    /// <summary>
    /// Returns an empty string for Guid.Empty and the lowercase text for any other id.
    /// </summary>
    public static string String(this Guid guid, bool emptyStringIfGuidIsEmpty)
    {
      if (Guid.Empty == guid)
        return string.Empty;
      return guid.ToString().ToLower();
    }

    public static void SetGuid(this NamedParametersEventArgs args, string key, Guid guid) => args.Set(key, guid.String());

    public static void SetGuid(this NamedParametersEventArgs args, Guid guid) => args.Set("guid", guid.String());

    public static void SetBitmapId(this NamedParametersEventArgs args, Guid guid) => args.Set("bitmap_id", guid.String());

    /// <summary>
    /// A null RuiText gives "" instead of null. When text is present, the localized fallback of
    /// RuiText.Text decides which string is used.
    /// </summary>
    public static string String(this RuiText text) => text?.Text ?? "";

    public static void SetText(this NamedParametersEventArgs args, RuiText text) => args.Set("text", text.String());

    public static void Set(this NamedParametersEventArgs args, string key, RuiText text) => args.Set(key, text.String());

    public static void SetSuccess(this NamedParametersEventArgs args, bool success) => args.Set("success", success);

    /// <summary>
    /// Returns Guid.Empty when "id" is missing, empty or not a parsable Guid. Callers treat that
    /// value as "not found".
    /// </summary>
    public static Guid GetId(this NamedParametersEventArgs args)
    {
      if (!args.TryGetString("id", out var idString) || string.IsNullOrEmpty(idString))
        return Guid.Empty;
      if (Guid.TryParse(idString, out var id))
        return id;
      return Guid.Empty;
    }

    public static RuiToolBarGroup GetToolBarGroup(this NamedParametersEventArgs args)
    {
      var id = args.GetId();
      if (id == Guid.Empty)
        return null;
      // The first file whose group table holds the id wins. This means an earlier file in
      // CoreToolBarFiles hides a later file that has the same id.
      foreach (var file in RuiNamedCallbacks.CoreToolBarFiles)
      {
        var group = file.ToolBarGroups.GetItem(id);
        if (group != null)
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
        var toolBar = file.ToolBars.GetItem(id);
        if (toolBar != null)
          return toolBar;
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
        var macro = file.Macros.GetItem(id);
        if (macro != null)
          return macro;
      }
      return null;
    }
  }
}
